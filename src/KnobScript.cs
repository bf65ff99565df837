using UnityEngine;
using TMPro;

/// <summary>
/// Holds references to a knob's RectTransform and its label text.
/// </summary>
public class KnobScript : MonoBehaviour
{
    public RectTransform rt;
    public TextMeshProUGUI text;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
