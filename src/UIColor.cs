/*
 * Color swatch with the same press feedback as other buttons. On a click it asks ColorManager to
 * select colorIndex; Unity raises a click only when press and release land on this object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIColor : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler
{
    Image buttonBG;
    public Color32 colorNormal = new Color32(255, 255, 255, 150);
    public Color32 colorActive = new Color32(255, 255, 255, 255);
    public int colorIndex;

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
        ColorManager.instance.SelectColor(colorIndex);
    }
}
