using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TMPro;
using UnityEngine;
using Xunit;

// One test a job of the game, driven by the example's commands.

public class StartTest : Game
{
    protected override bool closeSplash => false;
    /// <summary>
    /// 300 differs from the 500 that Restart sets, so finding it in maxDominoes shows the limit
    /// came from the server.
    /// </summary>
    protected override int dominoCount => 300;

    [Fact]
    public void SplashShowsTheIdAndTrialPanelWhileANewPlayerIsRegistered()
    {
        string show = Run("show");
        Assert.Contains("Splash Dialog, Trial Panel", show);
        // The id shows upper-cased on the splash, is kept in PlayerPrefs and is registered with
        // the server.
        Assert.Contains("UID: " + PlayerManager.uid.ToUpper(), show);
        Assert.Equal(PlayerManager.uid, PlayerPrefs.GetString("uid"));
        Assert.True(server.Services.GetService<DominoServer.Store>().Players.ContainsKey(PlayerManager.uid));
        Assert.Equal(300, DominoManager.maxDominoes);

        Run("ui SplashDialog.Hide");
        Assert.False(IsOpen("Splash Dialog"));
    }
}

public class ToolTests : Game
{
    /// <summary>
    /// Counts follow the rules in RuleTests, e.g. Line's 9 means the drag's floor length holds
    /// eight whole spacings of 0.048, Circle's 56 is about twice Semicircle's 28, and Bridge's 32
    /// is 4n − 4 with n = 9.
    /// </summary>
    [Theory]
    [InlineData("Single", 1)]
    [InlineData("Freehand", 7)]
    [InlineData("Line", 9)]
    [InlineData("Semicircle", 28)]
    [InlineData("Circle", 56)]
    [InlineData("Spiral", 58)]
    [InlineData("Rectangle", 18)]
    [InlineData("Bridge", 32)]
    [InlineData("Stack", 18)]
    public void EachToolLaysItsShapeFromADrag(string tool, int count)
    {
        Run($"frames 30\nclick {tool}\ndrag 860 540 1060 540");

        Assert.Equal(count, Dominoes().Count);
        // Every domino lies within 0.65 of the floor point under the drag's midpoint, and laying
        // them leaves something to undo.
        Assert.All(Dominoes(), d => Assert.InRange(Vector3.Distance(d.transform.position, Floor(960, 540)), 0f, 0.65f));
        Assert.True(StateManager.hasUndo());
    }

    [Fact]
    public void DoubleSelectingSingleSwitchesTheDominoType()
    {
        // Clicking the selected Single tool again switches to the STGC type, turns the icon 90
        // degrees, and names and places new dominoes for that type.
        Run("frames 30\nclick Single\nclick Single\ndrag 960 540 1000 540");

        Assert.Equal(DominoManager.DominoType.STGC, DominoManager.dominoType);
        Assert.Equal(90f, GameObject.Find("Single").transform.GetChild(0).eulerAngles.z, 1);
        GameObject domino = Dominoes().Single();
        Assert.StartsWith("Domino STGC", domino.name);
        Assert.Equal(DominoManager.dominoX / 2f, domino.transform.position.y, 4);

        // Another pair of clicks switches back to Normal.
        Run("frames 30\nclick Single\nclick Single");
        Assert.Equal(DominoManager.DominoType.Normal, DominoManager.dominoType);
    }

    [Fact]
    public void ThePaletteColoursNewDominoesOrRecoloursTheSelection()
    {
        Run("click Color 3\ndrag 960 540 1000 540");
        DominoScript domino = Dominoes().Single().GetComponent<DominoScript>();
        Assert.Equal(3, domino.GetColor());
        // Colour numbers count from 1, so colour 3 uses palette[2].
        Assert.Equal(Scene.palette[2].r, domino.GetComponent<MeshRenderer>().material.color.r);

        // With a domino selected, a palette click recolours it and its recorded state, while the
        // colour for new dominoes stays 3.
        Run("click Select\npointer 960 540\npress\nrelease\nclick Color 5");
        Assert.Equal(5, domino.GetColor());
        Assert.Equal(5, domino.GetState().color);
        Assert.Equal(3, ColorManager.instance.selectedColor);
    }
}

