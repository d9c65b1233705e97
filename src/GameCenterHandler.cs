using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Signs the player in to Google Play Games and handles achievements and the leaderboard.
/// </summary>
public class GameCenterHandler : MonoBehaviour
{
    /// <summary>
    /// Static, so sign-in setup runs once per app run even if another instance of this component
    /// starts later.
    /// </summary>
    private static bool init = false;

    void Start()
    {
        if (!init)
        {
            init = true;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    void ProcessAuthentication(bool success)
    {
    }

    /// <summary>
    /// Reports the given achievement as fully completed
    /// </summary>
    public static void UnlockAchievement(string achievementID)
    {
        // 100 is full completion on the Social progress scale, so this unlocks the achievement
        // outright.
        PlayGamesPlatform.Instance.ReportProgress(achievementID, 100d, (bool result) =>
        {
            Debug.Log("Achievenemt unlocked: " + result.ToString());
        });
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        Social.ReportProgress("Achievement01", 100d, (bool result) => { });
    }

    /// <summary>
    /// Signs in if needed and opens the leaderboard
    /// </summary>
    public void ShowLeaderBoard()
    {
        if (!Social.localUser.authenticated)
        {
            // Sign-in answers later, so the leaderboard opens from its callback once signed in.
            Social.localUser.Authenticate((bool success) => { if (success) ShowLeaderBoard(); });
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
    }
}
