// Stand-in for the game's social service (not rebuilt, never signed in): each request is only recorded.
using System.Collections.Generic;
using UnityEngine;

public class SocialInstance : MonoBehaviour
{
    public static SocialInstance Instance;
    public readonly List<string> requests = new List<string>();

    void Awake() { Instance = this; }

    public void ShowAchievements() { requests.Add("ShowAchievements"); }
    public void ShowLeaderboards() { requests.Add("ShowLeaderboards"); }
    public void ReportScore(string leaderboardId, long score) { requests.Add("ReportScore " + leaderboardId + " " + score); }
    public void IncrementAchievement(string achievementId, int steps, int totalSteps) { requests.Add("IncrementAchievement " + achievementId + " " + steps + "/" + totalSteps); }
    public void UnlockAchievement(string achievementId) { requests.Add("UnlockAchievement " + achievementId); }
}
