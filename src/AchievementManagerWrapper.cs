/*
 * Counts achievement progress during a game. Increments are queued while enabled (the game enables
 * it once loaded, except in hotseat games); CommitQueue applies them when the step that earned them
 * is kept, ClearQueue drops them when it is undone. Progress is kept per achievement in PlayerPrefs
 * ("Achievement_<name>"): a running count, or combined bit flags for entries of m_achievements
 * marked isBitField. An entry of m_achievements is unlocked at its achievedAtValue. On Android the
 * increments also go to Achievements_Android, which this wrapper enables.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManagerWrapper : MonoBehaviour
{
    public AchievementData[] m_achievements;
    public Achievements_Android m_android;

    private bool m_bEnabled;
    private List<KeyValuePair<EAchievements, int>> m_queue = new List<KeyValuePair<EAchievements, int>>();

    void Awake()
    {
        if (m_android != null)
        {
            m_android.enabled = false;
        }
    }

    void Start()
    {
        if (m_android != null && Application.platform == RuntimePlatform.Android)
        {
            m_android.enabled = true;
            m_android.Initialize(m_achievements);
        }
    }

    public void SetEnabled(bool bEnabled)
    {
        m_bEnabled = bEnabled;
    }

    public void IncrementAchievement(EAchievements id, int plusValue)
    {
        if (!m_bEnabled)
        {
            return;
        }
        m_queue.Add(new KeyValuePair<EAchievements, int>(id, plusValue));
    }

    public void ClearQueue()
    {
        m_queue.Clear();
    }

    public void CommitQueue()
    {
        for (int i = 0; i < m_queue.Count; ++i)
        {
            Commit(m_queue[i].Key, m_queue[i].Value);
        }
        m_queue.Clear();
    }

    private void Commit(EAchievements id, int plusValue)
    {
        AchievementData data = null;
        if (m_achievements != null)
        {
            for (int i = 0; i < m_achievements.Length; ++i)
            {
                if (m_achievements[i].id == id)
                {
                    data = m_achievements[i];
                }
            }
        }

        string key = "Achievement_" + id;
        int value = PlayerPrefs.GetInt(key, 0);
        bool bBitField = (data != null && data.isBitField);
        value = bBitField ? (value | plusValue) : (value + plusValue);
        PlayerPrefs.SetInt(key, value);

        if (data != null && !data.bHasAchieved)
        {
            data.currentValue = value;
            if ((bBitField ? CountBits(value) : value) >= data.achievedAtValue)
            {
                data.bHasAchieved = true;
                Debug.Log("Achievement unlocked: " + id);
            }
        }

        if (m_android != null && m_android.enabled)
        {
            m_android.IncrementAchievement(id, plusValue);
        }
    }

    public static int CountBits(int value)
    {
        int count = 0;
        uint bits = (uint)value;
        while (bits != 0)
        {
            count += (int)(bits & 1u);
            bits >>= 1;
        }
        return count;
    }
}
