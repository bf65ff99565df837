/*
 * Starts a blank creation by clearing the current creation info and online flag and deleting every
 * domino; with info null, the next save goes through SaveNewDialog.
 */
using UnityEngine;

public class NewDialog : Dialog
{
    public static NewDialog instance;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void New() {
        CreationManager.info = null;
        CreationManager.isOnline = false;
        DominoManager.instance.DeleteAllDominoes();
        DominoManager.instance.RefreshInfo(false);
        Hide();
    }
}
