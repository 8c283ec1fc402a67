/*
 * Tests the level map: where the character and camera stand, the stars' medals, the stage arrows,
 * the tips, star taps, the funds and log-in display, and music looping. Each test enters the map
 * through OpenMap with a saved and a highest level. It then checks object positions, drawn GUI,
 * and printed sound and scene lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{

    [Fact]
    public void CharacterStandsAtTheSavedLevelAndStarsShowTheirMedals()
    {
        PlayerPrefs.SetString("LevelStar1", "g");
        PlayerPrefs.SetString("LevelStar2", "s");
        // Saved level 6 puts the camera on the second stage at y −11; the values here fit −11 ×
        // ((level − 1) / 4), which gives 0 for level 3 and −44 for level 20.
        OpenMap(6, 3);
        Assert.Equal(Position("LevelPositioner6"), Position("Character"));
        Assert.Equal(-11f, Camera.main.transform.position.y);
        Assert.True(Shown("Two"));
        Assert.False(Shown("One"));
        Assert.True(GameObject.Find("Star1").transform.Find("goldBar").gameObject.activeSelf);
        string look = Look();
        Assert.Contains("Star5/silverBar", look);
        Assert.Contains("Star6/incomplete", look);
        Assert.DoesNotContain("Star6/complete", look);
        Assert.True(GameObject.Find("Star2").transform.Find("silverBar").gameObject.activeSelf);
    }

    [Fact]
    public void ArrowsSlideTheCameraBetweenStagesButNotPastTheEnds()
    {
        OpenMap(3, 3);
        Assert.DoesNotContain("Button 42,15,60,140", Look());
        // 70,720 slides down one stage and 70,80 slides back up; twelve seconds lets the slide
        // finish. The first stage draws no up button and the last draws no down button.
        Play("tap 70 720;wait 12");
        Assert.Equal(-11f, Camera.main.transform.position.y);
        Assert.True(Shown("Two") && Shown("ArrowUp"));
        Play("tap 70 80;wait 12");
        Assert.Equal(0f, Camera.main.transform.position.y);

        OpenMap(20, 20);
        Assert.Equal(-44f, Camera.main.transform.position.y);
        Assert.True(Shown("Five"));
        Assert.False(Shown("ArrowDown"));
        Assert.DoesNotContain("Button 42,650,60,140", Look());
        Assert.Contains("Button 42,15,60,140", Look());
    }

    [Fact]
    public void TipsOpenOnArrivalAndFromHelpAndBlockStarTaps()
    {
        OpenMap(2, 2);
        Assert.Contains("GOLD bars", Look());
        // Level 2's tip is up on arrival, so a star tap does not start the level; 225,590 closes
        // the tip and 450,765 reopens it.
        Play("tap 380 460;wait 0.5");
        Assert.Equal("Map", EngineHost.SceneName);
        Play("tap 225 590");
        Assert.DoesNotContain("Box 30,250", Look());
        Assert.False(Shown("blackOut"));
        Play("tap 450 765");
        Assert.Contains("Box 30,250,420,220", Look());

        OpenMap(3, 3);
        Assert.DoesNotContain("Box 30,250", Look());
    }

    [Fact]
    public void TappingAnUnlockedStarStartsItsLevelAndALockedOneDoesNothing()
    {
        OpenMap(3, 3);
        // 380,260 is level 4's star, locked above highest level 3; 380,460 is level 2's, which
        // plays the menu sound, loads MainGame, stops the music, and saves level 2 while highest
        // stays 3.
        Play("tap 380 260;wait 0.5");
        Assert.Equal("Map", EngineHost.SceneName);
        printed.Clear();
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        Play("tap 380 460");
        Assert.Equal(new[] { "sound: MenuButton", "scene: MainGame" }, printed.Take(2));
        Assert.False(music.isPlaying);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(3, PlayerPrefs.GetInt("highestLevel"));
    }

    [Fact]
    public void FundsAndTheLogInButtonAreShown()
    {
        PlayerPrefs.SetInt("funds", 250);
        OpenMap(3, 3);
        string look = Look();
        Assert.Contains("Box 205,112,100,60 \"Funds:\\n250\"", look);
        Assert.Contains("Button 290,745,120,40 \"Log In\"", look);
    }

    [Fact]
    public void MusicRestartsThreeSecondsAfterEachEndAndThePointerFollows()
    {
        OpenMap(3, 3);
        printed.Clear();
        // The music is not replayed within 32.5 s; by 66 s in all it has played twice, and the
        // pointer effect stands on the character.
        Play("wait 32.5");
        Assert.DoesNotContain("sound: Main Camera", printed);
        Play("wait 0.5;wait 33");
        Assert.Equal(2, printed.Count(line => line == "sound: Main Camera"));
        Assert.Equal(Position("Character"), Position("PointerEffect"));
    }
}
