using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The player's input as typed commands: each sets the devices' state the engine stand-in reads,
/// runs frames, then runs frames until the web requests it started are answered.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        string result = "";
        switch (a[0])
        {
            case "frames": Frames(Int(a[1])); break;
            case "pointer": Mouse.current.position.value = new Vector2(F(a[1]), F(a[2])); Frames(1); break;
            case "press": Mouse.current.leftButton.isPressed = true; Frames(1); break;
            case "release": Mouse.current.leftButton.isPressed = false; Frames(1); break;
            case "drag": Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4]))); break;
            case "look": Look(new Vector2(F(a[1]), F(a[2]))); break;
            case "key":
                // "down" holds the key across the next commands, "up" lets it go.
                string hold = a.Length > 2 ? a[2] : "1";
                Keyboard.current[a[1]].isPressed = hold != "up";
                if (hold == "down" || hold == "up")
                {
                    Frames(1);
                    break;
                }
                Frames(Int(hold));
                Keyboard.current[a[1]].isPressed = false;
                Frames(1);
                break;
            case "scroll": Mouse.current.scroll.value = new Vector2(0f, F(a[1])); Frames(1); Mouse.current.scroll.value = Vector2.zero; break;
            case "touch": Touch.Set(Int(a[1]), new Vector2(F(a[2]), F(a[3]))); Frames(1); break;
            case "untouch": Touch.Lift(Int(a[1])); Frames(1); break;
            case "overui": EventSystem.current.overUI = a[1] == "on"; break;
            case "ui": Press(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); Frames(1); break;
            case "click": Click(a); Frames(1); break;
            case "type": Field<TMP_InputField>(a[1]).text = a.Length > 2 ? string.Join(" ", a.Skip(2)) : ""; Frames(1); break;
            case "slide": Field<Slider>(a[1]).value = F(a[2]); Frames(1); break;
            case "toggle": Field<Toggle>(a[1]).isOn = a[2] == "on"; Frames(1); break;
            case "show": result = Show(); break;
            default: throw new ArgumentException("unknown command: " + a[0]);
        }
        Settle();
        return result;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    /// <summary>
    /// Waits for the requests in flight, then runs a frame so that their coroutines read the
    /// answers, which may send more.
    /// </summary>
    public static void Settle()
    {
        while (UnityWebRequest.inFlight > 0 && !Engine.quit)
        {
            while (UnityWebRequest.inFlight > 0) Thread.Sleep(1);
            Engine.Frame();
        }
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        Mouse.current.position.value = from;
        Frames(1);
        Mouse.current.leftButton.isPressed = true;
        Frames(1);
        for (int i = 1; i <= 12; i++)
        {
            Mouse.current.position.value = from + (to - from) * (i / 12f);
            Frames(1);
        }
        // Held still a few frames, so the throttled creators lay out the final point.
        Frames(3);
        Mouse.current.leftButton.isPressed = false;
        Frames(1);
    }

    static void Look(Vector2 delta)
    {
        Mouse.current.rightButton.isPressed = true;
        Frames(1);
        for (int i = 0; i < 10; i++)
        {
            Mouse.current.position.value += delta / 10f;
            Frames(1);
        }
        Mouse.current.rightButton.isPressed = false;
        Frames(1);
    }

    /// <summary>
    /// The name may hold spaces ("Color 3"); a last number that is not part of it is the index.
    /// </summary>
    static void Click(string[] a)
    {
        string name = string.Join(" ", a.Skip(1));
        int index = 0;
        if (!Active(name).Any())
        {
            name = string.Join(" ", a.Skip(1).SkipLast(1));
            index = Int(a[^1]);
        }
        EventSystem.current.Click(Active(name).ElementAt(index));
    }

    /// <summary>
    /// Calls Component.Method on an active object, as the button wired to it does. The argument
    /// goes to the method; for a method without parameters it picks the I-th such component.
    /// </summary>
    static void Press(string target, string arg)
    {
        string[] parts = target.Split('.');
        // The buttons that show a dialog stand on the toolbar, the others on their own panel.
        List<Component> components = Components(parts[0], parts[1] == "Show").ToList();
        if (components.Count == 0) throw new ArgumentException("no active " + parts[0]);
        MethodInfo method = components[0].GetType().GetMethods().Where(m => m.Name == parts[1]).OrderBy(m => m.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).First();
        ParameterInfo[] parameters = method.GetParameters();
        if (parameters.Length == 0)
        {
            method.Invoke(components[arg == null ? 0 : Int(arg)], null);
        }
        else
        {
            object value = parameters[0].ParameterType == typeof(int) ? Int(arg) : arg;
            method.Invoke(components[0], new object[] { value });
        }
    }

    /// <summary>
    /// Component.field or Component.field[I]: a UI element wired to an active component.
    /// </summary>
    static T Field<T>(string target) where T : class
    {
        string[] parts = target.Split('.', '[', ']');
        Component component = Components(parts[0]).First();
        object value = component.GetType().GetField(parts[1]).GetValue(component);
        return parts.Length > 2 && parts[2] != "" ? (T)((Array)value).GetValue(Int(parts[2])) : (T)value;
    }

    static IEnumerable<Component> Components(string typeName, bool inactive = false)
    {
        return Engine.objects.Where(go => inactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>()).Where(c => c.GetType().Name == typeName);
    }

    static IEnumerable<GameObject> Active(string name)
    {
        return Engine.objects.Where(go => go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)"));
    }

    /// <summary>
    /// What the screen shows: the state line, the open dialogs and panels, their texts, and each
    /// standing domino.
    /// </summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        if (Scene.name == "test")
        {
            foreach (TextMeshProUGUI t in Components("TextMeshProUGUI").Cast<TextMeshProUGUI>())
            {
                s.AppendLine($"  {t.transform.parent.name}/{t.name}: {t.text} at {t.transform.parent.position}");
            }
            foreach (Image image in Components("Image").Cast<Image>())
            {
                s.AppendLine($"  {image.name}: {(image.color.g == 0f ? "over UI" : "not over UI")}");
            }
            s.AppendLine("domino " + GameObject.Find("Domino").transform.eulerAngles);
            return s.ToString();
        }
        Vector3 cam = Camera.main.transform.position;
        s.AppendLine($"tool {ToolsManager.toolType}  type {DominoManager.dominoType}  colour {ColorManager.instance.selectedColor}  undo {(StateManager.hasUndo() ? "yes" : "no")}  redo {(StateManager.hasRedo() ? "yes" : "no")}  place {DominoManager.place}  camera {cam}  {ToolsPanel.instance.toolsAnimator.currentState}");
        s.AppendLine("open: " + string.Join(", ", Engine.objects.Where(go => go.activeInHierarchy && (go.name.EndsWith("Dialog") || go.name.EndsWith("Panel") || go.name.StartsWith("input_"))).Select(go => go.name)));
        foreach (TextMeshProUGUI t in Components("TextMeshProUGUI").Cast<TextMeshProUGUI>().Where(t => !string.IsNullOrEmpty(t.text)))
        {
            s.AppendLine($"  {t.transform.parent?.name}/{t.name}: {t.text}");
        }
        foreach (UICreation c in Components("UICreation").Cast<UICreation>())
        {
            s.AppendLine($"  creation {c.cid} {c.textName.text}{(c.isOnline ? " (online)" : "")}");
        }
        List<GameObject> dominoes = DominoManager.GetDominoes();
        s.AppendLine($"dominoes {dominoes.Count}");
        foreach (GameObject d in dominoes)
        {
            bool selected = SelectionManager.instance.selectedDominoes.Contains(d);
            bool pushed = d.GetComponent<Rigidbody>().forces.Count > 0;
            s.AppendLine($"  {d.transform.position} yaw {d.transform.eulerAngles.y:0.0} colour {d.GetComponent<DominoScript>().GetColor()}{(selected ? " selected" : "")}{(pushed ? " pushed" : "")}");
        }
        return s.ToString();
    }

    static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
