/*
 * Plays looping background music that follows the game's DEFCON level, plus two victory tracks,
 * per-turn narration tracks and rate-limited sound effects. m_audio is indexed by the DEFCON value
 * itself, so sources 2 to 5 hold the four loops of the chosen block and 0 and 1 the victory
 * tracks. Changing DEFCON crossfades between two sources through the FadeMusic coroutine, and
 * m_currentDefcon records which source is audible for later volume changes. Sound effects are
 * muted while a turn track plays.
 */
using System.Collections;
using UnityEngine;
using System;

public class MusicHandler_Twilight : MonoBehaviour
{
	//==================================================================================
	[Serializable]
	public struct AudioClipCooldown
	{
		/// <summary>
		/// bOnCooldown is set when the effect plays and cleared by SoundOnCooldown after
		/// cooldownTime seconds.
		/// </summary>
		public AudioClip soundEffect;
		public float cooldownTime;
		[HideInInspector] public bool bOnCooldown;
	}
	
	[Serializable]
	public struct DefconMusicBlock
	{
		public AudioClip defcon2;
		public AudioClip defcon3;
		public AudioClip defcon4;
		public AudioClip defcon5;
	}

	[TooltipAttribute("[0] = ussr victory, [1] = usa victory, [2-5] = defcon")]
	public AudioSource[] m_audio;
	public DefconMusicBlock[] m_defconBlocks;
	public AudioClipCooldown[] m_sounds;
	public string[] m_turnTrackPaths;
	public float m_minTimeBeforeSwitchingTracks;
	public float m_fadeTime;
	public AudioSource m_turnTrackSource;
	public AudioSource m_sfxSource;
	
	private AudioClip m_currentTurnClip = null;
	private float m_musicPreferedVolume;
	private int m_currentBlock = 0;
	private int m_currentDefcon = 5;
	
	//==================================================================================
	void Start()
	{
		// Start assumes m_audio has at least six entries and starts at DEFCON 5, so only sources
		// 0, 1 and 5 get audible volume.
		m_musicPreferedVolume = PlayerPrefs.GetFloat( "MusicVolume", 0.5f );
		for (int i=0; i<6; i++)
		{
			m_audio[i].ignoreListenerVolume = true;
			m_audio[i].volume = i < 2 || i == 5 ? m_musicPreferedVolume : 0.0f;
		}

		int musicOption = PlayerPrefs.GetInt( "Option_AudioBlocks", 0 );
		// Options 0 and 1 both select block 0; option 2 selects block 1, and so on.
		int musicIndex = musicOption == 0 ? 0 : musicOption - 1;
		SetDefconAudioBlock( musicIndex );
		
		for ( int i = 0; i < m_sounds.GetLength( 0 ); i++ )
		{
			m_sounds[i].bOnCooldown = false;
		}
	}

	//==================================================================================
	void LateUpdate() {}
	
	//==================================================================================
	void SetDefconAudioBlock( int index )
	{
		// An invalid index logs an error and leaves the current clips playing.
		if ( index < 0 || index >= m_defconBlocks.GetLength( 0 ) )
		{
			Debug.LogError( "Defcon music block out of range" );
			return;
		}
		
		Debug.Log( "Setting DEFCON audio block to " + index );
		m_currentBlock = index;
		
		m_audio[2].Stop();
		m_audio[3].Stop();
		m_audio[4].Stop();
		m_audio[5].Stop();
	
		m_audio[2].clip = m_defconBlocks[index].defcon2;
		m_audio[3].clip = m_defconBlocks[index].defcon3;
		m_audio[4].clip = m_defconBlocks[index].defcon4;
		m_audio[5].clip = m_defconBlocks[index].defcon5;
		
		m_audio[2].loop = true;
		m_audio[3].loop = true;
		m_audio[4].loop = true;
		m_audio[5].loop = true;
		
		// Restarts whichever DEFCON source was audible, so swapping blocks mid-game keeps the
		// current level.
		if ( m_currentDefcon >= 2 && m_currentDefcon <= 5 )
		{
			m_audio[m_currentDefcon].Play();
		}
		else
		{
			m_audio[5].Play();
		}
	}
	
	//==================================================================================
	public void SetNewDefconMusic( int newDefcon )
	{
		if ( newDefcon == m_currentDefcon )
		{
			return;
		}
		
		//play the new
		m_audio[newDefcon].volume = 0.0f;
		m_audio[newDefcon].Play();
		
		//fade to track
		StartCoroutine( FadeMusic( m_audio[m_currentDefcon], m_musicPreferedVolume, 0.0f, m_fadeTime ) );
		StartCoroutine( FadeMusic( m_audio[newDefcon], 0.0f, m_musicPreferedVolume, m_fadeTime ) );
		
		m_currentDefcon = newDefcon;
	}

