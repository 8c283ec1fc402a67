/*
 * Tests for the three charged abilities, locked candies, cookies, pause, shop, tutorial slides and
 * mute, all driven through GameTest. Charges are seeded in PlayerPrefs before the level opens,
 * candies are placed with Drop, and scripted taps and waits run the game. Results are read back
 * from GUI text found by its pixel position, from printed sound and scene lines, and from
 * Controller's static flags. The ability buttons sit at x 220, 310 and 420 on row 750, and their
 * charge counts are drawn at x 180, 280 and 380 on row 710. The score reads "points of target" at
 * 20,670.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests : GameTest
{
    /// <summary>
    /// Returns the text of the first drawn GUI element whose rect starts exactly at (x, y); First
    /// throws if nothing was drawn there, which fails the test.
    /// </summary>
    static string Text(float x, float y) { return GUI.Drawn.First(g => g.rect.x == x && g.rect.y == y).text; }

    /// <summary>
    /// Seeds the three charge counts in PlayerPrefs and only then opens the level, so the level
    /// starts with those counts.
    /// </summary>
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
        // Level 2 with one charge of each ability; its target is 250, and each candy an ability
        // removes scores 20.
        OpenLevelWithCharges(2, 1, 1, 1);
        GameObject[] bombed = { Drop("Orange", 0, 0), Drop("Orange", 1, 0), Drop("Pink", 0, 1), Drop("Pink", 1, 1) };
        Drop("Orange", 2, 0);
        Drop("Pink", 3, 0);
        Drop("Yellow", 2, 1);
        // The wait lets the dropped candies land and snap; printed is then cleared so only sounds
        // from here on are checked.
        Play("wait 1");
        printed.Clear();
        // Arming the bomb spends its charge at once: the counter goes from 1 to 0 and the button
        // is highlighted before any candy is tapped.
        Play("tap 420 750");
        Assert.Equal("0", Text(380, 710));
        Assert.Contains("Texture 370,700,100,100 \"\" [abilityHighlight]", Look());
        // The bomb on cell (0,0) removes it and its neighbours, the 2×2 block in columns 0–1, rows
        // 0–1, shakes the camera and scores 4 × 20 = 80; the candies at (2,0), (3,0) and (2,1)
        // survive.
        Play("tap " + Cell(0, 0));
        Assert.Contains("sound: Explode", printed);
        Assert.NotEqual(Quaternion.identity, Camera.main.transform.rotation);
        Assert.All(bombed, c => Assert.False(c));
        Assert.Equal("80 of 250", Text(20, 670));
        // The shake is over within 0.6 s, when the camera rotation is back to identity.
        Play("wait 0.6");
        Assert.Equal(Quaternion.identity, Camera.main.transform.rotation);

        // The line bomb on (2,0) clears row 0 and column 2: the orange at (2,0), the pink at (3,0)
        // and the yellow at (2,1), so 3 × 20 = 60 more, 140 in all.
        Play("tap 310 750;tap " + Cell(2, 0));
        Assert.Contains("sound: Laser", printed);
        Assert.Equal("140 of 250", Text(20, 670));

        // Three yellows spaced along row 0 form no chain, so only all-for-one on (5,0) can clear
        // them together.
        GameObject[] yellows = { Drop("Yellow", 0, 0), Drop("Yellow", 5, 0), Drop("Yellow", 9, 0) };
        Play("wait 1");
        printed.Clear();
        Play("tap 220 750;tap " + Cell(5, 0) + ";wait 0.5");
        Assert.All(yellows, c => Assert.False(c));
        // Six crush sounds are counted for these three candies, and the score rises by 3 × 20 = 60
        // to 200.
        Assert.Equal(6, printed.Count(line => line == "sound: CandyCrushed"));
        Assert.Equal("200 of 250", Text(20, 670));
    }

    [Fact]
    public void ALevelWonByAnAbilityIsNotBeatenWithoutAbilitiesButTheNextLevelIs()
    {
        // A single all-for-one charge; 200 granted points plus three oranges at 20 each make 260,
        // past the target of 250.
        OpenLevelWithCharges(2, 1, 0, 0);
        Score.GainPoints(200);
        for (int column = 0; column < 3; column++) Drop("Orange", column, 0);
        Play("wait 1;tap 220 750;tap " + Cell(0, 0));
        Assert.True(Controller.levelComplete);
        // Because the win used an ability, the "-13-" marker is not added to the unreported
        // achievements.
        Assert.DoesNotContain("-13-", PlayerPrefs.GetString("unreportedAchievements"));

        // On level 3, reaching the score with no ability used does record the marker, so the
        // earlier ability win does not carry over.
        OpenLevel(3);
        Score.GainPoints(10000);
        Assert.Contains("-13-", PlayerPrefs.GetString("unreportedAchievements"));
    }

    [Fact]
    public void TurningAnAbilityOffRefundsItAndOnlyOneIsOnAtATime()
    {
        // Level 3 with two all-for-one charges, one line charge and no bombs.
        OpenLevelWithCharges(3, 2, 1, 0);
        // Turning an ability on takes a charge (2 to 1), and turning it off gives the charge back.
        Play("tap 220 750");
        Assert.True(Controller.allForOneActive);
        Assert.Equal("1", Text(180, 710));
        Play("tap 220 750");
        Assert.False(Controller.allForOneActive);
        Assert.Equal("2", Text(180, 710));

        // Arming the line while all-for-one is armed switches all-for-one off and refunds it, so
        // only one is active: all-for-one shows 2 again and the line shows 0.
        Play("tap 220 750;tap 310 750");
        Assert.True(Controller.plusClearActive && !Controller.allForOneActive);
        Assert.Equal("2", Text(180, 710));
        Assert.Equal("0", Text(280, 710));
        Play("tap 310 750");
        Assert.False(Controller.plusClearActive);
        Assert.Equal("1", Text(280, 710));
        // With no bomb charges, the bomb button does not arm and its count stays at 0.
        Play("tap 420 750");
        Assert.False(Controller.bombClearActive);
        Assert.Equal("0", Text(380, 710));
    }

    [Fact]
    public void ClusterBombsDoNotWrapAroundTheGridEdges()
    {
        // Two bombs on level 3 (target 500). The grid index is column + 10 × row, so cell (9,1) is
        // index 19, and index 20 is cell (0,2) on the opposite edge.
        OpenLevelWithCharges(3, 0, 0, 2);
        GameObject[] left = Enumerable.Range(0, 4).Select(row => Drop("Orange", 0, row)).ToArray();
        GameObject[] right = Enumerable.Range(0, 3).Select(row => Drop("Pink", 9, row)).ToArray();
        // A blast on (9,1) must take only the pinks in column 9, scoring 3 × 20 = 60, with no
        // candy in column 0 lost through index 19 + 1 = 20.
        Play("wait 1;tap 420 750;tap " + Cell(9, 1));
        Assert.All(right, c => Assert.False(c));
        Assert.All(left, c => Assert.True(c));
        Assert.Equal("60 of 500", Text(20, 670));

        right = Enumerable.Range(0, 3).Select(row => Drop("Pink", 9, row)).ToArray();
        // The mirror case: a blast on (0,1) clears rows 0–2 of column 0 but not row 3, and nothing
        // in column 9, even though (9,0) is index 10 − 1 = 9.
        Play("wait 1;tap 420 750;tap " + Cell(0, 1));
        Assert.False(left[0] || left[1] || left[2]);
        Assert.True(left[3]);
        Assert.All(right, c => Assert.True(c));
    }

    [Fact]
    public void LineClearsTheRowAndColumnAndAllForOneEveryCandyOfTheColour()
    {
        // Level 3 with one all-for-one and one line charge; row 0 holds five mixed colours, column
        // 2 holds two more, and an orange sits apart at (6,0).
        OpenLevelWithCharges(3, 1, 1, 0);
        string[] row = { "Orange", "Pink", "Yellow", "Orange", "Pink" };
        GameObject[] lined = row.Select((color, column) => Drop(color, column, 0))
            .Concat(new[] { Drop("Orange", 2, 1), Drop("Yellow", 2, 2), Drop("Orange", 6, 0) }).ToArray();
        // The pink at (3,1) is in neither row 0 nor column 2, so it survives and falls into index
        // 3 once row 0 is gone.
        GameObject spared = Drop("Pink", 3, 1);
        Play("wait 1;tap 310 750;tap " + Cell(2, 0) + ";wait 1");
        Assert.All(lined, c => Assert.False(c));
        Assert.Same(spared, Controller.gridPos[3]);
        Assert.Equal("190 of 500", Text(20, 670));

        // Oranges spread along row 0 with a pink among them; all-for-one on (5,0) removes every
        // orange but no pink, adding 3 × 20 = 60 for 250.
        GameObject[] oranges = { Drop("Orange", 0, 0), Drop("Orange", 5, 0), Drop("Orange", 9, 0) };
        GameObject pink = Drop("Pink", 1, 0);
        Play("wait 1;tap 220 750;tap " + Cell(5, 0));
        Assert.All(oranges, c => Assert.False(c));
        Assert.True(pink);
        Assert.Equal("250 of 500", Text(20, 670));
    }

    [Fact]
    public void LockedCandiesFireARandomPowerWhenTheirChainClearsAndHoldBackCompletion()
    {
        // Level 6 has one locked candy required for the win; the tap closes the level's tutorial
        // so play starts.
        OpenLevel(6);
        Play("tap 250 585");
        GameObject locked = Score.requiredCandiesForWin[0];
        string color = locked.name.Replace("(Clone)", "");
        // The locked candy sits at column 0, row 7, so seven of its colour in rows 0–6 below it
        // join it into one chain.
        for (int row = 0; row < 7; row++) Drop(color, 0, row);
        Play("wait 1.5");
        // 1500 points reach level 6's target, yet the level stays incomplete while the locked
        // candy remains.
        Score.GainPoints(1500);
        Assert.False(Controller.levelComplete);
        printed.Clear();
        Play("tap " + Cell(0, 0));
        Assert.False(locked);
        Assert.False(Controller.destroyingLocked || Controller.deleting);
        Assert.Equal(2, printed.Count(line => line == "sound: CandyCrushed"));
        // The random power adds a varying number of points, so only a lower bound on the score is
        // checked.
        Assert.True(int.Parse(Text(20, 670).Split(' ')[0]) >= 1500 + 300 + 340);
        // Gaining zero points re-runs the completion check now that the locked candy is gone.
        Score.GainPoints(0);
        Assert.True(Controller.levelComplete);
    }

    [Fact]
    public void CookiesCrackOnTheFirstClearBesideThemAndBreakOnTheNextForABonus()
    {
        // Level 16; the cookie at (−1.75, −2.84) is column 1, row 0, directly beside the pinks in
        // columns 2–4.
        OpenLevel(16);
        GameObject cookie = EngineHost.Objects.First(go => go.name == "Cookie(Clone)" && go.transform.position.x == -1.75f && go.transform.position.y == -2.84f);
        for (int column = 2; column < 5; column++) Drop("Pink", column, 0);
        printed.Clear();
        // The first chain beside the cookie only cracks it: its material becomes brokenCookie and
        // the break sound plays, but the object remains.
        Play("wait 1;tap " + Cell(2, 0));
        Assert.Equal("brokenCookie", cookie.GetComponent<Renderer>().material.name);
        Assert.Contains("sound: CookieBreak", printed);
        Assert.True(cookie);

        for (int column = 2; column < 5; column++) Drop("Pink", column, 0);
        Play("wait 1;tap " + Cell(2, 0));
        Assert.False(cookie);
        // Two 3-candy chains score 15 each, plus the 200 cookie bonus: 15 + 15 + 200 = 230.
        Assert.Equal("230 of 4000", Text(20, 670));
        Assert.Contains("Bonus points: 200!!", Look());

        // The cookie above is cracked from its top, then one chain clears its right and top
        // neighbours together: it breaks once, for one bonus.
        cookie = EngineHost.Objects.First(go => go.name == "Cookie(Clone)" && go.transform.position.x == -1.75f);
        // The oranges in column 1, rows 2–4 are a 15-point chain that cracks this cookie; the
        // pinks at (2,1), (2,2) and (1,2) then make the second chain, with a yellow beneath them.
        for (int row = 2; row < 5; row++) Drop("Orange", 1, row);
        Play("wait 1;tap " + Cell(1, 3));
        Assert.Equal("brokenCookie", cookie.GetComponent<Renderer>().material.name);
        Drop("Yellow", 2, 0);
        Drop("Pink", 2, 1);
        Drop("Pink", 2, 2);
        Drop("Pink", 1, 2);
        Play("wait 1");
        printed.Clear();
        Play("tap " + Cell(2, 1));
        Assert.False(cookie);
        Assert.Equal(1, printed.Count(line => line == "sound: CookieBreak"));
        // 230 + 15 + 15 + 200 = 460: a single bonus and a single break sound, although two of the
        // cookie's neighbours cleared in the same chain.
        Assert.Equal("460 of 4000", Text(20, 670));
    }

    [Fact]
    public void CandiesSettleOnCookies()
    {
        OpenLevel(20);
        GameObject candy = Drop("Orange", 3, 6);
        Play("wait 1");
        // For 25 frames of 0.02 s, the candy dropped at column 3, row 6 must stay kinematic and at
        // index 63 = 3 + 10 × 6, resting on the level's cookies.
        for (int frame = 0; frame < 25; frame++)
        {
            Play("wait 0.02");
            Assert.True(candy.GetComponent<Rigidbody>().isKinematic);
            Assert.Same(candy, Controller.gridPos[63]);
        }
    }

    [Fact]
    public void PauseFreezesTheGameAndItsMenuResumesResetsQuits()
    {
        OpenLevel(2);
        // The button at 130,767 toggles pause: time slows, the blackOut and title objects show,
        // and a menu with a Tutorial entry is drawn.
        Play("tap 130 767");
        Assert.True(Time.timeScale < 1f && Shown("blackOut") && Shown("title") && Controller.paused);
        Assert.Contains("\"Tutorial\"", Look());
        Play("tap 130 767");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("blackOut") || Controller.paused);
        // From the pause menu, 240,280 resumes, 240,380 reloads MainGame, and 240,480 returns to
        // the Start scene.
        Play("tap 130 767;tap 240 280");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("title"));
        printed.Clear();
        Play("tap 130 767;tap 240 380");
        Assert.Contains("scene: MainGame", printed);
        Play("tap 130 767;tap 240 480");
        Assert.Equal("Start", EngineHost.SceneName);
    }

    [Fact]
    public void ShopSellsAbilitiesThatTheCompletedLevelKeeps()
    {
        PlayerPrefs.SetInt("funds", 500);
        OpenLevel(2);
        // 420,670 opens the shop, which slows time; the prices read 200, 150 and 100, and the
        // funds are drawn at 120,75.
        Play("tap 420 670");
        Assert.True(Time.timeScale < 1f);
        Assert.True(Shown("shopHighlight1") && Shown("shopHighlight2"));
        Assert.Equal("Funds: 500", Text(120, 75));
        Assert.Equal(new[] { "200", "150", "100" }, new[] { Text(130, 340), Text(240, 340), Text(350, 340) });
        // Selecting the first item shows All For One; buying it at 130,610 takes 200 of the 500
        // funds and adds one charge to the counter at 180,710.
        Play("tap 130 270");
        Assert.StartsWith("All For One:", Text(20, 480));
        Play("tap 130 610");
        Assert.Equal("Purchase complete", Text(20, 480));
        Assert.Equal("Funds: 300", Text(120, 75));
        Assert.Equal("1", Text(180, 710));
        // 115,605 closes the message box.
        Play("tap 115 605");
        Assert.DoesNotContain("Box 20,480", Look());
        Play("tap 240 270");
        Assert.StartsWith("Line Bomb:", Text(20, 480));
        // With Line Bomb selected, 350,610 dismisses its box; 400,45 then leaves the shop and
        // restores full time.
        Play("tap 350 610");
        Assert.DoesNotContain("Box 20,480", Look());
        Play("tap 400 45");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("shopHighlight1"));

        // The bought charge was not used, so after level 2 is won the saved all-for-one count is
        // still 1.
        ClearFourteen();
        Assert.True(Controller.levelComplete);
        Assert.Equal(1, PlayerPrefs.GetInt("numAllForOnes"));
    }

    [Fact]
    public void PurchasesNeedEnoughFunds()
    {
        PlayerPrefs.SetInt("funds", 120);
        OpenLevel(2);
        // 120 funds cannot pay 200 for All For One, so nothing is spent or added; the third item
        // at 100 is affordable and leaves 20, adding one bomb.
        Play("tap 420 670;tap 130 270;tap 130 610;wait 0.1");
        Assert.Equal("You don't have enough funds for that", Text(20, 480));
        Assert.Equal("Funds: 120", Text(120, 75));
        Assert.Equal("0", Text(180, 710));
        Play("tap 115 605;tap 350 270;tap 130 610");
        Assert.Equal("Purchase complete", Text(20, 480));
        Assert.Equal("Funds: 20", Text(120, 75));
        Assert.Equal("1", Text(380, 710));
    }

    /// <summary>
    /// Joins the names of whichever of Tut_1 to Tut_8 are in the scene; an empty string means no
    /// slide is shown.
    /// </summary>
    static string Slide()
    {
        return string.Join(",", Enumerable.Range(1, 8).Where(i => Shown("Tut_" + i)).Select(i => "Tut_" + i));
    }

    [Fact]
    public void TutorialSlidesWalkWithNextBackAndDone()
    {
        OpenLevel(1);
        Assert.Equal("Tut_1", Slide());
        // Level 1 opens at Tut_1; four taps on Next at 410,585 reach Tut_5, which offers Done, and
        // 140,585 steps back to Tut_4.
        Play("tap 410 585;tap 410 585;tap 410 585;tap 410 585");
        Assert.Equal("Tut_5", Slide());
        Assert.Contains("\"Done\"", Look());
        Play("tap 140 585");
        Assert.Equal("Tut_4", Slide());
        // Done at 350,585 closes the slides and restores full time.
        Play("tap 90 585;tap 410 585;tap 410 585;tap 350 585");
        Assert.Equal("", Slide());
        Assert.Equal(1f, Time.timeScale);

        // Level 6 opens at Tut_6 and closes after one Next and Done; level 15 opens at Tut_8 and
        // closes with Done alone.
        OpenLevel(6);
        Assert.Equal("Tut_6", Slide());
        Play("tap 410 585;tap 350 585");
        Assert.Equal("", Slide());

        OpenLevel(15);
        Assert.Equal("Tut_8", Slide());
        Play("tap 350 585");
        Assert.Equal("", Slide());

        // The pause menu's 240,580 replays the whole set from Tut_1, which passes Tut_5 with no
        // Done and ends at Tut_8.
        Play("tap 130 767;tap 240 580");
        Assert.Equal("Tut_1", Slide());
        for (int i = 0; i < 4; i++) Play("tap 410 585");
        Assert.DoesNotContain("\"Done\"", Look());
        Play("tap 410 585;tap 410 585;tap 410 585");
        Assert.Equal("Tut_8", Slide());
        Play("tap 350 585");
        Assert.Equal("", Slide());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MuteInTheGameSilencesMusicAndSounds()
    {
        OpenLevel(2);
        // 50,767 toggles sound: the camera's music source mutes, the listener volume goes to 0,
        // the icon at 20,737 becomes soundOff, and a chain cleared meanwhile prints no sound line.
        Play("tap 50 767");
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("soundOff", GUI.Drawn.First(g => g.rect.x == 20 && g.rect.y == 737).image);
        for (int column = 0; column < 3; column++) Drop("Pink", column, 0);
        printed.Clear();
        Play("wait 1;tap " + Cell(0, 0));
        Assert.DoesNotContain(printed, line => line.StartsWith("sound:"));
        Play("tap 50 767");
        Assert.False(Camera.main.GetComponent<AudioSource>().mute);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("soundOn", GUI.Drawn.First(g => g.rect.x == 20 && g.rect.y == 737).image);
    }
}
