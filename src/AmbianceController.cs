/*
 * Plays ambient clips through one audio source at random intervals for as long as the component
 * lives. Start reads the saved volume and launches a single endless coroutine. UpdateVolume, wired
 * to a slider, changes that same volume and saves it. Each pass of the coroutine shuffles the
 * sound list in place, then plays every entry whose round range contains the current game turn.
 * Clips are loaded from Resources one at a time, and the previous clip is unloaded before the next
 * one loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AmbianceController : MonoBehaviour
    { 
    [System.Serializable]
    public struct AmbientSound {
        public string path;
        public int minimumRound;
        public int maximumRound;
    }
	public AmbientSound[] m_sounds;
	public float m_minWaitTime;
	public float m_maxWaitTime;
    public AudioSource m_audioSource;
    public TwilightStruggle m_TS;

    private int m_arraySize;
    private AudioClip m_currentClip;
    private IEnumerator routine;
    void Start()
    {
        if (m_sounds == null || m_sounds.GetLength(0) == 0)
        {
            return;
        }
        m_arraySize = m_sounds.GetLength(0);
        m_audioSource.ignoreListenerVolume = true;
        m_audioSource.volume = PlayerPrefs.GetFloat("Settings_AmbianceVolume", 0.5f);
        routine = Ambiance();
        StartCoroutine(routine);
    }

    public void UpdateVolume(Slider slider)
    {
        m_audioSource.volume = slider.value;
        PlayerPrefs.SetFloat("Settings_AmbianceVolume", slider.value);
    }

    IEnumerator Ambiance()
    {
        // The first wait is half of a normal gap; for example, bounds of 20 and 60 give a first
        // wait of 10 to 30 seconds.
        float randDelay = Random.Range(m_minWaitTime, m_maxWaitTime) / 2;
        yield return new WaitForSeconds(randDelay);

        while (true)
        {
            // Fisher–Yates shuffle: each slot swaps with a random slot at or after it, and the
            // exclusive upper bound of the int Range keeps randomIndex below m_arraySize.
            for (int i = 0; i < m_arraySize; i++)
            {
                AmbientSound temp = m_sounds[i];
                int randomIndex = Random.Range(i, m_arraySize);
                m_sounds[i] = m_sounds[randomIndex];
                m_sounds[randomIndex] = temp;
            }

            for ( int i = 0; i < m_arraySize; i++ )
            {
                if (m_TS != null)
                {
                    // While the turn-track music plays, this waits 30 seconds once before trying
                    // this sound; it does not wait again.
                    if (m_TS.m_musicHandler.GetIsTurnTrackPlaying())
                    {
                        yield return new WaitForSeconds(30);
                    }

                    int roundNumber = m_TS.m_GameWorld.m_Turn;
                    if (roundNumber < m_sounds[i].minimumRound || roundNumber > m_sounds[i].maximumRound)
                    {
                        continue;
                    }
                }

                if (m_currentClip != null)
                {
                    Resources.UnloadAsset(m_currentClip);
                    m_currentClip = null;
                    Resources.UnloadUnusedAssets();
                }

                m_currentClip = Resources.Load<AudioClip>(m_sounds[i].path);
                // A path that loads nothing costs a 15 second pause, then the loop moves on to the
                // next entry.
                if( m_currentClip == null)
                {
                    yield return new WaitForSeconds(15);
                }
                else
                {
                    m_audioSource.PlayOneShot(m_currentClip);
                    randDelay = Random.Range(m_minWaitTime, m_maxWaitTime);
                    yield return new WaitForSeconds(randDelay);
                }
            }

            yield return new WaitForSeconds(30);
        }
    }
}
