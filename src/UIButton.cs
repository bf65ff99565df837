/*
 * Gives a button press feedback: its Image takes colorActive while the pointer is down and
 * colorNormal after release; the Image is fetched once in Start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    Image buttonBG;
    public Color32 colorNormal = new Color32(255, 255, 255, 150);
    public Color32 colorActive = new Color32(255, 255, 255, 255);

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
}
