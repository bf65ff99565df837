/*
 * Saves the current creation under a new name with a shared flag, then writes the creation and the
 * creations index and refreshes the info display.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SaveNewDialog : Dialog
{
    public static SaveNewDialog instance;

    public TMP_InputField inputName;
    public Toggle inputShared;
    
    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void SetText(string s) {
        inputName.text = s;
    }

    public void Save() {
        DominoManager.instance.Click();
        string name = inputName.text;
        // An empty name returns with the dialog still open and nothing saved.
        if (inputName.text.Length == 0) return;
        bool shared = inputShared.isOn;

        CreationManager.SaveInfo(name, shared);

        XMLUtility.SaveCreation();
        XMLUtility.SaveCreations();
        DominoManager.instance.RefreshInfo(false);
        Hide();
    }
}
