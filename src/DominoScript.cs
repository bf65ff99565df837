/*
 * Per-domino component that keeps a snapshot of its pose and colour index so it can be put back
 * after physics moves it, and plays a sound through DominoManager on every collision. SaveState
 * records the snapshot, LoadState restores it and clears velocities, and GetState hands out a
 * copy.
 */
using UnityEngine;

public class DominoScript : MonoBehaviour
{
    public Rigidbody rb;
    private DominoState state;
    /// <summary>
    /// -1 marks that no colour has been chosen yet; Start then applies the currently selected one.
    /// </summary>
    private int color = -1;
    public int startColor = -1;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (state == null)
            state = new DominoState();
        if (color == -1)
        {
            SetColor();
        }
        // Captures the spawn pose and colour once Start runs. The null checks also let SaveState
        // run earlier.
        SaveState();
    }

    public void Init(){
        rb = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        DominoManager.instance.PlayDominoSound();
    }

    /// <summary>
    /// Returns a copy so callers cannot alter the stored snapshot; it needs SaveState or Start to
    /// have run first.
    /// </summary>
    public DominoState GetState() {
        return new DominoState()
        {
            position = state.position,
            eulerAngles = state.eulerAngles,
            color = state.color
        };
    }

    public void SaveState() {
        if (state == null)
            state = new DominoState();
        state.position = transform.position;
        state.eulerAngles = transform.eulerAngles;
        state.color = color;
    }

    /// <summary>
    /// Velocities are cleared before moving, so the restored domino starts at rest; rb must already
    /// be set by Start or Init.
    /// </summary>
    public void LoadState() {
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = state.position;
        transform.eulerAngles = state.eulerAngles;
        color = state.color;
    }

    public int GetColor()
    {
        return color;
    }

    public void SetColor() {
        GetComponent<MeshRenderer>().material = ColorManager.instance.GetSelectedMaterial();
        color = ColorManager.instance.selectedColor;
    }

    public void SetColor(int i) {
        // Negative indices and ones above dominoMaterials.Length leave colour and material
        // unchanged.
        if (i < 0 || i > ColorManager.instance.dominoMaterials.Length) {
            return;
        }
        color = i;
        GetComponent<MeshRenderer>().material = ColorManager.instance.GetMaterial(i);
    }

    public void ResetColor() {
        GetComponent<MeshRenderer>().material = ColorManager.instance.GetMaterial(color);
    }
}


public class DominoState
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public int color;
}
