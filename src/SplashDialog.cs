/*
 * Startup dialog that opens itself, logs an app start event and shows the premium or trial panel
 * to match the player's status. Closing it always opens the tutorial panel, even when Upgrade
 * closes it on the way to the upgrade dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SplashDialog : Dialog
{
    public static SplashDialog instance;
    public GameObject trialPanel, premiumPanel;
    public TextMeshProUGUI uidText;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both panels start hidden, and Show then activates exactly one of them.
        trialPanel.SetActive(false);
        premiumPanel.SetActive(false);
		Tracker.instance.Track("app_start");
        Show();
    }

    public override void Show() {
        base.Show();
        ShowPanel();
    }

    public override void Hide() {
        base.Hide();
        TutorialPanel.instance.Show();
    }

    public void SetUID(string s) {
        uidText.text = s.ToUpper();
    }

    public void ShowPanel() {
        premiumPanel.SetActive(PlayerManager.instance.IsPremium());
        trialPanel.SetActive(!PlayerManager.instance.IsPremium());
    }

    public void GotoTelrivia() {
        DominoManager.instance.Click();
        Application.OpenURL("http://www.studio.example/dominoes");
    }

    public void Upgrade() {
        Hide();
        UpgradeDialog.instance.Show(0);
    }
}
