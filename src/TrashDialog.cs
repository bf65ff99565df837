using UnityEngine;

public class TrashDialog : Dialog
{
    public static TrashDialog instance;
    
    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deletes every domino and then closes.
    /// </summary>
    public void Delete() {
        DominoManager.instance.DeleteAllDominoes();
        Hide();
    }
}
