/*
 * Upsell dialog whose reason text depends on the caller's code: 1 means out of dominoes, 2 an
 * unavailable place, 3 saving, and anything else a generic prompt. Each Show logs an upgrade_{n}
 * event, and Upgrade swaps to the activation dialog.
 */
using UnityEngine;
using TMPro;

public class UpgradeDialog : Dialog
{
    public static UpgradeDialog instance;
    public TextMeshProUGUI textReason;
    public GameObject restoreButton;
    
    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show(int n) {
        // If the dialog is already open, base.Show returns early, but the event is still logged
        // and the text replaced.
        base.Show();

        Tracker.instance.Track($"upgrade_{n}");

        if (n == 1) {
            textReason.text = "You have run out of dominoes.";
        }
        else if (n == 2) {
            textReason.text = "This place is not available.";
        }
        else if (n == 3) {
            textReason.text = "Saving is not yet enabled.";
        }
        else {
            textReason.text = "Upgrade to the full version now.";
        }
    }

    public void RestorePurchase() {
        Tracker.instance.Track("restore_purchase");
        StoreManager.instance.RestorePurchases();
    }

    public void Upgrade() {
        Hide();
        ActivationDialog.instance.Show();
    }
}
