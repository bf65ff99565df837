using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Runs the tool of ToolsManager on the floor: drawing tools lay dominoes, Select picks and moves
/// them, Topple pushes one over. Also owns the scene's dominoes and the place.
/// </summary>
public class DominoManager : MonoBehaviour
{
    public enum DominoType { Normal, STGC }

    public static DominoManager instance;
    public static int place;
    public static int maxDominoes = 500;
    public static bool isStateSaved;
    public static DominoType dominoType;

    // A domino's height, width and thickness in metres. An STGC domino stands on its long side.
    public static float dominoY = 0.048f;
    public static float dominoX = 0.024f;
    public static float dominoZ = 0.0075f;

    public GameObject selectedDomino;
    public AudioSource clickSource, dominoSource;
    public GameObject[] places;
    public float toppleForce = 0.01f;

    BaseCreator creator;
    bool isPressOverUI;
    List<GameObject> dragDominoes;
    List<Vector3> offsets = new List<Vector3>();
    List<float> thetaOffsets = new List<float>();
    Vector3 center, startPoint;
    float startAngle;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Dialog.IsAnyDialogOpen) return;

        if (InputManager.instance.m_DeleteAction.WasPressedThisFrame())
        {
            DeleteDominoes();
        }

        // A press that starts over the UI belongs to the UI until the next press.
        if (InputManager.instance.LeftMouseDown())
        {
            isPressOverUI = InputManager.IsOverUI();
        }
        if (isPressOverUI) return;

        switch (ToolsManager.instance.GetTool())
        {
            case ToolsManager.Tools.Select:
                UpdateSelect();
                break;
            case ToolsManager.Tools.Topple:
                UpdateTopple();
                break;
            default:
                UpdateCreator();
                break;
        }
    }

    void UpdateCreator()
    {
        if (InputManager.instance.LeftMouseDown())
        {
            creator = ToolsManager.instance.GetToolCreator();
            if (creator != null) creator.Begin();
        }
        else if (creator != null && InputManager.instance.LeftMouseHeld())
        {
            creator.Move();
        }

        if (creator != null && InputManager.instance.LeftMouseUp())
        {
            if (!PlayerManager.instance.IsPremium() && GetDominoes().Count > maxDominoes)
            {
                creator.Clean();
                UpgradeDialog.instance.Show(1);
            }
            else
            {
                creator.End();
            }
            creator = null;
        }
    }

    void UpdateTopple()
    {
        if (!InputManager.instance.LeftMouseDown()) return;

        GameObject domino = CastRayDomino(InputManager.instance.MousePosition());
        if (domino == null) return;

        // Pushed near its top along its facing, so it tips over forward.
        Rigidbody rb = domino.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.AddForceAtPosition(domino.transform.forward * toppleForce, domino.transform.position + domino.transform.up * GetDominoY(), ForceMode.Impulse);
        PlayDominoSound();
    }

    /// <summary>
    /// With no context action the press selects. Move and Duplicate carry the selection with the
    /// pointer and Rotate turns it about its centre; the poses are saved on release.
    /// </summary>
    void UpdateSelect()
    {
        List<GameObject> selected = SelectionManager.instance.selectedDominoes;
        if (ToolsPanel.contextType == ToolsPanel.ContextType.None || selected.Count == 0)
        {
            SelectionManager.instance.DoUpdate();
            return;
        }

        if (InputManager.instance.LeftMouseDown())
        {
            if (ToolsPanel.contextType == ToolsPanel.ContextType.Duplicate)
            {
                // A trial player's copies count against the domino limit, as a drawing tool's do.
                if (!PlayerManager.instance.IsPremium() && GetDominoes().Count + selected.Count > maxDominoes)
                {
                    UpgradeDialog.instance.Show(1);
                    return;
                }
                DuplicateDominoes(selected);
            }
            else if (!isStateSaved)
            {
                StateManager.AddState(State.StateType.Move, Utility.GetCopy(selected));
                isStateSaved = true;
            }

            dragDominoes = Utility.GetCopy(selected);
            Utility.SetKinematic(dragDominoes, true);
            center = Utility.GetCenterPoint(dragDominoes);
            Utility.CalculateOffsets(dragDominoes, center, ref offsets);
            Utility.CalculateThetaOffsets(dragDominoes, center, ref thetaOffsets);
            startPoint = CastRay(InputManager.instance.MousePosition());
            startAngle = Utility.Angle(center, startPoint);
        }
        else if (dragDominoes != null && InputManager.instance.LeftMouseHeld())
        {
            Vector3 point = CastRay(InputManager.instance.MousePosition());
            if (ToolsPanel.contextType == ToolsPanel.ContextType.Rotate)
            {
                float angle = Utility.Angle(center, point) - startAngle;
                for (int i = 0; i < dragDominoes.Count; i++)
                {
                    // A domino at the centre has no angle (NaN) and stays where it is.
                    Vector3 offset = offsets[i];
                    if (!float.IsNaN(thetaOffsets[i]))
                    {
                        float r = new Vector2(offset.x, offset.z).magnitude;
                        float theta = (thetaOffsets[i] + angle) * Mathf.Deg2Rad;
                        offset = new Vector3(Mathf.Cos(theta) * r, offset.y, Mathf.Sin(theta) * r);
                    }
                    dragDominoes[i].transform.position = center + offset;
                    // Unity's yaw turns clockwise seen from above, the angle counter-clockwise.
                    dragDominoes[i].transform.eulerAngles = dragDominoes[i].GetComponent<DominoScript>().GetState().eulerAngles + new Vector3(0, -angle, 0);
                }
            }
            else
            {
                Vector3 newCenter = center + point - startPoint;
                for (int i = 0; i < dragDominoes.Count; i++)
                {
                    dragDominoes[i].transform.position = newCenter + offsets[i];
                }
            }
        }

        if (dragDominoes != null && InputManager.instance.LeftMouseUp())
        {
            Utility.SaveState(dragDominoes);
            Utility.SetKinematic(dragDominoes, false);
            dragDominoes = null;
        }
    }

    /// <summary>
    /// The copies keep the colour and pose of the originals, become the selection and are
    /// recorded as one Add state.
    /// </summary>
    void DuplicateDominoes(List<GameObject> selected)
    {
        List<GameObject> copies = new List<GameObject>();
        foreach (GameObject go in selected)
        {
            DominoScript original = go.GetComponent<DominoScript>();
            GameObject copy = Instantiate(go, go.transform.parent);
            DominoScript domino = copy.GetComponent<DominoScript>();
            domino.SetColor(original.GetColor());
            domino.SaveState();
            original.ResetColor();
            copies.Add(copy);
        }

        selected.Clear();
        selected.AddRange(copies);
        SelectionManager.instance.SetMaterial(copies, SelectionManager.instance.materials[0]);
        StateManager.AddState(State.StateType.Add, copies);
    }

    /// <summary>
    /// The dominoes on the floor: deleted and undone ones are kept inactive under "Dominoes".
    /// </summary>
    public static List<GameObject> GetDominoes()
    {
        List<GameObject> dominoes = new List<GameObject>();
        foreach (Transform d in GameObject.Find("Dominoes").transform)
        {
            if (d.gameObject.activeSelf) dominoes.Add(d.gameObject);
        }
        return dominoes;
    }

    public static Vector3 CastRay(Vector2 screen)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screen), out hit, 1000f, LayerMask.GetMask("Floor")))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    public static GameObject CastRayDomino(Vector2 screen)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screen), out hit, 1000f, LayerMask.GetMask("Domino")))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    public static float GetDominoY()
    {
        return (dominoType == DominoType.Normal) ? dominoY / 2f : dominoX / 2f;
    }

    public static string GetPrefabName()
    {
        return (dominoType == DominoType.Normal) ? "Prefabs/Domino" : "Prefabs/Domino STGC";
    }

    public void Click()
    {
        clickSource.Play();
    }

    public void PlayDominoSound()
    {
        dominoSource.Play();
    }

    public void DeleteAllDominoes()
    {
        ToolsPanel.instance.ShowContextPanel(false);
        foreach (Transform d in GameObject.Find("Dominoes").transform)
        {
            Destroy(d.gameObject);
        }
        StateManager.Clear();
    }

    /// <summary>
    /// The selected dominoes are hidden, not destroyed, so that Undo can bring them back.
    /// </summary>
    public void DeleteDominoes()
    {
        List<GameObject> selected = Utility.GetCopy(SelectionManager.instance.selectedDominoes);
        if (selected.Count == 0) return;

        ToolsPanel.instance.ShowContextPanel(false);
        foreach (GameObject go in selected)
        {
            go.SetActive(false);
        }
        StateManager.AddState(State.StateType.Delete, selected);
    }

    public void FlipDominoes()
    {
        List<GameObject> selected = Utility.GetCopy(SelectionManager.instance.selectedDominoes);
        if (selected.Count == 0) return;

        StateManager.AddState(State.StateType.Move, selected);
        foreach (GameObject go in selected)
        {
            go.transform.rotation = Quaternion.Euler(0, 180f, 0) * go.transform.rotation;
            go.GetComponent<DominoScript>().SaveState();
        }
    }

    public void SwitchPlaces(int n)
    {
        place = n;
        for (int i = 0; i < places.Length; i++)
        {
            places[i].SetActive(i == n);
        }
    }

    public void RefreshInfo(bool isOnline)
    {
        UIManager.instance.SetInfoText(isOnline ? CreationManager.GetName() + " (online)" : CreationManager.GetName());
    }
}
