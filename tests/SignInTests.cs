/*
 * Tests sign-in against the PlayGamesPlatform singleton, which records reported progress,
 * increments and scores in dictionaries and can be told to fail sign-in. Each test seeds
 * PlayerPrefs, starts the game or opens a map or level, drives it with scripted taps and waits,
 * then checks what was printed, shown and reported. The queue of unreported achievements is a
 * PlayerPrefs string of ids wrapped in dashes, and a single space means it is empty. Sign-in,
 * either manual or automatic, reports that queue. A failed sign-in turns auto sign-in off.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SignInTests : GameTest
{
    /// <summary>
    /// Shortcut to the singleton, so tests can read its recorded reports and sign it out between
    /// phases.
    /// </summary>
    static PlayGamesPlatform Games { get { return PlayGamesPlatform.Instance; } }

    [Fact]
    public void LogInReportsTheQueueHidesTheButtonsAndSignsInByItselfNextTime()
    {
        // The queue holds 6 twice, so increments for ACHIEVEMENT_ID_6 must reach 2. Id 17 is
        // expected to report leaderboard1's stored value of 3.
        PlayerPrefs.SetString("unreportedAchievements", "-1--6--6--17-");
        PlayerPrefs.SetInt("leaderboard1", 3);
        StartGame();
        Play("tap 115 550");
        Assert.Contains("sign-in: signed in", printed);
        Assert.Equal(100, Games.progress["ACHIEVEMENT_ID_1"]);
        Assert.Equal(2, Games.increments["ACHIEVEMENT_ID_6"]);
        Assert.Equal(3, Games.scores["LEADERBOARD_ID_1"]);
        Assert.False(Shown("loginBlue") || Shown("loginGray"));
        // The tap at 115,550 falls inside this 40,527,150,45 rectangle, so its absence shows that
        // the tapped button was removed.
        Assert.DoesNotContain("Button 40,527,150,45", Look());
        Assert.Equal("true", PlayerPrefs.GetString("autoLogin"));

        // Signing out and starting again checks that the autoLogin flag saved above signs in
        // without a tap.
        Games.SignOut();
        PlayerPrefs.SetString("unreportedAchievements", "-2-");
        printed.Clear();
        StartGame();
        Assert.Contains("sign-in: signed in", printed);
        Assert.Equal(100, Games.progress["ACHIEVEMENT_ID_2"]);
        Assert.False(Shown("loginBlue"));
    }

    [Fact]
    public void AFailedSignInTurnsAutoSignInOff()
    {
        PlayerPrefs.SetString("autoLogin", "true");
        PlayGamesPlatform.SignInFails = true;
        // The automatic attempt at start fails first. The flag is then set back to true so that
        // the manual failure is tested separately.
        StartGame();
        Assert.Equal("false", PlayerPrefs.GetString("autoLogin"));
        PlayerPrefs.SetString("autoLogin", "true");
        Play("tap 115 550");
        // One failure comes from the start-up attempt and one from the tap.
        Assert.Equal(2, printed.Count(line => line == "sign-in: failed"));
        Assert.Equal("false", PlayerPrefs.GetString("autoLogin"));
        Assert.True(Shown("loginBlue"));
    }

    [Fact]
    public void AchievementsAndLeaderboardsSignInFirstThenShowTheScreen()
    {
        StartGame();
        Play("tap 290 660");
        Assert.Equal(new[] { "sign-in: signed in", "achievements screen:" }, printed.TakeLast(2));
        Play("tap 370 660");
        Assert.Equal("leaderboards screen:", printed.Last());

        Games.SignOut();
        Play("tap 370 660");
        Assert.Equal(new[] { "sign-in: signed in", "leaderboards screen:" }, printed.TakeLast(2));
        PlayerPrefs.SetString("canContinue", "true");
        PlayerPrefs.SetInt("level", 3);
        // Setting canContinue and level lets the continue tap reach the map, where the same two
        // screens are opened from other buttons.
        Play("tap 100 490;wait 0.5;tap 380 765");
        Assert.Equal("achievements screen:", printed.Last());
        Play("tap 310 765");
        Assert.Equal("leaderboards screen:", printed.Last());
    }

    [Fact]
    public void MapLogInSignsInAndReportsTheQueue()
    {
        PlayerPrefs.SetString("unreportedAchievements", "-14-");
        OpenMap(3, 3);
        Play("tap 350 765");
        Assert.Contains("sign-in: signed in", printed);
        Assert.Equal(100, Games.progress["ACHIEVEMENT_ID_14"]);
        Assert.Contains("Button 360,745,40,40", Look());
    }

    /// <summary>
    /// Asserting levelComplete here keeps later checks from passing on a level that never finished.
    /// </summary>
    void CompleteLevelTwo()
    {
        OpenLevel(2);
        ClearFourteen();
        Assert.True(Controller.levelComplete);
    }

    [Fact]
    public void LevelCompleteReportsAtOnceWhenSignedInElseQueuesForTheNextSignIn()
    {
        PlayerPrefs.SetString("autoLogin", "true");
        CompleteLevelTwo();
        Assert.Equal(2, Games.scores["LEADERBOARD_ID_1"]);
        Assert.True(Games.scores["LEADERBOARD_ID_2"] > 9000);
        Assert.Equal(1, Games.increments["ACHIEVEMENT_ID_7"]);
        // With sign-in active the queue stays empty, shown as a single space or as the absent key
        // with a space default.
        Assert.Equal(" ", PlayerPrefs.GetString("unreportedAchievements", " "));

        PlayerPrefs.SetString("autoLogin", "false");
        Games.SignOut();
        // Clearing scores makes the later leaderboard values come only from the queued report.
        Games.scores.Clear();
        CompleteLevelTwo();
        string queued = PlayerPrefs.GetString("unreportedAchievements");
        Assert.Contains("-7-", queued);
        Assert.Contains("-17--18-", queued);
        Assert.Equal(2, PlayerPrefs.GetInt("leaderboard1"));
        // The final tap is the map sign-in tap used elsewhere. ACHIEVEMENT_ID_7 reaches 2 because
        // the first completion reported 1 directly and the queue adds 1.
        Play("tap 235 515;wait 0.1;tap 350 765");
        Assert.Equal(2, Games.increments["ACHIEVEMENT_ID_7"]);
        Assert.Equal(2, Games.scores["LEADERBOARD_ID_1"]);
        Assert.Equal(PlayerPrefs.GetInt("leaderboard2"), Games.scores["LEADERBOARD_ID_2"]);
        Assert.True(Games.scores["LEADERBOARD_ID_2"] > 9000);

        // Auto sign-in that fails at level complete queues the achievements too.
        PlayerPrefs.SetString("autoLogin", "true");
        PlayerPrefs.SetString("unreportedAchievements", " ");
        Games.SignOut();
        PlayGamesPlatform.SignInFails = true;
        CompleteLevelTwo();
        Assert.Contains("-7--17--18-", PlayerPrefs.GetString("unreportedAchievements"));
    }

    [Fact]
    public void OnlyAWinOnTheLevelsFirstLoadCountsAsAFirstTry()
    {
        OpenLevel(2);
        // These taps happen before the clear, so the later win is not counted as a first try.
        Play("tap 130 767;tap 240 380;tap 130 767;tap 240 380;wait 0.1");
        ClearFourteen();
        Assert.True(Controller.levelComplete);
        Assert.Equal(0, PlayerPrefs.GetInt("numFirstTryWins"));

        OpenLevel(3);
        // Gaining 10000 points completes level 3 on its first load, which raises numFirstTryWins
        // to 1 and queues ids 9 to 12.
        Score.GainPoints(10000);
        Assert.Equal(1, PlayerPrefs.GetInt("numFirstTryWins"));
        Assert.Contains("-9--10--11--12-", PlayerPrefs.GetString("unreportedAchievements"));
    }

    [Fact]
    public void QueuedIdsAreReportedUnderTheIdsThatLevelCompleteUses()
    {
        // The queue holds every id from 1 to 18 once, so each report type is covered.
        PlayerPrefs.SetString("unreportedAchievements", string.Concat(Enumerable.Range(1, 18).Select(id => "-" + id + "-")));
        StartGame();
        Play("tap 115 550");
        // Substring(15) drops the 15-character prefix "ACHIEVEMENT_ID_" so the keys sort
        // numerically, which puts 10 after 9 rather than after 1. Ids 17 and 18 land in neither
        // dictionary and are checked as the two leaderboards below.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 8, 14, 15, 16 }.Select(id => "ACHIEVEMENT_ID_" + id), Games.progress.Keys.OrderBy(k => int.Parse(k.Substring(15))));
        Assert.Equal(new[] { 6, 7, 9, 10, 11, 12, 13 }.Select(id => "ACHIEVEMENT_ID_" + id), Games.increments.Keys.OrderBy(k => int.Parse(k.Substring(15))));
        Assert.Equal(new[] { "LEADERBOARD_ID_1", "LEADERBOARD_ID_2" }, Games.scores.Keys.OrderBy(k => k));
    }

    [Fact]
    public void AFullyReportedQueueIsClearedSoTheNextSignInReportsNothingTwice()
    {
        PlayerPrefs.SetString("unreportedAchievements", "-6-");
        OpenMap(3, 3);
        Play("tap 350 765");
        // A queue reported in full is reset to a single space. Because of that, the second sign-in
        // below leaves the increment at 1 instead of 2.
        Assert.Equal(" ", PlayerPrefs.GetString("unreportedAchievements"));
        Games.SignOut();
        Play("tap 350 765");
        Assert.Equal(1, Games.increments["ACHIEVEMENT_ID_6"]);
    }

    [Fact]
    public void PrivacyButtonShowsItsPressedImageThenOpensThePageOrPrintsTheFailure()
    {
        StartGame();
        Play("tap 310 760");
        Assert.True(Shown("privacyButton2") && !Shown("privacyButton1"));
        Assert.StartsWith("privacy page failed:", printed.Last());
        // After 0.3 seconds the unpressed image is expected back.
        Play("wait 0.3");
        Assert.True(Shown("privacyButton1") && !Shown("privacyButton2"));

        // With PRIVACY_URL set, the same tap prints the open request instead of a failure.
        System.Environment.SetEnvironmentVariable("PRIVACY_URL", "http://localhost/privacy");
        Play("tap 310 760");
        Assert.Equal("open: http://localhost/privacy", printed.Last());
    }
}
