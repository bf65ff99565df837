/*
 * Builds a half-ring of dominoes from a drag. The pointer is the circle's centre and the start
 * point sets the radius, so the first domino stays where the drag began. Begin resets state and
 * places that first domino. Every third Move resizes the list to cover half the circumference and
 * repositions each piece, and End enables physics and records them as one Add state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SemicircleCreator : BaseCreator
{
    Vector3 startPosition;
    Vector3 endPosition;

    int updateCount;

    void Start() {
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        
        dominoes = new List<GameObject>();
    }

    public override void Begin() {
        Start();

        // No Y offset here; height is applied when each domino is placed in Move.
        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());
        AddDomino(startPosition);
    }

    public override void Move() {
        if(updateCount >= 3) {
            Vector3 currentPosition = DominoManager.CastRay(Pointer.current.position.ReadValue());

            lineRenderer.SetPositions(new[] {startPosition, currentPosition});

            float radius = Vector3.Distance(startPosition, currentPosition);
            // Half the circumference over the spacing: radius 1 and dominoDistance 0.25 give
            // floor(12.57) + 1 = 13 dominoes.
            int dominoCount = (int)((Mathf.PI * radius / SettingsDialog.instance.dominoDistance)) + 1;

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

            // With 13 dominoes the step is about 13.8 degrees, so the last one sits one step short
            // of the far end of the half circle.
            float deltaAngle = 180f / dominoes.Count;
            float angle = Mathf.Atan2((currentPosition.z - startPosition.z), currentPosition.x - startPosition.x) * 180 / Mathf.PI + 180; // rotating by 180 to center the semicircle toward mouse

            for(int i = 0; i < dominoes.Count; i++) {
                float x = Mathf.Cos(Mathf.Deg2Rad * (angle + deltaAngle * i)) * radius + currentPosition.x;
                float z = Mathf.Sin(Mathf.Deg2Rad * (angle + deltaAngle * i)) * radius + currentPosition.z;

                dominoes[i].transform.position = new Vector3(x, DominoManager.GetDominoY(), z);
                // Negating the angle turns each domino's forward axis along the circle's tangent,
                // in the direction of increasing i.
                dominoes[i].transform.eulerAngles = new Vector3(0, -angle - deltaAngle * i, 0);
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
