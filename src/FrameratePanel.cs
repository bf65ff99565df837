using UnityEngine;
using TMPro;

/// <summary>
/// Debug framerate readout that starts hidden. It is revealed from HelpDialog.
/// </summary>
public class FrameratePanel : MonoBehaviour
{
    public static FrameratePanel instance;
    public TextMeshProUGUI frameText;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        // The rate comes from the last frame only, e.g. 0.02 s gives 50.
        float fps = 1.0f / Time.deltaTime;
        frameText.text = string.Format("{0}", fps);
    }
}
