/*
 * Dialog subclass that registers itself as the shared instance, starts hidden, leaves Show empty
 * and opens an external web page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : Dialog
{
    public static TutorialPanel instance;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {

    }

    public void GotoTelrivia()
    {
        Application.OpenURL("https://www.studio.example/dominoes");
    }
}
