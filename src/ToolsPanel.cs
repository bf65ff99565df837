/*
 * Drives the left tools bar and the context panel for selected dominoes. Update slides the bar in
 * when the pointer nears the left screen edge and hides it after timeOpen seconds without that.
 * SelectTool maps a button index to a ToolsManager tool, highlights its icon through
 * UIManager.SetImages and shows the one parameter input that tool uses. Move, Rotate and Duplicate
 * toggle the static contextType, while Flip and Delete act at once. UIInput.Start registers inputs
 * through instance, so it relies on Awake having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class ToolsPanel : MonoBehaviour
{
    public static ToolsPanel instance;

    /// <summary>
    /// Values 1 to 3 are one more than the matching contextImages index (Move 0, Rotate 1,
    /// Duplicate 2); None goes with -1, which dims every image.
    /// </summary>
    public enum ContextType
    {
        None = 0,
        Move = 1,
        Rotate = 2,
        Duplicate = 3
    }
 
    /// <summary>
    /// Filled by each UIInput's Start under its key; ShowInputs looks an input up here by the
    /// current tool.
    /// </summary>
    public Dictionary<string, UIInput> parameterInputs = new Dictionary<string, UIInput>();

    public Image[] toolImages;
    public Image[] contextImages;
    public GameObject contextPanel;

    public static ContextType contextType;
    public bool isContextMenu;
    public Animator toolsAnimator;

    private int timeOpen = 10;
    /// <summary>
    /// Changed only by SetOpen and SetClosed; Update reads it to choose between playing the show
    /// and the hide animation.
    /// </summary>
    private bool isOpen;
    private float lastOpen;
    /// <summary>
    /// Time of the last Single selection. Starting at -1 puts even a call at time 0 one second
    /// later, so the first selection never counts as a double click.
    /// </summary>
    private float lastTime = -1f;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // This call also records lastTime, like any other selection of index 2.
        SelectTool(2);
        ShowContextPanel(false);
        toolsAnimator.Play("Tools Show", 0);
        lastOpen = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Without a pointer device the position is (0,0), which lies inside the left strip and
        // keeps the bar open.
        Vector2 pos = (Pointer.current == null) ? Vector2.zero : Pointer.current.position.ReadValue();
        // The strip is 7% of the screen width, e.g. 134.4 pixels on a 1920-pixel-wide screen.
        if (pos.x < Screen.width * .07f)
        {
            if (!isOpen)
            {
                toolsAnimator.Play("Tools Show");
            }
            lastOpen = Time.time;
        }

        if (Time.time - lastOpen > timeOpen && isOpen)
        {
            toolsAnimator.Play("Tools Hide", 0);
        }
    }

    /// <summary>
    /// s comes from UITool. The switch maps 0 to 10 to tools and any other value to Single, but the
    /// icon highlight still uses s as given.
    /// </summary>
    public void SelectTool(int s)
    {
        print("Selecting tool");
        DominoManager.instance.Click();
        ToolsManager.Tools type;
        switch (s)
        {
            case 0:
                type = ToolsManager.Tools.Select;
                break;
            case 1:
                type = ToolsManager.Tools.Topple;
                break;
            case 2:
                type = ToolsManager.Tools.Single;
                break;
            case 3:
                type = ToolsManager.Tools.Freehand;
                break;
            case 4:
                type = ToolsManager.Tools.Line;
                break;
            case 5:
                type = ToolsManager.Tools.Semicircle;
                break;
            case 6:
                type = ToolsManager.Tools.Circle;
                break;
            case 7:
                type = ToolsManager.Tools.Spiral;
                break;
            case 8:
                type = ToolsManager.Tools.Rectangle;
                break;
            case 9:
                type = ToolsManager.Tools.Bridge;
                break;
            case 10:
                type = ToolsManager.Tools.Stack;
                break;
            default:
                type = ToolsManager.Tools.Single;
                break;
        }

        ToolsManager.instance.SetTool(type);
        UIManager.instance.SetImages(toolImages, s);

        ShowInputs();

        // Selecting Single twice within 0.5 seconds toggles the domino type between Normal and
        // STGC. It also turns the Single icon's first child by 90 degrees for STGC and back to 0
        // for Normal.
        if (type == ToolsManager.Tools.Single)
        {
            if (Time.time - lastTime < .5f)
            {
                print("Double click");
                DominoManager.dominoType = (DominoManager.dominoType == DominoManager.DominoType.Normal) ? DominoManager.DominoType.STGC : DominoManager.DominoType.Normal;
                RectTransform rt = toolImages[2].transform.GetChild(0).GetComponent<RectTransform>();
                rt.rotation = (DominoManager.dominoType == DominoManager.DominoType.Normal) ? Quaternion.Euler(0f, 0f, 0f) : Quaternion.Euler(0f, 0f, 90f);
            }
            lastTime = Time.time;
        }

        // Leaving Select closes an open context panel, which also clears the selection.
        if (type != ToolsManager.Tools.Select && isContextMenu)
        {
            ShowContextPanel(false);
        }
    }

    /// <summary>
    /// Both branches end with no context action chosen and all context icons dimmed. Hiding also
    /// drops the selected domino, reapplies the chosen color and clears SelectionManager.
    /// </summary>
    public void ShowContextPanel(bool show)
    {
        if (show)
        {
            isContextMenu = true;
            contextPanel.SetActive(true);
            DominoManager.isStateSaved = false;
        }
        else
        {
            isContextMenu = false;
            contextPanel.SetActive(false);
            DominoManager.instance.selectedDomino = null;
            ColorManager.instance.SetColor(ColorManager.instance.selectedColor);
            SelectionManager.instance.Clear();
        }

        contextType = ContextType.None;
        UIManager.instance.SetImages(contextImages, -1);
    }

    /// <summary>
    /// Pressing Move again turns it off and clears the selection; turning it on marks the state as
    /// not saved. Rotate follows the same pattern.
    /// </summary>
    public void Move()
    {
        DominoManager.instance.Click();
        if (contextType == ContextType.Move)
        {
            UIManager.instance.SetImages(contextImages, -1);
            contextType = ContextType.None;
            SelectionManager.instance.Clear();
        }
        else
        {
            UIManager.instance.SetImages(contextImages, 0);
            contextType = ContextType.Move;
            DominoManager.isStateSaved = false;
        }
    }

    public void Rotate()
    {
        DominoManager.instance.Click();
        if (contextType == ContextType.Rotate)
        {
            UIManager.instance.SetImages(contextImages, -1);
            contextType = ContextType.None;
            SelectionManager.instance.Clear();
        }
        else
        {
            UIManager.instance.SetImages(contextImages, 1);
            contextType = ContextType.Rotate;
            DominoManager.isStateSaved = false;
        }
    }

    /// <summary>
    /// Unlike Move and Rotate, turning Duplicate off keeps the selection, and neither branch
    /// touches isStateSaved.
    /// </summary>
    public void Duplicate()
    {
        DominoManager.instance.Click();
        if (contextType == ContextType.Duplicate)
        {
            UIManager.instance.SetImages(contextImages, -1);
            contextType = ContextType.None;
        }
        else
        {
            UIManager.instance.SetImages(contextImages, 2);
            contextType = ContextType.Duplicate;
        }
    }

    /// <summary>
    /// Flip and Delete act at once through DominoManager and cancel any active Move, Rotate or
    /// Duplicate mode.
    /// </summary>
    public void Flip()
    {
        DominoManager.instance.Click();
        UIManager.instance.SetImages(contextImages, -1);
        contextType = ContextType.None;
        DominoManager.instance.FlipDominoes();
    }

    public void Delete()
    {
        DominoManager.instance.Click();
        UIManager.instance.SetImages(contextImages, -1);
        contextType = ContextType.None;
        DominoManager.instance.DeleteDominoes();
    }

    public void SetOpen()
    {
        isOpen = true;
        ShowInputs();
    }
    public void SetClosed()
    {
        isOpen = false;
        HideInputs();
    }

    void ShowInputs()
    {
        // Hiding every input first leaves at most one visible.
        HideInputs();
        string key = "";
        ToolsManager.Tools type = ToolsManager.instance.GetTool();
        switch (type)
        {
            case ToolsManager.Tools.Spiral:
                key = "input_spiral";
                break;
            case ToolsManager.Tools.Rectangle:
                key = "input_rectangle";
                break;
            case ToolsManager.Tools.Stack:
                key = "input_stack";
                break;
        }
        UIInput input;
        if (parameterInputs.TryGetValue(key, out input)) input.gameObject.SetActive(true);
    }

    void HideInputs()
    {
        foreach (KeyValuePair<string, UIInput> pair in parameterInputs)
        {
            pair.Value.gameObject.SetActive(false);
        }
    }
}
