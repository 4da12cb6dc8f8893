/*
 * Keeps the music and sound effect volumes chosen on the settings and pause screens (PlayerPrefs
 * "MusicVolume", read by MusicHandler_Twilight, and "EffectsVolume"), and puts them on the sliders.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsHandler : MonoBehaviour
{
	public void RetrieveAudioSliderSettings(Slider musicSlider, Slider effectsSlider)
	{
		// Both are read before either slider is set, the effects first: the music slider's change handler
		// stores both sliders
		float musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
		effectsSlider.value = PlayerPrefs.GetFloat("EffectsVolume", 1.0f);
		musicSlider.value = musicVolume;
	}

	public void StoreAudioSliderSettings(Slider musicSlider, Slider effectsSlider)
	{
		PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
		PlayerPrefs.SetFloat("EffectsVolume", effectsSlider.value);
		PlayerPrefs.Save();
	}
}
