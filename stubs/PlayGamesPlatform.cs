// Stand-in of the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): the service
// can't be had here, so sign-in succeeds at once unless a test sets SignInFails, and reports
// made while signed in are recorded in memory (progress, increments added up, each
// leaderboard's best score); made while signed out, they fail. Not the plug-in's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        // Only a test sets this.
        public static bool SignInFails;
        public static PlayGamesPlatform Instance { get; private set; }

        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public readonly Dictionary<string, int> increments = new Dictionary<string, int>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !SignInFails;
            EngineHost.Log(authenticated ? "sign-in: signed in" : "sign-in: failed");
            callback(authenticated);
        }

        public void SignOut() { authenticated = false; }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (authenticated) progress[achievementID] = Math.Max(value, progress.GetValueOrDefault(achievementID));
            callback(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (authenticated) increments[achievementID] = increments.GetValueOrDefault(achievementID) + steps;
            callback(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) scores[board] = Math.Max(score, scores.GetValueOrDefault(board, long.MinValue));
            callback(authenticated);
        }

        public void ShowAchievementsUI()
        {
            EngineHost.Log("achievements screen:" + string.Concat(progress.Select(p => " " + p.Key + "=" + p.Value + "%"))
                + string.Concat(increments.Select(p => " " + p.Key + "+" + p.Value)));
        }

        public void ShowLeaderboardUI()
        {
            EngineHost.Log("leaderboards screen:" + string.Concat(scores.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}
