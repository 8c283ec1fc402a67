/*
 * Tests the core loop of falling shapes, moving and turning them, snapping into the grid, clearing
 * chains, timing, and completing levels. Shape reads the spawner's current shape, and MinX gives
 * its leftmost candy's x, so moves are checked by position. PlayUntil steers shapes aside until a
 * given time, Spawn makes shapes from the scene's prefabs, and AssertSnapped checks that a candy
 * sits in the gridPos index its CandiesScript records, at that row's and column's centre.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// The falling shape, null until the spawner has made one.
    /// </summary>
    static ShapeParent Shape { get { return Score.spawner.myObj; } }
    static float MinX { get { return Shape.candies.Min(c => c.transform.position.x); } }
    static float MaxX { get { return Shape.candies.Max(c => c.transform.position.x); } }

    [Fact]
    public void LevelStartSetsTargetObstaclesColoursTimeBackgroundSongAndTutorial()
    {
        OpenLevel(6);
        // The last sound line names the music source, which starts with the level.
        Assert.Equal("Main Camera", printed.Last(line => line.StartsWith("sound:")).Substring(7));
        string look = Look();
        Assert.Contains("\"0 of 1500\"", look);
        // While Tut_6 is up, time is slowed, no shape has spawned, and the timer box at 350,10 is
        // absent.
        Assert.Contains("Tut_6 at", look);
        Assert.DoesNotContain("Box 350,10,90,60", look);
        Assert.True(Time.timeScale < 1f);
        Assert.True(Shown("BG2"));
        Assert.Equal(3, Candies.availableCandies.Count);
        GameObject locked = Score.requiredCandiesForWin.Single();
        // The locked candy sits at column 0, row 7 (x −2.25, y 0.29) and carries a rock overlay.
        Assert.Equal(new Vector3(-2.25f, 0.29f, 0f), locked.transform.position);
        Assert.NotNull(locked.transform.Find("rockSquare(Clone)"));
        Assert.Null(Score.spawner.myObj);

        Play("tap 250 585;wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(Score.spawner.myObj);
        // One second after the tutorial closes, the timer reads 239.
        Assert.Contains("Box 350,10,90,60 \"239\"", Look());
    }

    [Fact]
    public void ShapesFallAndMoveUntilWallsOrCandiesBlockThem()
    {
        OpenLevel(2);
        // A full column 7 is a wall that keeps the shape from moving right.
        for (int row = 0; row < 17; row++) Drop("Orange", 7, row);
        Play("wait 1");
        Assert.Equal(1, EngineHost.Objects.Count(go => go.GetComponent<ShapeParent>() != null && go.name.EndsWith("(Clone)")));
        float x = MinX, y = Shape.candies[0].transform.position.y;
        Assert.True(y < 5.25f);
        Play("key RightArrow");
        Assert.Equal(x, MinX);
        printed.Clear();
        Play("key LeftArrow");
        Assert.Equal(x - 0.5f, MinX);
        Assert.Contains("sound: MoveCandies", printed);
        // A rightward swipe moves the shape back 0.5, and six left presses stop at the wall:
        // column 0, at x −2.25.
        Play("swipe 200 300 300 300");
        Assert.Equal(x, MinX);
        for (int i = 0; i < 6; i++) Play("key LeftArrow");
        Assert.Equal(-2.25f, MinX);
        // A drag that starts in the button area is no swipe, whatever touch came before it.
        Play("tap 100 300;swipe 400 780 400 300");
        Assert.Equal(-2.25f, MinX);

        Vector3[] before = Cells(Shape);
        // 310,670 turns the shape, changing its cell positions.
        Play("tap 310 670");
        Assert.NotEqual(before, Cells(Shape));

        // A fresh level for each drop-at-once check: one by Space, one by a downward swipe.
        OpenLevel(2);
        DropAtOnce("key Space");
        DropAtOnce("swipe 240 200 240 400");
    }

    // Drops the shape that has just spawned with the command, then waits for the next one, with
    // Space and the left arrow pressed in each frame while there is none, up to the frame that
    // makes it: no game over, no error, and every candy of the dropped shape snapped into the grid.
    void DropAtOnce(string command)
    {
        ShapeParent dropped = Shape;
        Play(command);
        // The candies are copied first so they can still be checked after dropped itself is
        // destroyed, as the !dropped test allows.
        GameObject[] candies = dropped.candies.ToArray();
        // ReferenceEquals compares the references themselves, not Unity's destroyed-object
        // equality, so the loop ends only when a different shape appears, or after 300 frames.
        for (int i = 0; i < 300 && ReferenceEquals(Shape, dropped); i++)
        {
            if (!dropped)
            {
                Input.SimulateKey(KeyCode.Space);
                Input.SimulateKey(KeyCode.LeftArrow);
            }
            EngineHost.Frame();
        }
        Assert.False(Controller.gameOver);
        Assert.DoesNotContain(printed, line => line.StartsWith("error:"));
        Assert.NotSame(dropped, Shape);
        Assert.All(candies, AssertSnapped);
    }

    // Pushes each new shape to one side, then the other, to keep the pile low, until so many
    // seconds are left.
    void PlayUntil(int secondsLeft)
    {
        ShapeParent last = null;
        // The time left is the text drawn at x 350; each newly seen shape gets five presses, left
        // when the step counter is even and right when it is odd, with 0.5 s waits in between.
        for (int i = 0; int.Parse(GUI.Drawn.First(g => g.rect.x == 350).text) > secondsLeft; i++)
        {
            if (Shape != null && Shape != last)
            {
                last = Shape;
                for (int k = 0; k < 5; k++) Play(i % 2 == 0 ? "key LeftArrow" : "key RightArrow");
            }
            Play("wait 0.5");
        }
    }

    // A shape of the scene's own prefab, still while the level's tutorial is up, sent the messages
    // that the spawner sends.
    static ShapeParent Spawn(string name, float x)
    {
        GameObject prefab = Score.spawner.shapes.Find(s => s.name == name);
        return Object.Instantiate(prefab, new Vector3(x, 2, 0), Quaternion.identity).GetComponent<ShapeParent>();
    }

    /// <summary>
    /// The positions of a shape's candies in list order, for comparing before and after a move.
    /// </summary>
    static Vector3[] Cells(ShapeParent shape) { return shape.candies.Select(c => c.transform.position).ToArray(); }

    [Fact]
    public void TurnsKeepTheStraightShapeOnItsRowAndFourTurnsRestoreTheBlock()
    {
        OpenLevel(1);
        ShapeParent line = Spawn("NarrowHoriz", -1f), block = Spawn("RectVert", 1.5f);
        Play("wait 0.02");
        float row = line.candies[0].transform.position.y;
        // Two turns bring the straight shape back to horizontal, with every candy still on its
        // starting row.
        for (int i = 0; i < 2; i++) line.gameObject.SendMessage("Rotate");
        Assert.All(line.candies, c => Assert.Equal(row, c.transform.position.y, 3));

        Vector3[] start = Cells(block);
        // Four turns return the block to the same cells, and one MoveRight shifts each cell by
        // 0.5.
        for (int i = 0; i < 4; i++) block.gameObject.SendMessage("Rotate");
        Assert.Equal(start, Cells(block));
        block.gameObject.SendMessage("MoveRight");
        Assert.Equal(start.Select(p => p + new Vector3(0.5f, 0, 0)), Cells(block));
    }

    static void AssertSnapped(GameObject candy)
    {
        CandiesScript c = candy.GetComponent<CandiesScript>();
        // The row is index / 10 and the column index % 10: index 63 must sit at RowY[6] and x =
        // −2.25 + 0.5 × 3 = −0.75.
        Assert.Same(candy, Controller.gridPos[c.myGridPos]);
        Assert.Equal(RowY[c.myGridPos / 10], candy.transform.position.y, 3);
        Assert.Equal(-2.25f + 0.5f * (c.myGridPos % 10), candy.transform.position.x, 2);
    }

    [Fact]
    public void LandedCandiesSnapIntoTheGridAndFallIntoGaps()
    {
        OpenLevel(2);
        // Nine seconds of play land six candies from spawned shapes, each now kinematic and
        // snapped.
        Play("wait 9");
        GameObject[] landed = EngineHost.Objects.Where(go => go.GetComponent<CandiesScript>() != null && go.GetComponent<Rigidbody>().isKinematic).ToArray();
        Assert.Equal(6, landed.Length);
        foreach (GameObject candy in landed) AssertSnapped(candy);

        Drop("Orange", 0, 0);
        Drop("Orange", 1, 0);
        Drop("Orange", 2, 0);
        GameObject pink = Drop("Pink", 1, 1);
        Play("wait 1");
        // The pink rests on the orange at (1,0) in index 11; clearing the oranges empties 11, and
        // the pink falls to index 1.
        Assert.Same(pink, Controller.gridPos[11]);
        Play("tap " + Cell(1, 0) + ";wait 1");
        Assert.Null(Controller.gridPos[11]);
        AssertSnapped(pink);
        Assert.Equal(1, pink.GetComponent<CandiesScript>().myGridPos);
    }

    [Fact]
    public void TappingThreeOrMoreOfAColourClearsAndScoresFewerDoNothing()
    {
        OpenLevel(2);
        GameObject first = Drop("Pink", 0, 0);
        Drop("Pink", 1, 0);
        Play("wait 1");
        printed.Clear();
        // Two pinks are too few, so the tap clears nothing; with a third, the chain clears,
        // leaving three pop effects and 15 × (3 − 2) = 15 points.
        Play("tap " + Cell(0, 0));
        Assert.True(first);
        Assert.DoesNotContain("sound: CandyCrushed", printed);
        Drop("Pink", 2, 0);
        Play("wait 1;tap " + Cell(0, 0));
        Assert.False(first);
        Assert.Contains("sound: CandyCrushed", printed);
        string look = Look();
        Assert.Equal(3, look.Split("PinkPop(Clone)").Length - 1);
        Assert.Contains("\"15 of 250\"", look);

        for (int column = 3; column < 9; column++) Drop("Orange", column, 0);
        // Six oranges score 15 × 4 = 60 plus a 10 bonus, so 15 + 70 = 85.
        Play("wait 1;tap " + Cell(3, 0));
        Assert.Contains("sound: BonusPoints", printed);
        Assert.Contains("\"85 of 250\"", Look());
        Assert.Contains("Chained Blocks: 6\\nBonus points: 10!!", Look());
    }

    [Fact]
    public void RunningOutOfTimeOrPilingAboveTheTopEndsTheGame()
    {
        OpenLevel(1);
        // Level 1 gives 50 seconds; playing down to 1 left is not yet game over, but 1.5 s more
        // is.
        Play("tap 250 585");
        Assert.Contains("Box 350,10,90,60 \"50\"", Look());
        PlayUntil(1);
        Assert.False(Controller.gameOver);
        Play("wait 1.5");
        Assert.Contains("G A M E  O V E R !", Look());
        // 240,415 on the game-over screen returns to the Map.
        Play("tap 240 415;wait 0.1");
        Assert.Equal("Map", EngineHost.SceneName);

        OpenLevel(3);
        // A full column 4 leaves no room, so new shapes pile above the top and end the game.
        for (int row = 0; row < 17; row++) Drop("Orange", 4, row);
        Play("wait 8");
        Assert.True(Controller.gameOver);
        Assert.Contains("G A M E  O V E R !", Look());
    }

    [Fact]
    public void ReachingTheTargetCompletesTheLevelWithGoldFundsAndTheNextLevel()
    {
        OpenLevel(2);
        printed.Clear();
        // With most of the target scored, the chain's own points cross it and its bonus follows.
        Score.GainPoints(200);
        ClearFourteen();
        Assert.Equal(1, printed.Count(line => line == "sound: LevelComplete"));
        string look = Look();
        Assert.Contains("\"Level Complete!\"", look);
        Assert.Contains("\"Funds + 100!\"", look);
        // The win saves gold "g" for level 2 and 100 funds, and advances the saved level to 3
        // without marking its star.
        Assert.Equal("g", PlayerPrefs.GetString("LevelStar2"));
        Assert.Equal(100, PlayerPrefs.GetInt("funds"));
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal("", PlayerPrefs.GetString("LevelStar3"));
        // 235,515 leads to the Map, with the character at level 3's positioner.
        Play("tap 235 515;wait 0.1");
        Assert.Equal("Map", EngineHost.SceneName);
        Assert.Equal(Position("LevelPositioner3"), Position("Character"));
    }


    [Fact]
    public void SilverBelowThirtySecondsKeepsGoldAndOnlyLevelTwentyEndsTheGame()
    {
        // Level 1 won with under 30 seconds left saves silver "s"; a level already at gold keeps
        // "g" when won the same way.
        OpenLevel(1);
        Play("tap 250 585");
        PlayUntil(29);
        Score.GainPoints(100);
        Assert.Equal("s", PlayerPrefs.GetString("LevelStar1"));
        PlayerPrefs.SetString("LevelStar1", "g");
        OpenLevel(1);
        Play("tap 250 585");
        PlayUntil(29);
        Score.GainPoints(100);
        Assert.Equal("g", PlayerPrefs.GetString("LevelStar1"));

        OpenLevel(19);
        // 4750 is level 19's target (1500 + 13 × 250), but its locked candies hold back the win
        // until they are destroyed and zero points re-run the check.
        Score.GainPoints(4750);
        Assert.False(Controller.levelComplete);
        foreach (GameObject locked in Score.requiredCandiesForWin) Object.Destroy(locked);
        Play("wait 0.1");
        Score.GainPoints(0);
        Play("wait 0.1");
        Assert.Contains("\"Level Complete!\"", Look());

        OpenLevel(20);
        // Reaching 5000 on level 20 shows the all-levels message, and its button leads to Start
        // rather than the Map.
        Score.GainPoints(5000);
        Play("wait 0.1");
        Assert.Contains("\"All Levels Completed!\"", Look());
        Play("tap 235 515;wait 0.5");
        Assert.Equal("Start", EngineHost.SceneName);
    }
}
