using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The host's part that the Unity editor's scene held: every object of the game with its
/// components and wired fields, the prefabs that Resources.Load asks for, and the layers.
/// Objects, materials and sprites are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Eight colours: each one becomes a "Color N" swatch and the matching domino material at index
    /// N - 1.
    /// </summary>
    public static readonly Color[] palette = {
        Color.white, new Color(1f, 0f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 1f, 0f),
        new Color(0f, 0.8f, 0f), new Color(0f, 0.8f, 1f), new Color(0f, 0f, 1f), new Color(0.6f, 0f, 1f)
    };

    /// <summary>
    /// Commands.Show reads this name and prints the short test listing when it is "test".
    /// </summary>
    public static string name;
    /// <summary>
    /// Each builder sets this before any UI is parented to it, and the helpers that build the
    /// toolbar and dialogs read it.
    /// </summary>
    static Transform canvas;

    public static void Build(string scene)
    {
        name = scene;
        Engine.Reset();
        // The layers are named before the builders run, because Floor and DominoPrefab look up
        // their layer by name, and DominoManager's raycasts build their masks from the same names.
        LayerMask.layerNames[8] = "Floor";
        LayerMask.layerNames[9] = "Domino";
        Engine.Load(scene == "test" ? BuildTest : BuildGame);
    }

    static void BuildGame()
    {
        Camera camera = MainCamera();
        camera.gameObject.AddComponent<CameraController>();

        // Every manager lives on this one object, and DominoManager's two sounds are separate
        // AudioSources on it.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<InputManager>();
        DominoManager dominoManager = managers.AddComponent<DominoManager>();
        dominoManager.clickSource = managers.AddComponent<AudioSource>();
        dominoManager.dominoSource = managers.AddComponent<AudioSource>();
        managers.AddComponent<ToolsManager>();
        SelectionManager selectionManager = managers.AddComponent<SelectionManager>();
        selectionManager.materials = new Material[] { new Material { name = "Highlight", color = new Color(1f, 1f, 0f) } };
        ColorManager colorManager = managers.AddComponent<ColorManager>();
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<StoreManager>();
        managers.AddComponent<Tracker>();
        UIManager uiManager = managers.AddComponent<UIManager>();
        managers.AddComponent<XMLOnline>();

        // DominoManager.GetDominoes and DeleteAllDominoes find this object by its exact name, so
        // the domino parent must keep it.
        new GameObject("Dominoes");
        new GameObject("Line Renderer").AddComponent<LineRenderer>();

        // The places' floors, sized by the camera's bounds; the top of each is at y = 0.
        float[] sizes = { 4.95f, 9.95f, 14.95f };
        dominoManager.places = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The width is twice the size plus 0.1, so the floors are 10, 20 and 30 wide for sizes
            // 4.95, 9.95 and 14.95.
            GameObject floor = Floor("Place " + i, 2f * sizes[i] + 0.1f);
            // Only place 0 starts active. DominoManager.SwitchPlaces later shows the floor of the
            // chosen index and hides the others.
            floor.SetActive(i == 0);
            dominoManager.places[i] = floor;
        }

        // The normal prefab is dominoX wide, dominoY tall and dominoZ thick: 0.024 by 0.048 by
        // 0.0075.
        Resources.Register("Prefabs/Domino", DominoPrefab("Domino", new Vector3(DominoManager.dominoX, DominoManager.dominoY, DominoManager.dominoZ)));
        // X and Y are swapped, so this domino lies on its long side and is 0.024 tall.
        // GetDominoY's dominoX / 2 = 0.012 is half that height.
        Resources.Register("Prefabs/Domino STGC", DominoPrefab("Domino STGC", new Vector3(DominoManager.dominoY, DominoManager.dominoX, DominoManager.dominoZ)));
        Resources.Register("Prefabs/UICreation", UICreationPrefab());

        canvas = Make("Canvas", null).transform;
        uiManager.infoText = Text("Info Text", canvas, "New creation");
        uiManager.undoIcons = new Image[] { Make("Undo", canvas).AddComponent<Image>(), Make("Redo", canvas).AddComponent<Image>() };
        // Both fields hold the same array, so changing an element through one is seen through the
        // other.
        uiManager.imagesResize = uiManager.undoIcons;

        // The palette: "Color N" holds the swatch image as its first child.
        Transform colors = Make("Colors", canvas).transform;
        colorManager.colorAnimator = colors.gameObject.AddComponent<Animator>();
        colorManager.dominoMaterials = new Material[palette.Length];
        for (int i = 0; i < palette.Length; i++)
        {
            GameObject color = Make("Color " + (i + 1), colors);
            color.AddComponent<Image>();
            // The UIColor index runs from 1, but the material for the same swatch sits at i, one
            // lower. "Color 3", for example, has colorIndex 3 and dominoMaterials[2].
            color.AddComponent<UIColor>().colorIndex = i + 1;
            Make("Swatch", color.transform).AddComponent<Image>().color = palette[i];
            colorManager.dominoMaterials[i] = new Material { name = "Color " + (i + 1), color = palette[i] };
        }
        colorManager.colorImage = Make("Color Button", canvas).AddComponent<Image>();

        // BuildTools and BuildDialogs use canvas, which has just been set above.
        BuildTools();
        BuildDialogs();
    }

    static void BuildTools()
    {
        GameObject tools = Make("Tools Panel", canvas);
        ToolsPanel panel = tools.AddComponent<ToolsPanel>();
        panel.toolsAnimator = tools.AddComponent<Animator>();
        panel.toolsAnimator.AddEvent("Tools Show", "SetOpen");
        panel.toolsAnimator.AddEvent("Tools Hide", "SetClosed");

        // One tool button is made for each enum name, in enum order. toolIndex i therefore matches
        // both the enum value's position and toolImages[i].
        string[] names = Enum.GetNames(typeof(ToolsManager.Tools));
        panel.toolImages = new Image[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject tool = Make(names[i], tools.transform);
            panel.toolImages[i] = tool.AddComponent<Image>();
            tool.AddComponent<UITool>().toolIndex = i;
            Make("Icon", tool.transform).AddComponent<Image>();
        }

        panel.contextPanel = Make("Context Panel", tools.transform);
        string[] contexts = { "Move", "Rotate", "Duplicate", "Flip", "Delete" };
        // The array holds three images, so only Move, Rotate and Duplicate are stored in it. Flip
        // and Delete get an Image that no field refers to.
        panel.contextImages = new Image[3];
        for (int i = 0; i < contexts.Length; i++)
        {
            Image image = Make(contexts[i], panel.contextPanel.transform).AddComponent<Image>();
            if (i < 3) panel.contextImages[i] = image;
        }

        // Objects whose names start with "input_" are listed as open by Commands.Show. The key is
        // both the object's name and the UIInput's key.
        Stepper("input_spiral", tools.transform, 1, 10);
        Stepper("input_rectangle", tools.transform, 1, 10);
        Stepper("input_stack", tools.transform, 1, 10);
    }

    static void Stepper(string key, Transform parent, int min, int max)
    {
        UIInput input = Make(key, parent).AddComponent<UIInput>();
        input.key = key;
        input.minValue = min;
        input.maxValue = max;
        input.inputText = Text("Value", input.transform);
    }

    static void BuildDialogs()
    {
        SplashDialog splash = Make("Splash Dialog", canvas).AddComponent<SplashDialog>();
        splash.trialPanel = Make("Trial Panel", splash.transform);
        splash.premiumPanel = Make("Premium Panel", splash.transform);
        splash.uidText = Text("UID", splash.transform);

        Make("Tutorial Panel", canvas).AddComponent<TutorialPanel>();
        Make("New Dialog", canvas).AddComponent<NewDialog>();
        Make("Trash Dialog", canvas).AddComponent<TrashDialog>();
        Make("Places Dialog", canvas).AddComponent<PlacesDialog>();
        Make("Save Dialog", canvas).AddComponent<SaveDialog>();

        FileDialog file = Make("File Dialog", canvas).AddComponent<FileDialog>();
        // The creations' lists are children of their scroll views, and the page buttons are
        // children of the page panel.
        file.scrollView = Make("My Creations", file.transform);
        file.myContentPanel = Make("My Content", file.scrollView.transform);
        file.scrollView2 = Make("Online Creations", file.transform);
        file.onlineContentPanel = Make("Online Content", file.scrollView2.transform);
        file.pagePanel = Make("Page Panel", file.transform);
        file.openImages = new Image[] { Make("Mine", file.transform).AddComponent<Image>(), Make("Online", file.transform).AddComponent<Image>() };
        file.pageImages = new Image[] { Make("Previous", file.pagePanel.transform).AddComponent<Image>(), Make("Next", file.pagePanel.transform).AddComponent<Image>() };

        SaveNewDialog saveNew = Make("Save New Dialog", canvas).AddComponent<SaveNewDialog>();
        saveNew.inputName = Make("Name", saveNew.transform).AddComponent<TMP_InputField>();
        saveNew.inputShared = Make("Shared", saveNew.transform).AddComponent<Toggle>();

        SettingsDialog settings = Make("Settings Dialog", canvas).AddComponent<SettingsDialog>();
        settings.sliderSpeed = Make("Speed", settings.transform).AddComponent<Slider>();
        settings.sliderSensitivity = Make("Sensitivity", settings.transform).AddComponent<Slider>();
        settings.sliderDistance = Make("Distance", settings.transform).AddComponent<Slider>();
        // Each lambda drops the slider's value and calls the dialog's handler, which takes no
        // argument.
        settings.sliderSpeed.onValueChanged.AddListener(v => settings.OnSpeedChanged());
        settings.sliderSensitivity.onValueChanged.AddListener(v => settings.OnSensitivityChanged());
        settings.sliderDistance.onValueChanged.AddListener(v => settings.OnDistanceChanged());
        settings.textSpeed = Text("Speed Text", settings.transform);
        settings.textSensitivity = Text("Sensitivity Text", settings.transform);
        settings.textDistance = Text("Distance Text", settings.transform);

        HelpDialog help = Make("Help Dialog", canvas).AddComponent<HelpDialog>();
        help.textDescription = Text("Description", help.transform);

        UpgradeDialog upgrade = Make("Upgrade Dialog", canvas).AddComponent<UpgradeDialog>();
        upgrade.textReason = Text("Reason", upgrade.transform);
        upgrade.restoreButton = Make("Restore", upgrade.transform);

        ActivationDialog activation = Make("Activation Dialog", canvas).AddComponent<ActivationDialog>();
        // The field holds the text's GameObject, not the text component, and its text is set here
        // rather than left empty.
        activation.validText = Text("Invalid Key", activation.transform, "The key is not valid.").gameObject;
        activation.inputFields = new TMP_InputField[4];
        for (int i = 0; i < 4; i++)
        {
            activation.inputFields[i] = Make("Key " + (i + 1), activation.transform).AddComponent<TMP_InputField>();
        }

        MessageDialog message = Make("Message Dialog", canvas).AddComponent<MessageDialog>();
        message.textMessage = Text("Message", message.transform);

        FrameratePanel framerate = Make("Framerate Panel", canvas).AddComponent<FrameratePanel>();
        framerate.frameText = Text("FPS", framerate.transform);
        Make("Move Panel", canvas).AddComponent<MovePanel>();
    }

    /// <summary>
    /// The test scene: a cube that logs its life cycle, a domino turned toward the pointer and
    /// the touch overlay with a knob for each of ten fingers.
    /// </summary>
    static void BuildTest()
    {
        MainCamera();
        Floor("Floor", 10f);

        new GameObject("Cube").AddComponent<CubeScript>();
        GameObject domino = new GameObject("Domino");
        // The centre is placed half of dominoY above the floor, at 0.024, so a 0.048-tall domino
        // would rest on the floor's top at y = 0.
        domino.transform.position = new Vector3(0f, DominoManager.dominoY / 2f, 0f);
        new GameObject("Test").AddComponent<TestScript>().dominoObject = domino;

        canvas = Make("Canvas", null).transform;
        TouchScript touch = Make("Touch Panel", canvas).AddComponent<TouchScript>();
        touch.touchText = Text("Touches", touch.transform);
        touch.uiText = Text("Over UI", touch.transform);
        // Ten knobs, indexed 0 to 9. Each knob has an Image and a KnobScript, and each KnobScript
        // has a "Finger" text.
        touch.knobScripts = new KnobScript[10];
        touch.knobImages = new Image[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject knob = Make("Knob " + i, touch.transform);
            touch.knobImages[i] = knob.AddComponent<Image>();
            touch.knobScripts[i] = knob.AddComponent<KnobScript>();
            touch.knobScripts[i].rt = (RectTransform)knob.transform;
            touch.knobScripts[i].text = Text("Finger", knob.transform);
        }
    }

    static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        // The tag lets Camera.main find this camera. The game's raycasts start from it.
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 1f, -2f);
        // The camera is pitched 30 degrees down from 1 above and 2 behind the origin, so it looks
        // toward the floor.
        go.transform.eulerAngles = new Vector3(30f, 0f, 0f);
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// A square floor of that width whose top is at y = 0.
    /// </summary>
    static GameObject Floor(string name, float width)
    {
        GameObject floor = new GameObject(name);
        floor.layer = LayerMask.NameToLayer("Floor");
        BoxCollider box = floor.AddComponent<BoxCollider>();
        // The box is 0.1 thick and centred at -0.05, so its top is at -0.05 + 0.05 = 0 and its
        // bottom at -0.1.
        box.center = new Vector3(0f, -0.05f, 0f);
        box.size = new Vector3(width, 0.1f, width);
        return floor;
    }

    static GameObject DominoPrefab(string name, Vector3 size)
    {
        GameObject go = new GameObject(name);
        // The Domino layer is what DominoManager.CastRayDomino's mask hits, so the Topple tool
        // finds only objects on this layer.
        go.layer = LayerMask.NameToLayer("Domino");
        go.AddComponent<BoxCollider>().size = size;
        go.AddComponent<MeshRenderer>();
        // The Rigidbody is stored in DominoScript.rb. Commands.Show reads its forces to mark a
        // domino as pushed.
        go.AddComponent<DominoScript>().rb = go.AddComponent<Rigidbody>();
        return go;
    }

    static GameObject UICreationPrefab()
    {
        // The prefab has no parent. Commands.Active also matches names ending in "(Clone)", so
        // instances of this prefab can be clicked by the plain name.
        GameObject go = Make("UICreation", null);
        UICreation creation = go.AddComponent<UICreation>();
        creation.voteObject = Make("Vote", go.transform);
        creation.deleteObject = Make("Delete", go.transform);
        creation.imageThumbnail = Make("Thumbnail", go.transform).AddComponent<Image>();
        creation.textName = Text("Name", go.transform);
        return go;
    }

    static GameObject Make(string name, Transform parent)
    {
        // Every UI object gets a RectTransform. BuildTest relies on this when it casts a knob's
        // transform to RectTransform.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        // The text defaults to empty. In the game scene Commands.Show skips empty texts, so such
        // labels appear only once something writes to them.
        t.text = text;
        return t;
    }
}