	//==================================================================================
	public void PlaySoundEffect( SoundEffects effect )
	{
		// Effects are suppressed while on cooldown or while a turn track is playing.
		if ( m_sounds[(int)effect].bOnCooldown || GetIsTurnTrackPlaying() )
		{
			return;
		}
		
		m_sfxSource.PlayOneShot( m_sounds[(int)effect].soundEffect );
		
		//we have a cooldown timer so that we don't spam the sounds horribly many times
		m_sounds[(int)effect].bOnCooldown = true;
		StartCoroutine( SoundOnCooldown( m_sounds[(int)effect].cooldownTime, (int)effect ) );
	}
	
	//==================================================================================
	IEnumerator SoundOnCooldown( float delay, int index )
	{
		yield return new WaitForSeconds( delay );
		m_sounds[index].bOnCooldown = false;
	}
	
	//==================================================================================
	IEnumerator SetFinalLoop( float delay )
	{
		yield return new WaitForSeconds( delay );
		Debug.Log( "Setting DEFCON audio loop off" );
		// With looping off, each DEFCON source stops when its current clip reaches the end.
		m_audio[2].loop = false;
		m_audio[3].loop = false;
		m_audio[4].loop = false;
		m_audio[5].loop = false;
	}
	
	//==================================================================================
	public void PlayTurnTrackAudio( int turnNumber )
	{
		if ( m_currentTurnClip != null  )
		{
			// The clip is cleared from the source before the asset is unloaded.
			m_turnTrackSource.clip = null;
			Resources.UnloadAsset( m_currentTurnClip );
			m_currentTurnClip = null;
		}
		
		// turnNumber is 1-based: turn 1 loads m_turnTrackPaths[0].
		m_currentTurnClip = Resources.Load<AudioClip>( m_turnTrackPaths[turnNumber - 1] );
		m_turnTrackSource.clip = m_currentTurnClip;
		m_turnTrackSource.Play();
	}
	
	//==================================================================================
	public bool GetIsTurnTrackPlaying()
	{
		return m_turnTrackSource.isPlaying;
	}

	//==================================================================================
	public void PlayVictoryMusic( bool bUSAVictory )
	{
		//stop the defcon music
		for ( int i = 2; i < 6; i++ )
		{
			m_audio[i].Stop();
		}
		
		//play the victory track
		int index = bUSAVictory ? 1 : 0;
		m_audio[index].Play();
	}
	
	//==================================================================================
	public void UpdateMusicVolume( float newVolume )
	{
		m_musicPreferedVolume = newVolume;
	
		for (int i=0; i<6; i++)
		{
			m_audio[i].ignoreListenerVolume = true;
			// For example, at DEFCON 3 sources 3, 4 and 5 get the new volume and source 2 gets 0;
			// sources that are stopped stay silent anyway.
			m_audio[i].volume = i < 2 || i >= m_currentDefcon ? m_musicPreferedVolume : 0.0f;
	
		}
	}
	
	//==================================================================================
	private IEnumerator FadeMusic( AudioSource audio, float oldPosition, float newPosition,  float totalMoveTime )
	{
		float lastTime = Time.time;
		float elapsedTime = 0.0f;
		bool isLerping = true;
		
		while (isLerping)
		{
			// Elapsed time accumulates from Time.time deltas between frames.
			elapsedTime += Time.time - lastTime;
			lastTime = Time.time;
			if (elapsedTime < totalMoveTime)
			{
				Vector2 start = new Vector2( oldPosition, 0.0f );
				Vector2 end = new Vector2( newPosition, 0.0f );
				// Only x is interpolated, so this is a plain linear fade: from 0.5 to 0 over 2
				// seconds, 0.5 seconds in gives 0.375.
				audio.volume = Vector2.Lerp( start, end, elapsedTime / totalMoveTime).x;
			}
			else
			{
				// When totalMoveTime is 0, this branch runs on the first pass and sets the final
				// volume at once. A fade to zero also stops the source.
				audio.volume = newPosition;
				isLerping = false;
				
				if( newPosition == 0.0f )
				{
					audio.Stop();
				}
			
					
			}
			
		
			yield return new WaitForEndOfFrame();
		}
		
	}

}
