using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests : GameTest
{
    static string Text(float x, float y) { return GUI.Drawn.First(g => g.rect.x == x && g.rect.y == y).text; }

    void OpenLevelWithCharges(int level, int allForOnes, int pluses, int bombs)
    {
        PlayerPrefs.SetInt("numAllForOnes", allForOnes);
        PlayerPrefs.SetInt("numPluses", pluses);
        PlayerPrefs.SetInt("numBombs", bombs);
        OpenLevel(level);
    }

    [Fact]
    public void AbilitiesFireOnTheNextTappedCandyForTwentyPointsEach()
    {
        OpenLevelWithCharges(2, 1, 1, 1);
        GameObject[] bombed = { Drop("Orange", 0, 0), Drop("Orange", 1, 0), Drop("Pink", 0, 1), Drop("Pink", 1, 1) };
        Drop("Orange", 2, 0);
        Drop("Pink", 3, 0);
        Drop("Yellow", 2, 1);
        Play("wait 1");
        printed.Clear();
        Play("tap 420 750");
        Assert.Equal("0", Text(380, 710));
        Assert.Contains("Texture 370,700,100,100 \"\" [abilityHighlight]", Look());
        Play("tap " + Cell(0, 0));
        Assert.Contains("sound: Explode", printed);
        Assert.NotEqual(Quaternion.identity, Camera.main.transform.rotation);
        Assert.All(bombed, c => Assert.False(c));
        Assert.Equal("80 of 250", Text(20, 670));
        Play("wait 0.6");
        Assert.Equal(Quaternion.identity, Camera.main.transform.rotation);

        Play("tap 310 750;tap " + Cell(2, 0));
        Assert.Contains("sound: Laser", printed);
        Assert.Equal("140 of 250", Text(20, 670));

        GameObject[] yellows = { Drop("Yellow", 0, 0), Drop("Yellow", 5, 0), Drop("Yellow", 9, 0) };
        Play("wait 1");
        printed.Clear();
        Play("tap 220 750;tap " + Cell(5, 0) + ";wait 0.5");
        Assert.All(yellows, c => Assert.False(c));
        Assert.Equal(6, printed.Count(line => line == "sound: CandyCrushed"));
        Assert.Equal("200 of 250", Text(20, 670));
    }

    [Fact]
    public void TurningAnAbilityOffRefundsItAndOnlyOneIsOnAtATime()
    {
        OpenLevelWithCharges(3, 2, 1, 0);
        Play("tap 220 750");
        Assert.True(Controller.allForOneActive);
        Assert.Equal("1", Text(180, 710));
        Play("tap 220 750");
        Assert.False(Controller.allForOneActive);
        Assert.Equal("2", Text(180, 710));

        Play("tap 220 750;tap 310 750");
        Assert.True(Controller.plusClearActive && !Controller.allForOneActive);
        Assert.Equal("2", Text(180, 710));
        Assert.Equal("0", Text(280, 710));
        Play("tap 310 750");
        Assert.False(Controller.plusClearActive);
        Assert.Equal("1", Text(280, 710));
        Play("tap 420 750");
        Assert.False(Controller.bombClearActive);
        Assert.Equal("0", Text(380, 710));
    }

    [Fact]
    public void ClusterBombsDoNotWrapAroundTheGridEdges()
    {
        OpenLevelWithCharges(3, 0, 0, 2);
        GameObject[] left = Enumerable.Range(0, 4).Select(row => Drop("Orange", 0, row)).ToArray();
        GameObject[] right = Enumerable.Range(0, 3).Select(row => Drop("Pink", 9, row)).ToArray();
        Play("wait 1;tap 420 750;tap " + Cell(9, 1));
        Assert.All(right, c => Assert.False(c));
        Assert.All(left, c => Assert.True(c));
        Assert.Equal("60 of 500", Text(20, 670));

        right = Enumerable.Range(0, 3).Select(row => Drop("Pink", 9, row)).ToArray();
        Play("wait 1;tap 420 750;tap " + Cell(0, 1));
        Assert.False(left[0] || left[1] || left[2]);
        Assert.True(left[3]);
        Assert.All(right, c => Assert.True(c));
    }

    [Fact]
    public void LineClearsTheRowAndColumnAndAllForOneEveryCandyOfTheColour()
    {
        OpenLevelWithCharges(3, 1, 1, 0);
        string[] row = { "Orange", "Pink", "Yellow", "Orange", "Pink" };
        GameObject[] lined = row.Select((color, column) => Drop(color, column, 0))
            .Concat(new[] { Drop("Orange", 2, 1), Drop("Yellow", 2, 2), Drop("Orange", 6, 0) }).ToArray();
        GameObject spared = Drop("Pink", 3, 1);
        Play("wait 1;tap 310 750;tap " + Cell(2, 0) + ";wait 1");
        Assert.All(lined, c => Assert.False(c));
        Assert.Same(spared, Controller.gridPos[3]);
        Assert.Equal("190 of 500", Text(20, 670));

        GameObject[] oranges = { Drop("Orange", 0, 0), Drop("Orange", 5, 0), Drop("Orange", 9, 0) };
        GameObject pink = Drop("Pink", 1, 0);
        Play("wait 1;tap 220 750;tap " + Cell(5, 0));
        Assert.All(oranges, c => Assert.False(c));
        Assert.True(pink);
        Assert.Equal("250 of 500", Text(20, 670));
    }
}
