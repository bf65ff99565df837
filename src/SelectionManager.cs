/*
 * Handles rubber-band and click selection of dominoes, driven by DoUpdate. A left press records
 * the anchor point and, unless Shift is held, drops the previous selection. While dragging, each
 * active child of the Dominoes object whose viewport position falls inside the box is gathered
 * into currentSelection and highlighted. On release, a short drag becomes a raycast pick and a
 * longer one merges the box into selectedDominoes. OnGUI draws the box outline with a one-pixel
 * white texture while the drag is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

// https://forum.unity.com/threads/left-click-drag-selection-box-with-the-new-input-system.942473/
public class SelectionManager : MonoBehaviour
{
    public static SelectionManager instance;

    /// <summary>
    /// This is the committed selection that lasts between drags; currentSelection is rebuilt from
    /// scratch on each frame of a drag.
    /// </summary>
    public List<GameObject> selectedDominoes = new List<GameObject>();
    public List<GameObject> currentSelection = new List<GameObject>();
    public Material[] materials;
    Texture2D borderTexture;

    Camera cam;
    bool selectionStarted = false;
    Vector2 mousePos;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        borderTexture = new Texture2D(1, 1);
        borderTexture.SetPixel(0, 0, Color.white);
        borderTexture.Apply();

        cam = Camera.main;
    }

    Vector2 CurrentMousePosition()
    {
        if (Pointer.current == null) return Vector2.zero;

        return Pointer.current.position.ReadValue();
    }

    public void DoUpdate()
    {
        if (InputManager.instance.LeftMouseDown())
        {
            // mousePos is the fixed drag anchor, and the moving corner is read fresh each frame.
            selectionStarted = true;
            mousePos = CurrentMousePosition();

            if (!InputManager.instance.m_ShiftAction.IsPressed())
            {
                selectedDominoes.Clear();
            }
        }

        if (selectionStarted)
        {
            currentSelection.Clear();

            Vector2 newMousePos = CurrentMousePosition();
            // The object is looked up by name on every frame of a drag; if no object named
            // Dominoes exists, reading its transform throws.
            foreach(Transform d in GameObject.Find("Dominoes").transform)
            {
                if (d.gameObject.activeInHierarchy)
                {
                    if (GetViewportBounds(cam, mousePos, newMousePos).Contains(cam.WorldToViewportPoint(d.position)))
                    {
                        if (!currentSelection.Contains(d.gameObject))
                        {
                            currentSelection.Add(d.gameObject);
                        }
                    }
                    else
                    {
                        // A domino outside the box gets its color reset unless it is already
                        // committed, so shrinking the box unhighlights it.
                        if (!selectedDominoes.Contains(d.gameObject))
                        {
                            d.GetComponent<DominoScript>().ResetColor();
                        }
                    }
                }
            }

            SetMaterial(currentSelection, materials[0]);
        }

        if (InputManager.instance.LeftMouseUp())
        {
            selectionStarted = false;

            Vector2 newMousePos = CurrentMousePosition();

            // Under 5 pixels of travel counts as a click. For example, a press at (100,100) and a
            // release at (103,103) give a distance of about 4.24, so a single domino is picked by
            // raycast.
            if (Vector2.Distance (mousePos, newMousePos) < 5f)
            {
                GameObject dom = DominoManager.CastRayDomino(newMousePos);
                if (dom != null && !selectedDominoes.Contains(dom))
                {
                    selectedDominoes.Add (dom);
                }
            }
            else
            {
                foreach (GameObject d in currentSelection)
                {
                    if (!selectedDominoes.Contains(d))
                    {
                        selectedDominoes.Add(d);
                    }
                }
            }

            // The context panel is shown only while something is selected.
            ToolsPanel.instance.ShowContextPanel(selectedDominoes.Count > 0);

            SetMaterial(selectedDominoes, materials[0]);
        }
    }

    void OnGUI()
    {
        if (selectionStarted)
        {
            // Create a rect from both mouse positions
            var rect = GetScreenRect(mousePos, CurrentMousePosition());
            DrawScreenRectBorder(rect, 2, Color.white);
        }
    }

    Rect GetScreenRect(Vector2 screenPosition1, Vector2 screenPosition2)
    {
        // Move origin from bottom left to top left
        screenPosition1.y = Screen.height - screenPosition1.y;
        screenPosition2.y = Screen.height - screenPosition2.y;

        // Calculate corners
        var topLeft = Vector2.Min(screenPosition1, screenPosition2);
        var bottomRight = Vector2.Max(screenPosition1, screenPosition2);

        // Create Rect
        return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y);
    }

    /// <summary>
    /// The four bars are drawn inside the rect edges, so the outline never extends past the box.
    /// </summary>
    void DrawScreenRectBorder(Rect rect, float thickness, Color color)
    {
        // Top
        DrawBorderRect(new Rect(rect.xMin, rect.yMin, rect.width, thickness), color);
        // Left
        DrawBorderRect(new Rect(rect.xMin, rect.yMin, thickness, rect.height), color);
        // Right
        DrawBorderRect(new Rect(rect.xMax - thickness, rect.yMin, thickness, rect.height), color);
        // Bottom
        DrawBorderRect(new Rect(rect.xMin, rect.yMax - thickness, rect.width, thickness), color);
    }

    void DrawBorderRect(Rect rect, Color color)
    {
        // GUI.color tints every later GUI draw, hence the reset to white afterwards.
        GUI.color = color;
        GUI.DrawTexture(rect, borderTexture);
        GUI.color = Color.white;
    }

    Bounds GetViewportBounds(Camera camera, Vector2 screenPosition1, Vector2 screenPosition2)
    {
        var v1 = camera.ScreenToViewportPoint(screenPosition1);
        var v2 = camera.ScreenToViewportPoint(screenPosition2);
        var min = Vector3.Min(v1, v2);
        var max = Vector3.Max(v1, v2);
        // Depth spans the near to far clip planes, so the box test ignores distance.
        // WorldToViewportPoint gives z in world units from the camera, so any point between those
        // planes passes.
        min.z = camera.nearClipPlane;
        max.z = camera.farClipPlane;

        var bounds = new Bounds();
        bounds.SetMinMax(min, max);
        return bounds;
    }

    public void SetMaterial (List<GameObject> objects, Material m)
    {
        foreach (GameObject o in objects)
        {
            // Each object gets materials[0], so dragged and committed selections share one
            // material.
            o.GetComponent<Renderer>().material = materials[0];
        }
    }

    public void Clear ()
    {
        // With nothing committed this returns early, leaving any in-progress drag and
        // currentSelection untouched.
        if (selectedDominoes.Count == 0) return;

        foreach (GameObject d in selectedDominoes)
        {
            d.GetComponent<DominoScript>().ResetColor();
        }
        foreach (GameObject o in currentSelection)
        {
            o.GetComponent<DominoScript>().ResetColor();
        }

        selectionStarted = false;
        selectedDominoes.Clear();
        currentSelection.Clear();
    }
}
