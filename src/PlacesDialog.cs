/*
 * Switches the scene place: place 0 is free, and the others need premium or else open the upgrade
 * dialog with reason 2.
 */
using UnityEngine;

public class PlacesDialog : Dialog
{
    public static PlacesDialog instance;
    
    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Place(int n) {
        
        if (n == 0) { 
            DominoManager.instance.SwitchPlaces(0);
        }
        else if (PlayerManager.instance.IsPremium()) {
            DominoManager.instance.SwitchPlaces(n);
        }
        else {
            // Shown before Hide, so openCount never drops to zero and the camera stays inactive.
            UpgradeDialog.instance.Show(2);
        }
        Hide();
    }
}
