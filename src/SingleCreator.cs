/*
 * Places one domino at the pointer's ray hit when Begin runs and turns it to face the pointer on
 * every third Move call. In End it enables the domino's physics and records it alone as an Add
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SingleCreator : BaseCreator
{
    int updateCount;

    public override void Begin() {
        dominoes = new List<GameObject>();
        AddDomino();
    }

    public override void Move() {
        RotateDomino();
    }

    public override void End() {
        dominoes[0].GetComponent<DominoScript>().SaveState();
        dominoes[0].GetComponent<Rigidbody>().isKinematic = false;

        List<GameObject> state = new List<GameObject>();
        state.Add(dominoes[0]);

        StateManager.AddState(State.StateType.Add, state);
    }

    void AddDomino() {
        Vector3 position = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);

        GameObject domino = Instantiate(Resources.Load<GameObject>(DominoManager.GetPrefabName()), position, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        // Kinematic until End, so physics does not move it while it is being turned.
        domino.GetComponent<Rigidbody>().isKinematic = true;

        dominoes.Add(domino);
    }

    void RotateDomino() {
        Debug.Log($"Count: {dominoes.Count}");
        // The turn runs when the count reaches 3, then restarts at 1, so it repeats every third
        // call.
        if(updateCount >= 3) {
            Vector3 currentPosition = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0, DominoManager.GetDominoY(), 0);

            dominoes[0].transform.LookAt(currentPosition);

            updateCount = 0;
        }

        updateCount++;
    }
}