public class SelectionTests : Game
{
    [Fact]
    public void BoxSelectionOpensTheContextPanelWhoseActionsActOnIt()
    {
        // The box from (850, 600) to (1070, 480) encloses the whole line on row 540.
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 850 600 1070 480");
        Assert.Equal(9, SelectionManager.instance.selectedDominoes.Count);
        Assert.True(IsOpen("Context Panel"));

        Vector3 before = Dominoes()[0].transform.position;
        Run("ui ToolsPanel.Move\ndrag 960 540 960 640");
        // A 100-pixel drag down the screen shifts each domino by the floor distance between the
        // two points, on z, keeping its height.
        Assert.Equal(Floor(960, 640).z - Floor(960, 540).z, Dominoes()[0].transform.position.z - before.z, 3);
        Assert.Equal(before.y, Dominoes()[0].transform.position.y, 4);

        // Pressing Move again ends the move; the line now lies near row 640, so the new box spans
        // 600 to 700.
        Run("ui ToolsPanel.Move\nclick Select\ndrag 850 700 1070 600\nui ToolsPanel.Rotate");
        Vector3 c = Utility.GetCenterPoint(Dominoes());
        // The line starts at yaw 90, so its yaw after the drag is 90 plus the pointer's angle
        // about the centre at the start minus that at the end.
        float yaw = 90f - Utility.Angle(c, Floor(960, 740)) + Utility.Angle(c, Floor(1060, 640));
        Run("drag 1060 640 960 740");
        Assert.All(Dominoes(), d => Assert.Equal(yaw, d.transform.eulerAngles.y, 1));
        Assert.Equal(c.x, Utility.GetCenterPoint(Dominoes()).x, 2);

        Run("ui ToolsPanel.Rotate\nclick Select\ndrag 100 1000 1800 100\nui ToolsPanel.Duplicate\ndrag 960 640 1060 640");
        Assert.Equal(18, Dominoes().Count);
        // After Duplicate the drag drops the copies, and they become the selection: the last 9 of
        // the 18.
        Assert.Equal(9, SelectionManager.instance.selectedDominoes.Intersect(Dominoes().Skip(9)).Count());

        Run("ui ToolsPanel.Flip");
        // Flip turns only the selected copies half a turn.
        Assert.All(Dominoes().Skip(9), d => Assert.Equal(yaw + 180f, d.transform.eulerAngles.y, 1));
        Run("ui ToolsPanel.Delete");
        Assert.Equal(9, Dominoes().Count);
        Assert.False(IsOpen("Context Panel"));

        Run("click Select\ndrag 100 1000 1800 100\nkey delete");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void ToppleSetsADominoFreeAndPushesItAlongItsFacing()
    {
        // With no tool clicked, each drag lays one domino; the Topple click at 960 pushes only one
        // of the two.
        Run("frames 30\ndrag 960 540 960 540\ndrag 860 540 900 540\nclick Topple\npointer 960 540\npress\nrelease");

        GameObject pushed = Dominoes().Single(d => d.GetComponent<Rigidbody>().forces.Count > 0);
        Rigidbody rb = pushed.GetComponent<Rigidbody>();
        Assert.False(rb.isKinematic);
        // The push points along the domino's forward vector, and the manager's dominoSource plays
        // once.
        Assert.Equal(pushed.transform.forward, rb.forces[0].force.normalized);
        Assert.Equal(1, DominoManager.instance.dominoSource.playCount);
    }
}

public class HistoryTests : Game
{
    [Fact]
    public void ResetPutsDominoesBackAndUndoRedoStepThroughAdds()
    {
        Run("click Line\ndrag 860 540 1060 540");
        Vector3 saved = Dominoes()[0].transform.position;
        // Reset returns a domino moved by hand to its recorded position.
        Dominoes()[0].transform.position += Vector3.up;
        Run("ui UIManager.Reset");
        Assert.Equal(saved, Dominoes()[0].transform.position);

        Run("ui UIManager.Undo");
        Assert.Empty(Dominoes());
        Assert.Equal(255, ((Color32)UIManager.instance.undoIcons[1].color).a);
        Run("ui UIManager.Redo");
        Assert.Equal(9, Dominoes().Count);
    }

    [Theory]
    [InlineData("NewDialog.New", "New Dialog")]
    [InlineData("TrashDialog.Delete", "Trash Dialog")]
    public void NewAndTrashRemoveAllDominoes(string action, string dialog)
    {
        // The part of the action before the dot names the dialog to open first.
        Run("click Line\ndrag 860 540 1060 540\nui " + action.Split('.')[0] + ".Show");
        Assert.True(IsOpen(dialog));
        Run("ui " + action);

        Assert.Equal(0, GameObject.Find("Dominoes").transform.childCount);
        Assert.False(StateManager.hasUndo());
        Assert.False(IsOpen(dialog));
    }
}

public class SettingsTests : Game
{
    [Fact]
    public void SettingsClampSaveAcrossStartsAndReset()
    {
        // A speed of 9 is clamped to 4.00; a distance of 0.06 widens the 0.048 spacing.
        Run("ui SettingsDialog.Show\nslide SettingsDialog.sliderSpeed 9\nslide SettingsDialog.sliderDistance 0.06");
        Assert.Contains("Speed Text: 4.00", Run("show"));
        Run("ui SettingsDialog.Save");
        // Quit then Restart is a new start on the same data folder, so only saved settings
        // survive.
        Application.Quit();

        Restart();
        Run("ui SplashDialog.Hide\nclick Line\ndrag 860 540 1060 540");
        Assert.Equal(4f, SettingsDialog.instance.cameraSpeed);
        // The drag that lays 9 at 0.048 lays 8 at 0.06.
        Assert.Equal(8, Dominoes().Count);

        Run("ui SettingsDialog.Show\nui SettingsDialog.Reset");
        Assert.Equal(1f, SettingsDialog.instance.sliderSpeed.value);
        Assert.Equal(0.048f, SettingsDialog.instance.dominoDistance);
    }

