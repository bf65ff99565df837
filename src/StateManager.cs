/*
 * Keeps one shared undo/redo history of domino edits as a list of State records with a cursor.
 * AddState records the affected objects and their domino states, and first drops any branch that
 * was undone. Undo applies the inverse of the state at the cursor and steps back; Redo steps
 * forward and applies that state again. Adds and deletes are undone by toggling objects active, so
 * deleted objects stay alive while their entry is in the history. Moves restore saved positions
 * and rotations.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateManager
{
    /// <summary>
    /// Shared history, oldest first; entries after index form the redo branch.
    /// </summary>
    public static List<State> states = new List<State>();
    /// <summary>
    /// Cursor at the last applied state; -1 means nothing is recorded or every recorded state is
    /// undone.
    /// </summary>
    private static int index = -1;

    public static void Info()
    {
    }

    public static void Undo()
    {
        if (!hasUndo()) return;

        State state = states[index];

        if (state.stateType == State.StateType.Add)
        {
            DeactivateObjects(state);
        }
        else if (state.stateType == State.StateType.Delete)
        {
            ActivateObjects(state);
        }
        else if (state.stateType == State.StateType.Move)
        {
            // A move state starts with only the domino states captured by AddState. Its first undo
            // appends the current states after the move, so for three dominoes the list grows from
            // 3 to 6 entries. hasMoves stops a later undo, after a redo, from appending again.
            if (!state.hasMoves)
            {
                foreach (GameObject gameObject in state.gameObjects)
                {
                    DominoScript domino = gameObject.GetComponent<DominoScript>();
                    state.dominoStates.Add(domino.GetState());
                }
                state.hasMoves = true;
            }
            // Restores the first half, the poses captured when AddState ran, so AddState has to be
            // called before the objects move.
            MoveObjects(state, true);
        }
        index--;
    }

    public static void Redo()
    {
        if (!hasRedo()) return;

        // Advance first: index points at the last applied state, so the one to apply again is
        // index + 1.
        index++;
        State state = states[index];

        if (state.stateType == State.StateType.Add)
        {
            ActivateObjects(state);
        }
        else if (state.stateType == State.StateType.Delete)
        {
            DeactivateObjects(state);
        }
        else if (state.stateType == State.StateType.Move)
        {
            MoveObjects(state, false);
        }
    }

    public static void AddState(State.StateType stateType, List<GameObject> gameObjects)
    {
        // Recording after an undo discards the redo branch and destroys objects that only those
        // entries kept.
        if (index < states.Count - 1)
        {
            DeleteRange(index + 1, states.Count - 1);

            states.RemoveRange(index + 1, states.Count - (index + 1));
        }

        index = states.Count - 1;

        List<DominoState> dominoStates = new List<DominoState>();

        foreach (GameObject gameObject in gameObjects)
        {
            DominoScript domino = gameObject.GetComponent<DominoScript>();
            dominoStates.Add(domino.GetState());
        }

        State state = new State(stateType, dominoStates, gameObjects);

        states.Add(state);

        // The new state is now the last applied one, so hasUndo reports true and hasRedo false.
        index = states.Count - 1;

        UIManager.instance.UndoRefresh();
    }

    private static void ActivateObjects(State state)
    {
        foreach (GameObject gameObject in state.gameObjects)
        {
            gameObject.SetActive(true);
        }
    }

    private static void DeactivateObjects(State state)
    {
        foreach (GameObject gameObject in state.gameObjects)
        {
            gameObject.SetActive(false);
        }
    }

    private static void MoveObjects(State state, bool isBack)
    {
        // Undo reads entries from 0 and redo from the midpoint; with 6 entries for 3 objects, redo
        // uses indices 3 to 5. Redo can only reach a move after undoing it, so by then hasMoves is
        // set and the second half exists.
        int start = isBack ? 0 : state.dominoStates.Count / 2;

        for (int i = 0; i < state.gameObjects.Count; i++)
        {
            GameObject gameObject = state.gameObjects[i];
            DominoScript domino = gameObject.GetComponent<DominoScript>();

            DominoState dominoState = state.dominoStates[start + i];

            gameObject.transform.position = dominoState.position;
            gameObject.transform.eulerAngles = dominoState.eulerAngles;

            // Called after the transform is set, so it sees the restored pose.
            domino.SaveState();
        }
    }

    private static void DeleteObjects(int ind)
    {
        foreach (GameObject gameObject in states[ind].gameObjects)
        {
            Object.Destroy(gameObject);
        }
    }

    private static void DeleteRange(int start, int end)
    {
        // Only Add states' objects are destroyed: in a dropped redo branch they are the ones out
        // of the scene, and the others stand again.
        for (int i = start; i <= end; i++)
        {
            if (states[i].stateType == State.StateType.Add) DeleteObjects(i);
        }
    }

    public static bool hasUndo()
    {
        return index >= 0;
    }

    public static bool hasRedo()
    {
        return index < states.Count - 1 && states.Count > 0;
    }

    public static void Clear()
    {
        // On an empty history end is -1 and the loop does not run. Otherwise every Add entry's
        // objects are destroyed, whether applied or undone.
        DeleteRange(0, states.Count - 1);

        states.Clear();
        // With the cursor reset and the list empty, hasUndo and hasRedo both report false.
        index = -1;

        UIManager.instance.UndoRefresh();
    }
}
