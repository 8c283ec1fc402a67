/*
 * Drives the start scene with scripted taps and waits. It checks that the menu appears only after
 * the symbol's three seconds and that Continue needs the canContinue flag. It also checks that New
 * Game warns before erasing a save but keeps queued achievements, and that Continue, mute and quit
 * behave as expected.
 */
using UnityEngine;
using Xunit;

public class StartMenuTests : GameTest
{
    [Fact]
    public void MenuShowsAfterTheSymbolAndContinueOnlyWithASave()
    {
        player.Start();
        // At 2.9 seconds the symbol is still up and no button is listed. The next 0.1 seconds
        // brings in the menu.
        Play("wait 2.9");
        Assert.True(Shown("Symbol"));
        Assert.DoesNotContain("  Button", Look());
        Play("wait 0.1");
        Assert.False(Shown("Symbol"));
        Assert.Contains("Button 40,420,250,40", Look());
        Assert.False(Shown("continueBlue"));

        PlayerPrefs.SetString("canContinue", "true");
        // Reloading the scene makes the start code read the newly set canContinue flag.
        EngineHost.LoadScene("Start");
        Play("wait 3");
        Assert.True(Shown("continueBlue"));
    }

    [Fact]
    public void NewGameWithASaveWarnsThenCancelOrAcceptErases()
    {
        PlayerPrefs.SetString("canContinue", "true");
        PlayerPrefs.SetInt("level", 7);
        StartGame();
        Play("tap 100 440");
        Assert.Contains("erases your saved progress", Look());
        // This tap cancels the warning, so the saved level 7 survives.
        Play("tap 150 450");
        Assert.DoesNotContain("erases", Look());
        Assert.Equal(7, PlayerPrefs.GetInt("level"));

        // Accepting erases the save. Level reads as 1 through its default and canContinue becomes
        // empty.
        Play("tap 100 440;tap 300 450;wait 0.5");
        Assert.Equal("Map", EngineHost.SceneName);
        Assert.Equal(1, PlayerPrefs.GetInt("level", 1));
        Assert.Equal("", PlayerPrefs.GetString("canContinue"));
    }

    [Fact]
    public void NewGameWithoutASaveKeepsQueuedAchievements()
    {
        PlayerPrefs.SetString("unreportedAchievements", "-1--17-");
        PlayerPrefs.SetInt("funds", 300);
        StartGame();
        // With no save the game goes straight to the map. Funds are reset, but the queue string is
        // left unchanged.
        Play("tap 100 440;wait 0.5");
        Assert.Equal("Map", EngineHost.SceneName);
        Assert.Equal("-1--17-", PlayerPrefs.GetString("unreportedAchievements"));
        Assert.Equal(0, PlayerPrefs.GetInt("funds"));
    }

    [Fact]
    public void ContinueOpensTheMap()
    {
        PlayerPrefs.SetString("canContinue", "true");
        PlayerPrefs.SetInt("level", 3);
        StartGame();
        Play("tap 100 490;wait 0.5");
        Assert.Equal("Map", EngineHost.SceneName);
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void MuteSilencesTheMusicAndSwapsTheIcon()
    {
        StartGame();
        Play("tap 200 650");
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
        // Mute also drops the global listener volume to 0, not only the camera's source.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("Button 180,630,60,60 \"\" [soundOff]", Look());
        Play("tap 200 650");
        Assert.False(Camera.main.GetComponent<AudioSource>().mute);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Contains("Button 180,630,60,60 \"\" [soundOn]", Look());
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        StartGame();
        // The trailing look checks that the last printed line is "quit" and not the scene dump.
        Play("tap 100 600;wait 1;look");
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("quit", printed[printed.Count - 1]);
    }
}
