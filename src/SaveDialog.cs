/*
 * Gates saving: non-premium players see the upgrade dialog, online creations can't be saved, and a
 * creation without a name goes to SaveNewDialog. Only a named local creation opens this dialog to
 * overwrite it.
 */
using UnityEngine;

public class SaveDialog : Dialog
{
    public static SaveDialog instance;
    
    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public override void Show() {
        if (!PlayerManager.instance.IsPremium()) {
            UpgradeDialog.instance.Show(3);
            return;
        }

        if (CreationManager.isOnline) { 
            MessageDialog.instance.Show("You can't save an online creation.");
            return;
        }

        if (CreationManager.info == null || CreationManager.info.name == "") {
            SaveNewDialog.instance.Show();
            SaveNewDialog.instance.SetText("");
        }
        else {
            base.Show();
        }
    }

    public void Save() { 
        XMLUtility.SaveCreation();
        Hide();
        // Forces the camera back on even if another dialog is still counted as open.
        CameraController.active = true;
    }
}
