/*
 * Drawing tools that lay out dominoes from a pointer drag. Each creator is driven as Begin on
 * press, Move repeatedly while dragging and End on release, with Clean to discard the work. The
 * line, stack, circle and bridge tools grow or shrink a list of kinematic dominoes to fit the
 * drag, reposition all of them and show a guide segment on the scene's "Line Renderer". Their End
 * saves each domino's state, hands it to physics and records the batch with StateManager as one
 * Add. Freehand instead drops and releases one domino at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Base methods do nothing except Clean, which destroys every spawned domino and collapses the
/// guide line; both fields stay null until a subclass fills them, so Clean skips whatever was never
/// set.
/// </summary>
public class BaseCreator : Object
{
    protected List<GameObject> dominoes;
    protected LineRenderer lineRenderer;

    virtual public void Begin() { }

    virtual public void Move() { }

    virtual public void End() { }

    virtual public void Clean() {
        if (dominoes != null)
        {
            foreach (GameObject go in dominoes)
            {
                Object.Destroy(go);
            }
        }

        if (lineRenderer != null)
        {
            lineRenderer.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        }
    }
}

/// <summary>
/// Builds a two-level bridge: on each level one set of pieces stands upright a step apart and
/// another lies flat over the gaps between them, with the upper uprights resting on the lower flat
/// pieces.
/// </summary>
public class BridgeCreator : BaseCreator
{
    private Vector3 startPosition;
    private Vector3 endPosition;
    private int updateCount;

    private void Start()
    {

        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        dominoes = new List<GameObject>();
    }

    public override void Begin()
    {
        Start();
        // The ray hit is used without a height offset; every piece's height comes from m or m2 in
        // Move.
        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
        AddDomino(startPosition);
    }

    public override void Move()
    {
        // Work happens on every third call: after the reset below, updateCount is incremented back
        // to 1, so calls that see 1 and 2 only count.
        if (updateCount >= 3)
        {
            Vector3 endPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
            Debug.Log(string.Format("Point: {0}", endPosition));
            lineRenderer.SetPositions(new Vector3[2] { startPosition, endPosition });
            // Pieces are spaced one domino height (dominoY) apart rather than by dominoDistance; a
            // drag of 3.5 heights gives n = 4.
            int n = (int)(Vector3.Distance(startPosition, endPosition) / DominoManager.dominoY) + 1;
            int height = 2;

            int bridgeCount = bridgeLength(n, height);
            if (bridgeCount > dominoes.Count)
            {
                while (dominoes.Count != bridgeCount)
                {
                    // Add dominoes
                    AddDomino(Vector3.zero);
                }
            }
            if (bridgeCount < dominoes.Count)
            {
                while (dominoes.Count != bridgeCount)
                {
                    // Remove dominoes
                    RemoveDomino();
                }
            }

            Debug.Log(string.Format("Count: {0}", bridgeCount));
            // Under 9 means n ≤ 3, too short for a bridge: End removes them. Skipping the
            // updateCount reset makes the next call try again.
            if (bridgeCount < 9)
            {
                return;
            }
            // forward keeps any vertical slope of the drag, while angle uses only the flattened
            // direction, so pieces turn to face the drag but never tilt with it.
            Vector3 forward = (endPosition - startPosition).normalized * DominoManager.dominoY;
            Vector3 direction = endPosition - startPosition;
            direction.y = 0;
            // Atan2(x, z) measures from +z toward +x, matching Unity's yaw, then is converted to
            // degrees.
            float angle = Mathf.Atan2(direction.x, direction.z) * 180 / Mathf.PI;

            int x = 0;
            for (int level = 0; level < height; level++) {
                float epsilon = 0.0001f;
                // m is the centre height of an upright piece on this level and m2 the centre of a
                // flat piece lying on top of it; each level adds one upright height, one flat
                // thickness (dominoZ) and tiny epsilon gaps.
                float m = DominoManager.dominoY * level + DominoManager.dominoZ * level + 2 * level * epsilon + DominoManager.dominoY / 2;
                float m2 = DominoManager.dominoY * (level + 1) + DominoManager.dominoZ * level + (2 * level + 1) * epsilon + DominoManager.dominoZ / 2;
                int max = 2 * n - 2 * level - 1;
                for (int k = 0; k < max; k++)
                {
                    // Vertical alignment
                    dominoes[x].transform.position = startPosition + forward / 2 * level + forward * k + new Vector3(0, m, 0);
                    dominoes[x].transform.rotation = Quaternion.Euler(0, angle, 0);
                    // For n = 4, level 0 has max 7 and max / 2 = 3: k 0 to 3 stand at steps 0 to
                    // 3, while k 4, 5, 6 give a = 1, 2, 0 and lie flat at steps 1.5, 2.5, 0.5;
                    // level 1 has max 5, giving three uprights and two flat pieces.
                    if (k > max / 2)
                    {
                        int a = k % (max / 2);
                        dominoes[x].transform.position = startPosition + forward * a + forward / 2 * (level + 1) + new Vector3(0, m2, 0);
                        dominoes[x].transform.rotation = Quaternion.Euler(90, angle, 0);
                    }
                    x++;
                }
            }

            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        // Fewer than 9 pieces means the drag was too short for a bridge, so everything, including
        // the piece from Begin, is destroyed and nothing is recorded.
        if (dominoes.Count < 9)
        {
            Clean();
            return;
        }
        lineRenderer.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        int i = 0;
        foreach (var d in dominoes)
        {
            d.GetComponent<DominoScript>().SaveState();
            Rigidbody rb = d.GetComponent<Rigidbody>();
            Debug.Log(string.Format("{0}: {1}", i, d.transform.position));

            rb.isKinematic = false;
            i++;
        }
        StateManager.AddState(State.StateType.Add, dominoes);
    }

    private void AddDomino(Vector3 point)
    {
        // Each piece starts kinematic so physics cannot move it while Move keeps repositioning it;
        // End switches physics back on.
        GameObject go = Object.Instantiate<GameObject>((GameObject)Resources.Load(DominoManager.GetPrefabName()), point, Quaternion.identity);
        go.transform.parent = GameObject.Find("Dominoes").transform;
        go.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(go);
    }

    private void RemoveDomino()
    {
        GameObject go = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        Object.Destroy(go);
    }

    /// <summary>
    /// Sums 2·total − 1 per level while shrinking total by one each level: n = 4, height 2 gives 7
    /// + 5 = 12, matching the loop bounds in Move.
    /// </summary>
    private int bridgeLength(int total, int height)
    {
        int count = 0;
        for (int level = 0; level < height; level++)
        {
            count += total + (total - 1);
            total = total - 1;
        }
        return count;
    }
}

/// <summary>
/// Lays a ring centred on the current pointer point with radius equal to the drag length, so the
/// circle passes through the press point.
/// </summary>
public class CircleCreator : BaseCreator
{
    private Vector3 startPosition;
    private Vector3 endPosition;
    private int updateCount;

    void Start()
    {
        Debug.Log("LineCreator:Start()");
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        dominoes = new List<GameObject>();
    }

    public override void Begin()
    {
        Start();
        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
        AddDomino(startPosition);
    }

    public override void Move()
    {
        if (updateCount >= 3)
        {
            Vector3 endPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
            lineRenderer.SetPositions(new Vector3[2] { startPosition, endPosition });
            float dist = Vector3.Distance(startPosition, endPosition);
            // Count is the circumference over dominoDistance plus one: radius 1 with spacing 0.5
            // gives 12.57, truncated to 12, so 13 pieces.
            int n = (int)(2 * Mathf.PI * dist / SettingsDialog.instance.dominoDistance) + 1;

            if (n > dominoes.Count)
            {
                while (dominoes.Count != n)
                {
                    // Add dominoes
                    AddDomino(Vector3.zero);

                }
            }
            if (n < dominoes.Count)
            {
                while (dominoes.Count != n)
                {
                    // Remove dominoes
                    RemoveDomino();
                }
            }

            float deltaAngle = (360f / dominoes.Count);
            for (int i = 0; i < dominoes.Count; i++)
            {
                float x = Mathf.Cos(Mathf.Deg2Rad * deltaAngle * i) * dist + endPosition.x;
                float z = Mathf.Sin(Mathf.Deg2Rad * deltaAngle * i) * dist + endPosition.z;

                dominoes[i].transform.position = new Vector3(x, DominoManager.GetDominoY(), z);
                // A yaw of minus the placement angle turns each piece's forward axis along the
                // ring's tangent, so neighbours face each other around the circle.
                dominoes[i].transform.eulerAngles = new Vector3(0, -deltaAngle * i, 0);
            }


            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        lineRenderer.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        foreach (GameObject go in dominoes) {
            go.GetComponent<DominoScript>().SaveState();
            go.GetComponent<Rigidbody>().isKinematic = false;
        }

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    private void AddDomino(Vector3 point)
    {
        GameObject go = Object.Instantiate<GameObject>((GameObject)Resources.Load(DominoManager.GetPrefabName()), point, Quaternion.identity);
        go.transform.parent = GameObject.Find("Dominoes").transform;
        go.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(go);
    }

    private void RemoveDomino()
    {
        GameObject go = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        Object.Destroy(go);
    }

    private void AdjustPositions()
    {
    }
}

/// <summary>
/// Places dominoes one at a time: the newest stays kinematic at its spawn point, turning to face
/// the pointer. Once the pointer is dominoDistance or farther away, that piece is saved and
/// released to physics and a new one spawns under the pointer. No guide line is drawn.
/// </summary>
public class FreehandCreator : BaseCreator
{
    private Vector3 lastPosition = Vector3.zero;
    private GameObject currentDomino;
    private Vector3 currentPosition;

    private int updateCount;

    public override void Begin()
    {
        dominoes = new List<GameObject>();
        AddDomino();
    }

    public override void Move()
    {
        RotateDomino();
    }

    /// <summary>
    /// Only the last piece is saved and released here; earlier ones were already released in
    /// RotateDomino.
    /// </summary>
    public override void End()
    {
        currentDomino.GetComponent<DominoScript>().SaveState();
        currentDomino.GetComponent<Rigidbody>().isKinematic = false;

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    private void AddDomino()
    {
        var point = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
        GameObject go = Object.Instantiate<GameObject>((GameObject)Resources.Load(DominoManager.GetPrefabName()), point, Quaternion.identity);
        go.transform.parent = GameObject.Find("Dominoes").transform;
        currentDomino = go;
        currentPosition = currentDomino.transform.position;
        currentDomino.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(go);
    }

    private void RotateDomino()
    {
        // With a threshold of 1 the work runs on every call except the first one after the counter
        // starts at 0.
        if (updateCount >= 1)
        {
            var point = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
            currentDomino.transform.LookAt(point);
            // LookAt only turns the piece; resetting the position keeps it pinned where it was
            // spawned.
            currentDomino.transform.position = currentPosition;
            // Since the next piece spawns at the pointer, spacing is at least dominoDistance and
            // grows if the pointer moves far between calls.
            if (Vector3.Distance(currentPosition, point) >= SettingsDialog.instance.dominoDistance)
            {
                currentDomino.GetComponent<DominoScript>().SaveState();
                currentDomino.GetComponent<Rigidbody>().isKinematic = false;
                AddDomino();
            }

            updateCount = 0;
        } 
        updateCount++;
    }
}

public class LineCreator : BaseCreator
{
    private Vector3 startPosition;
    private Vector3 endPosition;
    private int updateCount;

    void Start()
    {
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        dominoes = new List<GameObject>();
    }

    public override void Begin()
    {
        Start();
        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
        AddDomino(startPosition);
    }

    public override void Move()
    {
        if (updateCount >= 3)
        {
            Vector3 endPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
            lineRenderer.SetPositions(new Vector3[2] { startPosition, endPosition });
            // For a 1.0 drag with dominoDistance 0.3, n = 3 + 1 = 4; the step below is 1.0 / 4 =
            // 0.25, so pieces sit at 0, 0.25, 0.5 and 0.75 and the last stops one step short of
            // the pointer.
            int n = (int)(Vector3.Distance(startPosition, endPosition) / SettingsDialog.instance.dominoDistance) + 1;

            if (n > dominoes.Count)
            {
                while (dominoes.Count != n)
                {
                    // Add dominoes
                    AddDomino(Vector3.zero);
                    
                }
            }
            if (n < dominoes.Count)
            {
                while (dominoes.Count != n)
                {
                    // Remove dominoes
                    RemoveDomino();
                }
            }

            // The count is at least 1 because of the + 1 above, so this never divides by zero.
            Vector3 forward = (endPosition - startPosition) / dominoes.Count;

            for (int i = 0; i < dominoes.Count; i++)
            {
                dominoes[i].transform.position = startPosition + forward * i;
                dominoes[i].transform.LookAt(endPosition);
            }
            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        lineRenderer.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        foreach (GameObject go in dominoes) {
            go.GetComponent<DominoScript>().SaveState();
            go.GetComponent<Rigidbody>().isKinematic = false;
        }

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    private void AddDomino(Vector3 point)
    {
        GameObject go = Object.Instantiate<GameObject>((GameObject)Resources.Load(DominoManager.GetPrefabName()), point, Quaternion.identity);
        go.transform.parent = GameObject.Find("Dominoes").transform;
        go.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(go);
    }

    private void RemoveDomino()
    {
        GameObject go = dominoes[dominoes.Count-1];
        dominoes.RemoveAt(dominoes.Count - 1);
        Object.Destroy(go);
    }

}

/// <summary>
/// Like the line tool, but each spot holds a column of height pieces stacked dominoY apart; height
/// defaults to 2 and Begin may replace it from the "input_stack" tool input.
/// </summary>
public class LineStackCreator : BaseCreator
{
    private Vector3 startPosition;
    private Vector3 endPosition;
    private int updateCount;

    private int height = 2;

    void Start()
    {
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        dominoes = new List<GameObject>();
    }

    public override void Begin()
    {
        Start();
        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
        AddDomino(startPosition);
        // Input
        if (ToolsPanel.instance.parameterInputs.TryGetValue("input_stack", out UIInput input))
        {
            // A value of 0 makes the total 0, so the next Move removes every piece, including the
            // one from Begin.
            height = input.GetValue();
            Debug.Log(string.Format("{0}", height));
        }
    }

    public override void Move()
    {
        if (updateCount >= 3)
        {
            Vector3 endPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
            lineRenderer.SetPositions(new Vector3[2] { startPosition, endPosition });
            int n = (int)(Vector3.Distance(startPosition, endPosition) / SettingsDialog.instance.dominoDistance) + 1;


            int total = n * height;  

            if (total > dominoes.Count)
            {
                while (dominoes.Count != total)
                {
                    // Add dominoes
                    AddDomino(Vector3.zero);
                }
            }
            if (total < dominoes.Count)
            {
                while (dominoes.Count != total)
                {
                    // Remove dominoes
                    RemoveDomino();
                }
            }

            Vector3 forward = (endPosition - startPosition) / n;
            Vector3 forward2 = (endPosition - startPosition).normalized;
            
            for (int j = 0; j < n; j++) {
                for (int i = 0; i < height; i++)
                {
                    // Pieces are stored column by column: with height 3, column 2 at level 1 is
                    // index 7.
                    int x = j * height + i;
                    dominoes[x].transform.position = startPosition + forward * j + new Vector3(0, DominoManager.dominoY * i, 0);
                    // Facing along the normalised drag direction gives every piece in a column the
                    // same heading, whatever its height.
                    dominoes[x].transform.LookAt(dominoes[x].transform.position + forward2);
                }

            }
            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        lineRenderer.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        foreach (GameObject go in dominoes) {
            go.GetComponent<DominoScript>().SaveState();
            go.GetComponent<Rigidbody>().isKinematic = false;
        }

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    private void AddDomino(Vector3 point)
    {
        GameObject go = Object.Instantiate<GameObject>((GameObject)Resources.Load(DominoManager.GetPrefabName()), point, Quaternion.identity);
        go.transform.parent = GameObject.Find("Dominoes").transform;
        go.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(go);
    }

    private void RemoveDomino()
    {
        GameObject go = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        Object.Destroy(go);
    }

}
