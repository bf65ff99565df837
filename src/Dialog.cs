/*
 * Base for modal dialogs: a static openCount tracks how many are open, and the camera controller
 * stays inactive while any is. The isOpen guard makes repeated Show or Hide calls no-ops, so the
 * count never moves twice for one dialog.
 */
using UnityEngine;

public abstract class Dialog : MonoBehaviour
{
    public static int openCount = 0;
    public bool isOpen = false;

    public static bool IsAnyDialogOpen => openCount > 0;

    public virtual void Show()
    {
        if (isOpen) return;

        isOpen = true;
        DominoManager.instance.Click();
        gameObject.SetActive(true);
        openCount++;
        CameraController.active = false;
    }

    public virtual void Hide()
    {
        if (!isOpen) return;

        isOpen = false;
        DominoManager.instance.Click();
        gameObject.SetActive(false);
        openCount--;
        if(!IsAnyDialogOpen) CameraController.active = true;
    }
}
