/*
 * Adds kill progress to a counter per achievement type, stored through EncryptedPlayerPrefs, and
 * shows a HUD result when a counter crosses an achievement's goal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kill achievements. Progress is saved in EncryptedPlayerPrefs; an achievement pays its points
/// once, when its goal is reached.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    [System.Serializable]
    public class Achievement
    {
        public enum AchievementType
        {
            EyeForAnEye,
            DoomMachine,
            YouShallNotPass,
            DeathFromAbove,
            Headhunter
        }

        public string name;
        public AchievementType type;
        public int goal;
        public int points;
    }

    public List<Achievement> achievements;

    public void CheckAchievement(Achievement.AchievementType type, int amount)
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.type != type)
            {
                continue;
            }
            // Entries that share a type share this key, and each of them adds amount to it.
            string key = "achievement_" + type;
            int progress = EncryptedPlayerPrefs.GetInt(key);
            EncryptedPlayerPrefs.SetInt(key, progress + amount);
            // Pays only on the call that crosses the goal. With goal 10, stored 8 and amount 3, 8
            // < 10 and 11 >= 10, so the points show; the next call starts from 11 and pays
            // nothing.
            if (progress < achievement.goal && progress + amount >= achievement.goal)
            {
                ScoreHudManager.HudResult("achivment", "achievement", achievement.name, achievement.points, false, false);
            }
        }
    }
}
