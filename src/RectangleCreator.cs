/*
 * Lays out a grid of dominoes while the pointer is dragged. Begin drops a first domino at the ray
 * hit under the pointer and reads the row count. Each throttled Move resizes the shared dominoes
 * list to columns times rows and repositions every piece along the drag line. End turns physics on
 * and records the whole set as one Add state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class RectangleCreator : BaseCreator
{
    int rows = 3; // Set first because UIInput.Start() is called before RectangleCreator.Start()

    Vector3 startPosition;
    Vector3 endPosition;

    int updateCount;

    void Start() {
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        
        dominoes = new List<GameObject>();
    }

    public override void Begin() {
        // Calling Start here gives each drag a new list; dominoes from earlier drags stay in the
        // scene.
        Start();

        startPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);
        AddDomino(startPosition);

        // Without that parameter input, rows keeps its previous value.
        if(ToolsPanel.instance.parameterInputs.TryGetValue("input_rectangle", out UIInput input)) {
            rows = input.GetValue();
        } 
    }

    public override void Move() {
        // The layout runs when updateCount reaches 3 and then restarts at 1, so after the first
        // run it repeats every third Move call.
        if(updateCount >= 3) {
            Vector3 currentPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);

            lineRenderer.SetPositions(new[] {startPosition, currentPosition});

            // Example: a 1.0 drag with dominoDistance 0.25 gives 4 + 1 = 5 columns; with 3 rows
            // that is 15 dominoes.
            int columns = (int)(Vector3.Distance(startPosition, currentPosition) / SettingsDialog.instance.dominoDistance) + 1;
            int dominoCount = columns * rows;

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

            Debug.Log($"Count: {dominoCount}, List: {dominoes.Count}");

            Vector3 forward = (currentPosition - startPosition).normalized;
            Vector3 sideways = new Vector3(-forward.z, 0, forward.x);

            // Dividing by columns, not columns minus one, spaces the 5 columns 0.2 apart in that
            // example, so the last one sits short of the pointer.
            Vector3 incrementalStep = (currentPosition - startPosition)/columns;
            Vector3 rowOffset = sideways * SettingsDialog.instance.dominoDistance * 2.25f;
        
            for(int r = 0; r < rows; r++) {
                for(int c = 0; c < columns; c++) {
                    // Row-major index; r = 0, c = 0 is the Begin domino, which is kept at
                    // startPosition.
                    int index = r * columns + c;

                    dominoes[index].transform.position = startPosition + incrementalStep * c + rowOffset * r;
                    dominoes[index].transform.LookAt(dominoes[index].transform.position + forward);
                }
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
