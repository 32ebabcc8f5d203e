// Stand-in for Stan's Assets' GooglePlayManager: the signed-in player's achievements, kept in memory (100 steps each);
// the achievements screen is printed.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public const int ACHIEVEMENT_STEPS = 100;

    readonly Dictionary<string, GPAchievement> m_achievements = new Dictionary<string, GPAchievement>();

    public Dictionary<string, GPAchievement> achievements
    {
        get { return m_achievements; }
    }

    public GPAchievement GetAchievement(string achievementId)
    {
        GPAchievement achievement;
        return m_achievements.TryGetValue(achievementId, out achievement) ? achievement : null;
    }

    public void IncrementAchievementById(string achievementId, int steps)
    {
        GPAchievement achievement = GetAchievement(achievementId);
        if (achievement == null)
        {
            // A first increment of an unknown id creates the achievement here, whereas the real
            // service knows only the achievements set up for the game.
            achievement = new GPAchievement(achievementId, ACHIEVEMENT_STEPS);
            m_achievements[achievementId] = achievement;
        }
        achievement.currentSteps = Mathf.Clamp(achievement.currentSteps + steps, 0, achievement.totalSteps);
        Debug.Log("[Google Play Games] achievement " + achievementId + ": " + achievement.currentSteps + "/" + achievement.totalSteps);
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[Google Play Games] achievements screen (" + m_achievements.Count + " with progress)");
        foreach (GPAchievement achievement in m_achievements.Values)
        {
            Debug.Log("[Google Play Games]   " + achievement.id + ": " + achievement.currentSteps + "/" + achievement.totalSteps);
        }
    }
}
