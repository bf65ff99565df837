/*
 * Tool button that tints its Image while pressed and, on a click, passes toolIndex to
 * ToolsPanel.SelectTool. There, 0 to 10 select tools and any other index falls back to Single.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITool : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler
{
    Image buttonBG;
    public Color32 colorNormal = new Color32(255, 255, 255, 150);
    public Color32 colorActive = new Color32(255, 255, 255, 255);
    public int toolIndex;

    void Start()
    {
        buttonBG = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData data)
    {
        buttonBG.color = colorActive;
    }

    public void OnPointerUp(PointerEventData data)
    {
        buttonBG.color = colorNormal;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ToolsPanel.instance.SelectTool(toolIndex);
    }
}
