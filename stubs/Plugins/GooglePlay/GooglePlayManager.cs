/*
 * Stands in for the Android Native plug-in's Google Play Games manager (global namespace), used by
 * Achievements_Android. With no connection, the achievement list stays empty, LoadAchievements
 * reports a failure to ActionAchievementsLoaded and an unlock is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayResult
{
    public bool IsSucceeded;
    public string Message;
}

public class GooglePlayManager
{
    private static GooglePlayManager s_instance;

    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    public static GooglePlayManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new GooglePlayManager();
            return s_instance;
        }
    }

    public List<object> Achievements = new List<object>();

    public void LoadAchievements()
    {
        var result = new GooglePlayResult();
        result.IsSucceeded = false;
        result.Message = "Not connected to Google Play";
        if (ActionAchievementsLoaded != null)
            ActionAchievementsLoaded(result);
    }

    public void UnlockAchievementById(string achievementId)
    {
        Debug.Log("GooglePlayManager: not connected, achievement " + achievementId + " not reported");
    }
}
