/*
 * Checks numeric rules of play: row snapping, chain scoring, falling drag and level targets. Each
 * test drives Controller, LevelDesigns or placed candies directly and compares the results against
 * tabulated values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRulesTests : GameTest
{
    [Fact]
    public void EachOfTheSeventeenRowBandsSnapsToItsRow()
    {
        OpenLevel(3);
        GameObject[] column = Enumerable.Range(0, 17).Select(row => Drop("Pink", 9, row)).ToArray();
        Play("wait 2");
        for (int row = 0; row < 17; row++)
        {
            // The index is column + 10 × row, so column 9 fills indexes 9, 19, … 169, and each y
            // must match RowY to three decimals.
            Assert.Same(column[row], Controller.gridPos[9 + 10 * row]);
            Assert.Equal(RowY[row], column[row].transform.position.y, 3);
        }
    }

    [Fact]
    public void ChainsScoreFifteenPerCandyPastTwoPlusBonusTiers()
    {
        OpenLevel(20);
        int before = 0;
        int[] sizes = { 3, 6, 11, 16, 26, 51 };
        // Each gain is 15 × (size − 2) plus a bonus tier; for 11 candies that is 15 × 9 = 135 plus
        // 90.
        int[] gains = { 15, 60 + 10, 135 + 90, 210 + 220, 360 + 630, 735 + 1840 };
        GameObject prefab = Candies.availableCandies[0];
        for (int i = 0; i < sizes.Length; i++)
        {
            for (int n = 0; n < sizes[i]; n++)
            {
                // Candies are made off screen at y −20 and frozen, then put straight into gridPos
                // and destroyList, so ClearList scores exactly this many.
                GameObject candy = Object.Instantiate(prefab, new Vector3(0, -20, 0), Quaternion.identity);
                candy.GetComponent<Rigidbody>().isKinematic = true;
                Controller.gridPos[n] = candy;
                Controller.destroyList.Add(candy);
            }
            Controller.ClearList();
            Play("wait 0.1");
            int score = int.Parse(GUI.Drawn.First(g => g.rect.y == 670).text.Split(' ')[0]);
            Assert.Equal(gains[i], score - before);
            before = score;
        }
    }

    [Fact]
    public void DragFallsATenthALevelDownToFourAndAHalf()
    {
        // The pairs fit 6.5 − 0.1 × level, held at 4.5 from level 20 on (level 5 gives 6.0);
        // SetDrag both returns the value and stores it in Controller.drag.
        foreach ((int level, float drag) in new[] { (0, 6.5f), (5, 6f), (20, 4.5f), (30, 4.5f) })
        {
            PlayerPrefs.SetInt("level", level);
            Assert.Equal(drag, Controller.SetDrag(), 3);
            Assert.Equal(drag, Controller.drag, 3);
        }
    }

    [Fact]
    public void TargetsAreQuadraticUpToFiveThenRiseBy250FromLevelSix()
    {
        OpenLevel(3);
        LevelDesigns designs = Score.GetComponent<LevelDesigns>();
        // The values fit 50 × level² + 50 for levels 1–5 and 21 (level 4: 800 + 50 = 850); levels
        // 6–20 use 1500 + 250 per level past six (level 13: 1500 + 7 × 250 = 3250).
        foreach ((int level, int target) in new[] { (1, 100), (4, 850), (5, 1300), (6, 1500), (13, 3250), (20, 5000), (21, 22100) })
            Assert.Equal(target, designs.CheckLevelDesign(level));
    }
}
