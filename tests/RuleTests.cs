/*
 * Checks the rules the job tests rest on, from drags in screen pixels measured against floor
 * points from Floor: each creator's count and spacing for a drag, when the preview rebuilds while
 * dragging, how undo and redo step over deletes, moves and new actions, and how clicks, shift and
 * the context buttons change the selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on: the creators' counts and spacing, the history, the selection.

public class CreatorRuleTests : Game
{
    /// <summary>
    /// The same distance that SettingsDialog.Reset restores.
    /// </summary>
    const float spacing = 0.048f;

    List<Vector3> Positions() => Dominoes().Select(d => d.transform.position).ToList();

    [Fact]
    public void ALineSpacesItsCountOverTheDragAndFacesItsEnd()
    {
        Run("click Line\ndrag 860 540 1160 540");
        float length = Vector3.Distance(Floor(860, 540), Floor(1160, 540));
        List<Vector3> p = Positions();

        Assert.Equal((int)(length / spacing) + 1, p.Count);
        // The count is whole spacings plus one, yet neighbours sit length / count apart, so the
        // last stops short of the end: a length of 0.42 gives 8 + 1 = 9 dominoes about 0.0467
        // apart.
        Assert.Equal(length / p.Count, Vector3.Distance(p[0], p[1]), 4);
        Assert.Equal(Floor(860, 540).x, p[0].x, 4);
        Assert.All(Dominoes(), d => Assert.Equal(90f, d.transform.eulerAngles.y, 1));
    }

    [Theory]
    [InlineData("Circle", 2f)]
    [InlineData("Semicircle", 1f)]
    public void CirclesAreCentredOnThePointerThroughThePress(string tool, float turns)
    {
        Run($"click {tool}\ndrag 860 540 1060 540");
        // The centre is the release point and the radius reaches back to the press; turns counts
        // half circles.
        Vector3 centre = Floor(1060, 540);
        float radius = Vector3.Distance(Floor(860, 540), centre);

        Assert.Equal((int)(turns * Mathf.PI * radius / spacing) + 1, Dominoes().Count);
        Assert.All(Positions(), p => Assert.Equal(radius, Vector2.Distance(new Vector2(p.x, p.z), new Vector2(centre.x, centre.z)), 3));
    }

    [Fact]
    public void FreehandReleasesADominoEachSpacingAlongThePath()
    {
        Run("click Freehand\ndrag 860 540 1060 540");
        List<Vector3> p = Positions();
        for (int i = 1; i < p.Count; i++)
        {
            Assert.InRange(Vector3.Distance(p[i - 1], p[i]), spacing, 2 * spacing);
        }
    }

    [Fact]
    public void CreatorsRebuildOnTheFourthMoveThenEveryThird()
    {
        // Two frames after the move only the press's domino exists; the third frame rebuilds the
        // line.
        Run("click Line\npointer 860 540\npress\npointer 960 540\nframes 2");
        Assert.Single(Dominoes());
        Run("frames 1");
        int n = Dominoes().Count;
        Assert.True(n > 1);
        // One frame after the next move the count is unchanged; the frame after it grows.
        Run("pointer 1060 540\nframes 1");
        Assert.Equal(n, Dominoes().Count);
        Run("frames 1");
        Assert.True(Dominoes().Count > n);
    }

    [Fact]
    public void ABridgeHasFourNMinusFourDominoesOnTwoLevels()
    {
        Run("click Bridge\ndrag 860 540 1060 540");
        // n counts dominoY steps, not spacings; ToolTests' 32 gives n = 9, so 15 of them lie at x
        // 90.
        int n = (int)(Vector3.Distance(Floor(860, 540), Floor(1060, 540)) / DominoManager.dominoY) + 1;

        Assert.Equal(4 * n - 4, Dominoes().Count);
        Assert.Equal(4, Positions().Select(p => System.Math.Round(p.y, 4)).Distinct().Count());
        Assert.Equal(2 * n - 3, Dominoes().Count(d => Mathf.Abs(d.transform.eulerAngles.x - 90f) < 0.1f));
    }

    [Fact]
    public void ADragTooShortForABridgeLaysAndRecordsNothing()
    {
        // A 20-pixel drag is too short to lay anything, and no empty step enters the history.
        Run("click Bridge\ndrag 960 820 980 820");
        Assert.Empty(Dominoes());
        Assert.False(StateManager.hasUndo());
    }

    [Theory]
    [InlineData("Rectangle", 3)]
    [InlineData("Stack", 3)]
    [InlineData("Spiral", 3)]
    public void TheSteppersSetRowsHeightAndTurnsAndKeepTheirValue(string tool, int value)
    {
        // Up, Up, Down leaves each stepper at 3; rows are distinct z for Rectangle and heights for
        // Stack, and Spiral lays 86.
        Run($"click {tool}\nui UIInput.Up\nui UIInput.Up\nui UIInput.Down\ndrag 860 540 1060 540");
        int columns = (int)(Vector3.Distance(Floor(860, 540), Floor(1060, 540)) / spacing) + 1;
        if (tool == "Spiral")
        {
            Assert.Equal(86, Dominoes().Count);
        }
        else
        {
            Assert.Equal(columns * value, Dominoes().Count);
            Assert.Equal(value, Positions().Select(p => System.Math.Round(tool == "Stack" ? p.y : p.z, 3)).Distinct().Count());
        }

        // After Restart the stepper still shows 3, so its value was saved.
        Restart();
        Run($"ui SplashDialog.Hide\nclick {tool}");
        Assert.Contains($"input_{tool.ToLower()}/Value: {value}", Run("show"));
    }
}

public class HistoryRuleTests : Game
{
    [Fact]
    public void UndoAndRedoStepOverDeletesAndMoves()
    {
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 100 1000 1800 100\nkey delete");
        Assert.Empty(Dominoes());
        Run("ui UIManager.Undo");
        Assert.Equal(9, Dominoes().Count);

        Vector3 before = Dominoes()[0].transform.position;
        // One Undo returns the first domino to where it was before both drags of this move, and
        // Redo to where they left it.
        Run("drag 100 1000 1800 100\nui ToolsPanel.Move\ndrag 960 540 960 600\ndrag 960 600 960 640");
        Vector3 after = Dominoes()[0].transform.position;
        Run("ui UIManager.Undo");
        Assert.Equal(before, Dominoes()[0].transform.position);
        Run("ui UIManager.Redo");
        Assert.Equal(after, Dominoes()[0].transform.position);
        Run("ui UIManager.Undo\nui UIManager.Undo\nui UIManager.Undo");
        Assert.Empty(Dominoes());
        Assert.False(StateManager.hasUndo());
    }

    [Fact]
    public void ANewActionDropsTheRedoBranchButKeepsDominoesOnTheFloor()
    {
        // The undone move leaves the 9 in place, and the Single makes 10, which drops the redo.
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 100 1000 1800 100\nui ToolsPanel.Move\ndrag 960 540 960 640\nui UIManager.Undo\nclick Single\ndrag 960 700 960 700");
        Assert.Equal(10, Dominoes().Count);
        Assert.False(StateManager.hasRedo());

        Run("ui UIManager.Undo\nui UIManager.Undo\nclick Line\ndrag 860 440 1060 440");
        // Every domino object stays under the Dominoes parent after undos and a new line.
        Assert.Equal(Dominoes().Count, GameObject.Find("Dominoes").transform.childCount);
    }

    [Fact]
    public void TrashAfterUndoingEverythingDropsTheRedoToo()
    {
        Run("click Line\ndrag 860 540 1060 540\nui UIManager.Undo\nui TrashDialog.Show\nui TrashDialog.Delete");
        Assert.False(StateManager.hasRedo());
    }

    [Fact]
    public void UndoLeavesNothingHiddenSelected()
    {
        // After Undo removes the selected line, the delete key finds nothing to delete, so Redo
        // brings back all 9.
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 100 1000 1800 100\nui UIManager.Undo\nkey delete\nui UIManager.Redo");
        Assert.Equal(9, Dominoes().Count);
    }
}

public class SelectionRuleTests : Game
{
    [Fact]
    public void AClickSelectsTheDominoUnderThePointerAndShiftAdds()
    {
        // A 3-pixel move between press and release still counts as a click.
        Run("frames 30\ndrag 960 540 960 540\ndrag 1060 540 1060 540\nclick Select\npointer 960 540\npress\npointer 963 543\nrelease");
        Assert.Equal(new[] { Dominoes()[0] }, SelectionManager.instance.selectedDominoes);

        Run("key leftShift down\npointer 1060 540\npress\nrelease\nkey leftShift up");
        Assert.Equal(2, SelectionManager.instance.selectedDominoes.Count);

        // A click on empty floor clears the selection and closes the context panel.
        Run("pointer 1000 700\npress\nrelease");
        Assert.Empty(SelectionManager.instance.selectedDominoes);
        Assert.False(IsOpen("Context Panel"));
    }

    [Fact]
    public void ShiftClickingASelectedDominoKeepsItOnce()
    {
        Run("frames 30\ndrag 960 540 960 540\nclick Select\npointer 960 540\npress\nrelease\nkey leftShift down\npress\nrelease\nkey leftShift up");
        Assert.Single(SelectionManager.instance.selectedDominoes);
    }

    [Fact]
    public void PressingMoveOrRotateAgainClearsTheSelectionButDuplicateKeepsIt()
    {
        // A second Duplicate ends the duplicate mode yet keeps the 9 selected.
        Run("click Line\ndrag 860 540 1060 540\nclick Select\ndrag 100 1000 1800 100\nui ToolsPanel.Duplicate\nui ToolsPanel.Duplicate");
        Assert.Equal(ToolsPanel.ContextType.None, ToolsPanel.contextType);
        Assert.Equal(9, SelectionManager.instance.selectedDominoes.Count);

        Run("ui ToolsPanel.Rotate\nui ToolsPanel.Rotate");
        Assert.Empty(SelectionManager.instance.selectedDominoes);
        Run("drag 100 1000 1800 100\nui ToolsPanel.Move\nclick Line");
        Assert.False(IsOpen("Context Panel"));
        Assert.Empty(SelectionManager.instance.selectedDominoes);
    }

    [Fact]
    public void AnUnknownPaletteIndexKeepsTheDominosColour()
    {
        Run("drag 960 540 1000 540");
        DominoScript domino = Dominoes()[0].GetComponent<DominoScript>();
        // The domino starts at colour 1; index 99 leaves it there, and SetColor(0) with nothing
        // selected changes only the swatch.
        domino.SetColor(99);
        ColorManager.instance.SetColor(0);
        Assert.Equal(1, domino.GetColor());
        Assert.Equal(Scene.palette[0].b, ColorManager.instance.colorImage.color.b);
    }
}
