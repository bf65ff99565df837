using UnityEngine;

/// <summary>
/// Logs each lifecycle callback so their order shows in the console.
/// </summary>
public class CubeScript : MonoBehaviour
{
    void Awake ()
    {
        Debug.Log("Awake");
    }

    private void OnEnable()
    {
        Debug.Log("Enable");
    }

    private void OnDisable()
    {
        Debug.Log("Disable");
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Start");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
