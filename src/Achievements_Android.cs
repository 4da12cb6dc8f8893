/*
 * Tracks achievement progress in memory and reports unlocks to Google Play Games. Initialize
 * stores the achievement list and starts the Google Play connection. Update polls the connection
 * state each frame and, once connected, requests the achievement list one time.
 * IncrementAchievement adds progress to matching entries, either as a running count or as combined
 * bit flags, and sends the unlock by Android id when the target is reached. Initialize must run
 * before IncrementAchievement, because the increment loop indexes the stored array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;                // Required for Lists and Dictionaries

public class Achievements_Android : MonoBehaviour
{
	[Header("This script should start DISABLED!")]
	[Header("It is enabled by the Achievement Manager Wrapper")]
	// interface member variables:
	private AchievementData[] m_achievements;

	/// <summary>
	/// Last state seen by Update; it is used only to log changes, so each transition is logged
	/// once.
	/// </summary>
	private GPConnectionState m_LastConnectionState;
	/// <summary>
	/// Set once the achievement load has been requested, so the request is never repeated on later
	/// frames.
	/// </summary>
	private bool m_Initialized = false;

	// Use this for initialization
	void Start()
	{
		m_LastConnectionState = GooglePlayConnection.State;
		m_Initialized = false;
	}

	// Update is called once per frame
	void Update()
	{
		if(m_LastConnectionState != GooglePlayConnection.State)
		{
			Debug.Log("GooglePlayConnection.State is now " + GooglePlayConnection.State);

			m_LastConnectionState = GooglePlayConnection.State;
		}

		if (!m_Initialized && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			// The handler is attached before the load is requested so that the result callback
			// cannot be missed.
			GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;

			// load achievements
			GooglePlayManager.Instance.LoadAchievements();

			m_Initialized = true;
		}
		
	}

    /////////////////////////////////////////////////////////////////////
    // interface methods:
    public void Initialize(AchievementData[] achievementList)
    {
        Debug.Log("Achievements_Android.Initialize");
        Debug.Log("GooglePlayConnection.State = " + GooglePlayConnection.State);

        m_achievements = achievementList;

		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

		GooglePlayConnection.Instance.Connect();
    }

	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if(result.IsSuccess) {
			Debug.Log("Connected!");
		} else {
			Debug.Log("Cnnection failed with code: " +result.code.ToString());
		}
	}

	private void OnAchievementsLoaded(GooglePlayResult result) {
			Debug.Log("Achievements_Android.OnAchievementsLoaded");
			Debug.Log("Achievements count = " + GooglePlayManager.Instance.Achievements.Count);

			// The handler detaches itself, so it runs once for each subscription made in Update.
			GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;

			if(result.IsSucceeded) {
				Debug.Log ("Total Achievements:" + GooglePlayManager.Instance.Achievements.Count.ToString());
			} else {
				Debug.Log("Achievements Loaded error: " + result.Message);
			}
		}
    public void IncrementAchievement(EAchievements id, int plusValue)
    {
        // Progress is ignored while the component is disabled; the headers above say the wrapper
        // enables it.
        if( enabled == false )
            return;

        // The loop does not stop at the first match, so several entries with the same id each
        // receive the increment.
        for(int i = 0; i < m_achievements.GetLength(0); i++)
        {
            if (id == m_achievements[i].id)
            {
                // Entries that are already unlocked or flagged as hidden keep their stored value
                // unchanged.
                if (m_achievements[i].bHasAchieved || m_achievements[i].dontShowAchievement)
                {
                    // Already achieved
                    continue;
                }
                int unlockValue = 0;
                // For bit fields, plusValue is ORed in, so repeating the same flag adds nothing,
                // and the unlock test uses CountBits of the combined flags rather than the raw
                // sum.
                if( m_achievements[i].isBitField == true )
                {
                    m_achievements[i].currentValue |= plusValue;
                    unlockValue = AchievementManagerWrapper.CountBits(m_achievements[i].currentValue);
                }
                else
                {
                    // Example: currentValue 3 plus 2 gives 5, which unlocks when achievedAtValue
                    // is 5.
                    m_achievements[i].currentValue += plusValue;
                    unlockValue = m_achievements[i].currentValue;
                }
                // On unlock the value is clamped to achievedAtValue and bHasAchieved is set, so
                // later calls skip this entry.
                if ( unlockValue >= m_achievements[i].achievedAtValue )
                {
                    // Achievement has been successfully completed!
                    m_achievements[i].currentValue = m_achievements[i].achievedAtValue;
                    m_achievements[i].bHasAchieved = true;

                    if ( m_achievements[i].isBitField )
                        unlockValue = AchievementManagerWrapper.CountBits(m_achievements[i].currentValue);
					
					// The unlock is reported by the Android id string rather than the enum id.
					GooglePlayManager.Instance.UnlockAchievementById(m_achievements[i].idNameAndroid );
                }

            }
        }
    }
}
