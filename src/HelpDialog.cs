/*
 * Shows a description for whichever toolbar icon the user taps, starting with a prompt each time
 * the dialog is enabled. Icons are identified by their index into iconHelp. Tapping icon 16 ten
 * times in a row also reveals the framerate panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HelpDialog : Dialog {
    public static HelpDialog instance;
    public TextMeshProUGUI textDescription;
    /// <summary>
    /// Indexed by the icon number passed to SelectHelp; it holds 26 entries, so n outside 0 to 25
    /// throws.
    /// </summary>
    string[] iconHelp = { 
        "Create a new file. Be sure to save your creation, otherwise all data will be lost.",
        "Open one of your saved creations or creations shared by others online.",
        "Save the current creation. Give it a meaningful name and whether you want to share it with others.",
        "Deletes all the dominoes in the scene. This action cannot be undone.",
        "Select the place of your creation. Each place varies in size.",
        "Open the settings dialog. You can set the camera speed and touch sensitivity that best suites your liking.",
        "The help dialog. Where we are right now.",
        "Reset dominoes. Press this to put toppled dominoes in their standing position.",
        "Undo. Undo the last action.",
        "Redo. Redo the previously undone action.",
        "Select mode. In this mode you can select a domino to change its properties",
        "Topple domino. Select the domino you want to topple. Make sure it is facing in the right direction.",
        "One domino. Places one domino on the spot you tap.",
        "Freehand dominoes. Tap and drag your finger to place dominoes. Drag nice and slowly for the dominoes to be placed correctly.",
        "Line dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed between the start and end points.",
        "Semicircle dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in a semicircular fashion.",
        "Circle dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in a circular fashion.",
        "Spiral dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in a spiral fashion.",
        "Array dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in an array fashion.",
        "Bridge dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in an bridge fashion.",
        "Stack dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed on top of each other.",
        "Move the dominoes currently selected.",
        "Rotate the dominoes currently selected.",
        "Duplicate the selected dominoes. Great for constructing complex dominoes faster and reusing what you've already built.",
        "Flip the direction of the dominoes. Useful when the domino topples in the wrong direction.",
        "Delete the currently selected dominoes."
    };
    /// <summary>
    /// Counts consecutive taps on icon 16; OnEnable doesn't reset it, so a streak carries over
    /// between openings of the dialog.
    /// </summary>
    int countFPS;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable() {
        // Resets the text on every opening, so the previous selection's description isn't shown
        // again.
        textDescription.text = "Select the icon you want explained. You can also go to our Youtube channel for a video tutorial.";
    }

    public void SelectHelp(int n) {
        DominoManager.instance.Click();
        textDescription.text = iconHelp[n];

        // Only the tenth consecutive tap shows the panel; later taps keep counting but do nothing
        // more. Any other icon resets the streak. For example, nine taps on 16, then 3, then ten
        // taps on 16 shows the panel only on the final tap.
        if (n == 16) {
            countFPS++;
            if (countFPS == 10) {
                FrameratePanel.instance.gameObject.SetActive(true);
            }
        }
        else {
            countFPS = 0;
        }
    }
}
