/*
 * Shared UI helpers that highlight one image of a group, dim the undo and redo icons when
 * StateManager has nothing to undo or redo, and route Reset, Undo and Redo to the dominoes. Alpha
 * 255 marks active and alpha 150 marks inactive throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Image[] imagesResize;
    public Image[] undoIcons;
    public TextMeshProUGUI infoText;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        UndoRefresh();
        ResizeImages();
    }

    void ResizeImages()
    {
        for (int i = 0; i < imagesResize.Length; i++)
        {
            RectTransform rt = imagesResize[i].GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        }
    }

    public void Reset()
    {
        DominoManager.instance.Click();
        // Every child of the Dominoes object must carry a DominoScript, and each one returns to
        // its last saved state.
        Transform parent = GameObject.Find("Dominoes").transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).GetComponent<DominoScript>().LoadState();
        }
    }

    public void Undo()
    {
        DominoManager.instance.Click();
        // The context panel closes first, clearing the selection before the state changes; Redo
        // does the same.
        ToolsPanel.instance.ShowContextPanel(false);
        StateManager.Undo();
        UndoRefresh();
    }

    public void Redo()
    {
        DominoManager.instance.Click();
        ToolsPanel.instance.ShowContextPanel(false);
        StateManager.Redo();
        UndoRefresh();
    }

    public void UndoRefresh()
    {
        // undoIcons[0] is the undo icon and undoIcons[1] is the redo icon.
        if (StateManager.hasUndo())
        {
            undoIcons[0].color = new Color32(255, 255, 255, 255);
        }
        else
        {
            undoIcons[0].color = new Color32(255, 255, 255, 150);
        }

        if (StateManager.hasRedo())
        {
            undoIcons[1].color = new Color32(255, 255, 255, 255);
        }
        else
        {
            undoIcons[1].color = new Color32(255, 255, 255, 150);
        }
    }


    /// <summary>
    /// An n of -1, or any index outside the array, dims every image.
    /// </summary>
    public void SetImages(Image[] images, int n)
    {
        for (int i = 0; i < images.Length; i++)
        {
            Image image = images[i];
            if (i == n)
            {
                image.color = new Color32(255, 255, 255, 255);
            }
            else
            {
                image.color = new Color32(255, 255, 255, 150);
            }
        }
    }

    public void SetInfoText(string s)
    {
        infoText.text = s;
    }
}
