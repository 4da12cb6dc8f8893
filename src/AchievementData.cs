/*
 * Serializable record of one achievement's id, progress, unlock threshold and display flags.
 */
using System;

[Serializable]
public class AchievementData
{
    public EAchievements id;
    public string idNameAndroid;
    public int currentValue;
    public int achievedAtValue;
    public bool isBitField;
    public bool bHasAchieved;
    public bool dontShowAchievement;
}
