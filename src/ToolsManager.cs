/*
 * Holds the current placement tool in a static field and builds a fresh creator object for it on
 * each request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ToolsManager : MonoBehaviour
{
    public enum Tools { Select, Topple, Single, Freehand, Line, Semicircle, Circle, Spiral, Rectangle, Bridge, Stack };
    public static ToolsManager instance;
    /// <summary>
    /// Static, so every instance shares it; it defaults to Select, the first enum value.
    /// </summary>
    public static Tools toolType;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start() {
    }

    public Tools GetTool() {
        return toolType;
    }

    public void SetTool(Tools t) {
        toolType = t;
    }

    /// <summary>
    /// Select and Topple have no creator and return null, so callers must handle null. Stack maps
    /// to LineStackCreator and Rectangle to RectangleCreator.
    /// </summary>
    public BaseCreator GetToolCreator () {
        switch (toolType) {
            case Tools.Single:
                return new SingleCreator();

            case Tools.Freehand:
                return new FreehandCreator();

            case Tools.Line:
                return new LineCreator();

            case Tools.Semicircle:
                return new SemicircleCreator();

            case Tools.Circle:
                return new CircleCreator();

            case Tools.Spiral:
                return new SpiralCreator();

            case Tools.Rectangle:
                return new RectangleCreator();

            case Tools.Bridge:
                return new BridgeCreator();

            case Tools.Stack:
                return new LineStackCreator();

            default:
                return null;
        }
    }
}
