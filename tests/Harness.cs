// Shared by the tests: a fresh save file, a seeded Random, and the example's player whose
// printed lines are kept.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> printed = new List<string>();
    protected readonly Player player = new Player();
    readonly string prefs = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        EngineHost.Output = printed.Add;
        EngineHost.QuitRequested = false;
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        Controller.gameOver = Controller.levelComplete = Controller.paused = Controller.deleting = false;
        Controller.destroyingLocked = Controller.abilityUsed = false;
        Controller.allForOneActive = Controller.plusClearActive = Controller.bombClearActive = false;
        GooglePlayGames.PlayGamesPlatform.SignInFails = false;
        GooglePlayGames.PlayGamesPlatform games = GooglePlayGames.PlayGamesPlatform.Activate();
        games.SignOut();
        games.progress.Clear();
        games.increments.Clear();
        games.scores.Clear();
        Environment.SetEnvironmentVariable("PRIVACY_URL", null);
        Array.Clear(Controller.gridPos, 0, Controller.gridPos.Length);
        Controller.destroyList.Clear();
    }

    public void Dispose() { File.Delete(prefs); }

    // Runs the player's commands, one a line.
    protected void Play(string commands) { player.Run(new StringReader(commands.Replace(';', '\n'))); }

    protected string Look() { return Player.Look(); }

    // Starts the program as a player does, with the menu up after the 3-second symbol.
    protected void StartGame()
    {
        player.Start();
        Play("wait 3");
    }

    // Continues a saved game at that level into the Map.
    protected void OpenMap(int level, int highestLevel)
    {
        PlayerPrefs.SetString("canContinue", "true");
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("highestLevel", highestLevel);
        StartGame();
        Play("tap 100 490;wait 0.5");
    }

    static readonly int[,] StarPixel = { { 180, 560 }, { 380, 460 }, { 180, 360 }, { 380, 260 } };

    // From the map, taps the level's star; the tip (levels 1, 2, 5) is closed first.
    protected void OpenLevel(int level)
    {
        OpenMap(level, level);
        if (level == 1 || level == 2 || level == 5) Play("tap 225 590");
        Play("tap " + StarPixel[(level - 1) % 4, 0] + " " + StarPixel[(level - 1) % 4, 1] + ";wait 0.1");
    }

    static GameObject CandyInterface { get { return GameObject.FindGameObjectWithTag("candyInterface"); } }
    protected static ScoreKeeperAndMenu Score { get { return CandyInterface.GetComponent<ScoreKeeperAndMenu>(); } }
    protected static CandySpawnInterface Candies { get { return CandyInterface.GetComponent<CandySpawnInterface>(); } }

    protected static Vector3 Position(string name) { return GameObject.Find(name).transform.position; }

    // Drops a candy of the scene's own prefab into that column, just above that row.
    protected static GameObject Drop(string color, int column, int row)
    {
        GameObject prefab = Candies.availableCandies.Find(c => c.name == color);
        return UnityEngine.Object.Instantiate(prefab, new Vector3(-2.25f + 0.5f * column, -2.8f + 0.4475f * row, 0), Quaternion.identity);
    }

    // The centre of each of the 17 rows, as CandiesScript.SetGridPosition snaps them.
    protected static readonly float[] RowY = { -2.833f, -2.386f, -1.939f, -1.491f, -1.04f, -0.593f, -0.143f, 0.304f, 0.75f, 1.198f, 1.648f, 2.096f, 2.543f, 2.991f, 3.438f, 3.886f, 4.333f };

    // Clears a chain of fourteen oranges, which scores 315 and completes level 2.
    protected void ClearFourteen()
    {
        for (int column = 0; column < 7; column++)
        {
            Drop("Orange", column, 0);
            Drop("Orange", column, 1);
        }
        Play("wait 1;tap " + Cell(3, 0));
    }

    // The screen pixel (origin top left) of a grid cell.
    protected static string Cell(int column, int row) { return (60 + 40 * column) + " " + Mathf.RoundToInt(626.6f - 35.8f * row); }

    protected static bool Shown(string name) { return GameObject.Find(name) != null; }
}
