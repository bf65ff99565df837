/*
 * Lays dominoes along an Archimedean spiral, r = b·theta, that starts at the drag's start point
 * and widens toward the pointer over spiralTurns turns. Each throttled Move tabulates cumulative
 * arc length along the curve and derives the domino count from it. It then walks that table to
 * place dominoes at equal arc spacing rather than equal angle. Begin resets state, places the
 * first domino and reads the turn count; End enables physics and records the set as one Add state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SpiralCreator : BaseCreator
{
    const int ARC_STEPS = 1000;

    [SerializeField] int spiralTurns = 3; // Set first because UIInput.Start() is called before SpiralCreator.Start()

    Vector3 startPosition;

    int updateCount;

    void Start() {
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        
        dominoes = new List<GameObject>();
    }

    public override void Begin() {
        Start();

        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
        AddDomino(startPosition);

        if(ToolsPanel.instance.parameterInputs.TryGetValue("input_spiral", out UIInput input)) {
            spiralTurns = input.GetValue();
        } 
    }

    public override void Move() {
        if(updateCount >= 3) {
            Vector3 currentPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());

            lineRenderer.SetPositions(new[] {startPosition, currentPosition});

            float maxRadius = Vector3.Distance(startPosition, currentPosition);
            float maxTheta = 2 * Mathf.PI * spiralTurns;
            float b = maxRadius / maxTheta; // b is computed to produce maxRadius at the given theta
            
            // arcLengths[i] is the approximate curve length from theta 0 to i·dTheta, built as a
            // right-hand sum of sqrt(r² + (dr/dθ)²)·dTheta with r = b·theta.
            float[] arcLengths = new float[ARC_STEPS + 1];
            arcLengths[0] = 0;

            float dTheta = maxTheta / ARC_STEPS;
            for(int i = 1; i <= ARC_STEPS; i++) {
                float theta = i * dTheta;
                float sumPart = Mathf.Sqrt((b * theta * b * theta) + (b * b)) * dTheta;

                arcLengths[i] = arcLengths[i - 1] + sumPart;
            }
            
            // Example: maxRadius 3 and 3 turns give b ≈ 0.159 and a length near 28.6, so
            // dominoDistance 0.25 yields 114 + 1 = 115 dominoes.
            int dominoCount = (int)(arcLengths[ARC_STEPS] / SettingsDialog.instance.dominoDistance) + 1;
            dominoCount = Mathf.Max(dominoCount, 1);

            if(dominoCount > dominoes.Count) {
                while(dominoes.Count != dominoCount) {
                    AddDomino(Vector3.zero);
                }
            }

            if(dominoCount < dominoes.Count) {
                while(dominoes.Count != dominoCount) {
                    RemoveDomino();
                }
            }

            // Rotating every point by this angle makes the spiral's end, at a whole number of
            // turns, point toward the pointer at maxRadius from the start.
            float angle = Mathf.Atan2((currentPosition.z - startPosition.z), currentPosition.x - startPosition.x);

            // Domino locations
            int arcIndex = 0; // this tracks which points on the spiral to smooth and place the dominoes on
            // arcIndex only moves forward because desiredArc grows with i. It stops at ARC_STEPS -
            // 1 so that arcIndex + 1 stays inside the table.
            for(int i = 0; i < dominoes.Count; i++) {
                float desiredArc = i * SettingsDialog.instance.dominoDistance;
                
                // Find arc intervals
                while (arcIndex < ARC_STEPS-1 && arcLengths[arcIndex + 1] < desiredArc) {
                    arcIndex++;
                }

                // Interpolate within the arc interval
                float theta;
                if (arcIndex >= ARC_STEPS) {
                    theta = maxTheta;
                } else {
                    float segmentStart = arcLengths[arcIndex];
                    float segmentEnd = arcLengths[arcIndex + 1];

                    // Linear interpolation between the two table entries; a zero-length segment,
                    // as when maxRadius is 0 and b is 0, uses weight 0.
                    float segmentWeight = (segmentEnd > segmentStart) ? (desiredArc - segmentStart) / (segmentEnd - segmentStart) : 0f;
                    theta = (arcIndex + segmentWeight) * dTheta;
                }

                float r = b * theta;
                float finalTheta = theta + angle;

                float x = Mathf.Cos(finalTheta) * r + startPosition.x;
                float z = Mathf.Sin(finalTheta) * r + startPosition.z;

                dominoes[i].transform.position = new Vector3(x, DominoManager.GetDominoY(), z);

                // Converts the radian angle to Unity's clockwise yaw; the result keeps each
                // domino's forward axis at right angles to the line from the start point.
                float rotationAngle = - (finalTheta * 180f / Mathf.PI) + 180;
                dominoes[i].transform.eulerAngles = new Vector3(0, rotationAngle, 0);
            }

            updateCount = 0;
        }

        updateCount++;
    }

    public override void End() {
        lineRenderer.SetPositions(new[] {Vector3.zero, Vector3.zero});

        foreach(GameObject domino in dominoes) {
            domino.GetComponent<DominoScript>().SaveState();
            domino.GetComponent<Rigidbody>().isKinematic = false;
        }

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    void AddDomino(Vector3 point) {
        GameObject domino = Instantiate(Resources.Load<GameObject>(DominoManager.GetPrefabName()), point, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        domino.GetComponent<Rigidbody>().isKinematic = true;

        dominoes.Add(domino);
    }

    void RemoveDomino() {
        GameObject domino = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        Destroy(domino);
    }
}
