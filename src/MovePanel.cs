using UnityEngine;

/// <summary>
/// Panel that starts hidden. This class only hides it.
/// </summary>
public class MovePanel : MonoBehaviour
{
    public static MovePanel instance;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

}
