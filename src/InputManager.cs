/*
 * Wraps the Input System in one scene-wide access point. Awake stores the component in a static
 * field, builds and enables one action per bound control, and turns on enhanced touch tracking.
 * OnDestroy disables these again. The instance queries report pointer, key and right-mouse state;
 * left-click queries are vetoed when more than one finger is down, while two or three touches
 * count as camera rotation. The static helpers ask the current EventSystem whether the mouse or
 * any active touch is over UI.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.EventSystems;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until this component has awoken.
    /// </summary>
    public static InputManager instance;
    public InputAction m_LeftClickAction;
    public InputAction m_DeleteAction;
    public InputAction m_ShiftAction;
    public InputAction m_MoveAction;
    public InputAction m_EscapeAction;
    public InputAction m_RightMouseAction;

    public bool LeftMouseDown()
    {
        if (m_LeftClickAction.WasPressedThisFrame())
        {
            // A press counts only with zero or one active touch, so a second finger landing makes
            // this false even though the pointer press fired.
            return (Touch.activeTouches.Count <= 1);
        }

        return false;
    }

    public bool LeftMouseHeld()
    {
        if (m_LeftClickAction.IsPressed())
        {
            return (Touch.activeTouches.Count <= 1);
        }

        return false;
    }

    public bool LeftMouseUp()
    {
        if (m_LeftClickAction.WasReleasedThisFrame())
        {
            return (Touch.activeTouches.Count <= 1);
        }

        return false;
    }

    public Vector2 MousePosition()
    {
        // Returns the zero vector when no pointer device exists, rather than throwing.
        if (Pointer.current == null) return Vector2.zero;

        return Pointer.current.position.ReadValue();
    }

    public bool IsBoostPressed()
    {
        return m_ShiftAction.IsPressed();
    }

    public bool IsEscapePressed()
    {
        return m_EscapeAction.WasPressedThisFrame();
    }

    public bool IsCameraRotationAllowed ()
    {
        // True while the right button is held or exactly two or three fingers touch; one touch, or
        // four or more, does not rotate.
        return (m_RightMouseAction.IsPressed() || Touch.activeTouches.Count == 2 || Touch.activeTouches.Count == 3);
    }

    public bool IsRightMouseButtonDown ()
    {
        return m_RightMouseAction.WasPressedThisFrame();
    }

    public bool IsRightMouseButtonUp()
    {
        return m_RightMouseAction.WasReleasedThisFrame();
    }

    private void Awake()
    {
        instance = this;
        // Actions are built here in code and must be enabled before the query methods above report
        // anything.
        m_LeftClickAction = new InputAction("LeftClick", binding: "<Pointer>/press");
        m_DeleteAction = new InputAction("Delete", binding: "<Keyboard>/delete");
        m_ShiftAction = new InputAction("Shift", binding: "<Keyboard>/leftShift");
        m_EscapeAction = new InputAction("Escape", binding: "<Keyboard>/escape");
        m_RightMouseAction = new InputAction("RightMouse", binding: "<Mouse>/rightButton");

        m_LeftClickAction.Enable();
        m_DeleteAction.Enable();
        m_ShiftAction.Enable();
        m_EscapeAction.Enable();
        m_RightMouseAction.Enable();

        // Touch.activeTouches, which every touch check in this class reads, only tracks touches
        // while this support is enabled.
        EnhancedTouchSupport.Enable();
    }

    private void OnDestroy()
    {
        m_LeftClickAction.Disable();
        m_DeleteAction.Disable();
        m_ShiftAction.Disable();
        m_EscapeAction.Disable();
        m_RightMouseAction.Disable();

        EnhancedTouchSupport.Disable ();
        EnhancedTouchSupport.Disable();
    }

    public static bool IsOverUI ()
    {
        if (EventSystem.current == null) return false;

        // The mouse check uses the default pointer id, and touches are then tested one by one by
        // their own id.
        if (Mouse.current != null)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
        }

        foreach (var t in Touch.activeTouches)
        {
            if ( EventSystem.current.IsPointerOverGameObject (t.touchId))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsOverUI (Touch t)
    {
        if (EventSystem.current == null) return false;

        if (EventSystem.current.IsPointerOverGameObject(t.touchId))
        {
            return true;
        }

        return false;
    }

    public static int IsOverUICount ()
    {
        if (EventSystem.current == null) return 0;

        int count = 0;

        if (Mouse.current != null)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                // If the mouse is over UI the result is 1 at once and touches are not counted.
                // Otherwise each touch over UI is counted, so three touches with two over buttons
                // give 2.
                return 1;
            }
        }

        foreach (var t in Touch.activeTouches)
        {
            if (EventSystem.current.IsPointerOverGameObject(t.touchId))
            {
                count++;
            }
        }

        return count;
    }

    public static int GetTouchCount ()
    {
        return Touch.activeTouches.Count;
    }
}
