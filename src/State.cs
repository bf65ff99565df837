/*
 * One undo record holding the kind of edit, the dominoes' saved states and their objects; the
 * constructor keeps the given list references.
 */
using System.Collections.Generic;
using UnityEngine;

public class State
{
    public enum StateType { Add, Delete, Move }
    public StateType stateType;
    public List<DominoState> dominoStates;
    public List<GameObject> gameObjects;
    public bool hasMoves;

    public State (StateType s, List<DominoState> ds, List<GameObject> gos)
    {
        stateType = s;
        dominoStates = ds;
        gameObjects = gos;
    }
}
