/*
 * Simple message box that doesn't derive from Dialog, so showing it leaves Dialog.openCount and
 * the camera alone, and it plays no click.
 */
using UnityEngine;
using TMPro;

public class MessageDialog : MonoBehaviour
{
    public static MessageDialog instance;
    public TextMeshProUGUI textMessage;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show(string s) {
        gameObject.SetActive(true);
        textMessage.text = s;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