    [Fact]
    public void HelpExplainsEachIconAndTenPressesOnSixteenShowTheFrameRate()
    {
        // Help opens over Settings, and closing Settings leaves it open with the camera still.
        Run("ui SettingsDialog.Show\nui HelpDialog.Show\nui SettingsDialog.Save\nui HelpDialog.SelectHelp 8");
        Assert.True(IsOpen("Help Dialog"));
        Assert.False(CameraController.active);
        Assert.Equal("Undo. Undo the last action.", HelpDialog.instance.textDescription.text);

        // Nine presses on 16, one on 3, then one on 16 leave a run of one, so the panel stays
        // hidden; nine more make ten in a row.
        Run(string.Join("\n", Enumerable.Repeat("ui HelpDialog.SelectHelp 16", 9)) + "\nui HelpDialog.SelectHelp 3\nui HelpDialog.SelectHelp 16");
        Assert.False(IsOpen("Framerate Panel"));
        Run(string.Join("\n", Enumerable.Repeat("ui HelpDialog.SelectHelp 16", 9)));
        Assert.True(IsOpen("Framerate Panel"));
    }

    [Fact]
    public void TheCameraFliesLooksBoostsAndEscapeQuits()
    {
        Transform camera = Camera.main.transform;
        Run("key w 30");
        Assert.True(camera.position.z > -1.9f);
        Run("ui CameraController.SetDirection 4\nframes 10\nui CameraController.UnsetDirection 4");
        Assert.True(camera.position.y > 1.01f);

        float boost = camera.GetComponent<CameraController>().boost;
        Run("scroll 1");
        // Each scroll step adds 0.2 to boost.
        Assert.Equal(boost + 0.2f, camera.GetComponent<CameraController>().boost, 4);

        Run("look 200 0");
        Assert.InRange(camera.eulerAngles.y, 1f, 90f);
        Run("key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheToolsPanelHidesAfterTenSecondsAwayAndShowsNearTheLeftEdge()
    {
        Animator animator = ToolsPanel.instance.toolsAnimator;
        // 590 frames after the last pointer move the panel and the spiral's stepper still show; 20
        // more frames hide both.
        Run("click Spiral\npointer 900 540\nframes 590");
        Assert.Equal("Tools Show", animator.currentState);
        Assert.True(IsOpen("input_spiral"));

        Run("frames 20");
        Assert.Equal("Tools Hide", animator.currentState);
        Assert.False(IsOpen("input_spiral"));

        Run("pointer 100 540");
        Assert.Equal("Tools Show", animator.currentState);
        Assert.True(IsOpen("input_spiral"));
    }
}

public class TestSceneTest : Game
{
    protected override string scene => "test";
    protected override bool closeSplash => false;

    [Fact]
    public void TouchOverlayTestScriptAndCubeLifeCycle()
    {
        // The test scene's script writes its life-cycle events to standard error, captured around
        // one start and quit.
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        Restart();
        Application.Quit();
        Console.SetError(error);
        Assert.Equal("Awake Enable Start Disable", string.Join(" ", log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim())));

        Restart();

        // Touch 5 comes before overui is on and touch 7 after, so two touches count and one is
        // over UI; Knob 1 follows the second touch.
        Run("touch 5 300 400\noverui on\ntouch 7 800 100");
        Assert.Equal("2", GameObject.Find("Touches").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("1", GameObject.Find("Over UI").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new Vector3(800, 100, 0), GameObject.Find("Knob 1").transform.position);
        Assert.Equal(0f, GameObject.Find("Knob 1").GetComponent<UnityEngine.UI.Image>().color.g);

        Run("pointer 1400 540");
        Vector3 angles = GameObject.Find("Domino").transform.eulerAngles;
        Vector3 p = Floor(1400, 540);
        Assert.Equal(90f, angles.x, 1);
        // The domino's yaw is atan2 of the floor point's x and z, pointing it from the origin
        // toward the point under the pointer.
        Assert.Equal(Mathf.Atan2(p.x, p.z) * Mathf.Rad2Deg, angles.y, 1);
    }
}
