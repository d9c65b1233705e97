// Stand-in for the Google Play Games plugin: sign-in through the engine's Social stand-in,
// achievements and scores kept, the leaderboard UI request kept.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }
        public string shownLeaderboard;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }
        public static void Activate() { }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Social.ReportProgress(achievementID, progress, callback); }
        public void ShowLeaderboardUI(string leaderboardID) { shownLeaderboard = leaderboardID; }
    }
}
