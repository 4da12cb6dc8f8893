/*
 * Binds the pause menu's volume sliders to stored audio settings: on enable it loads the music and
 * effects values through AudioSettingsHandler and the ambience value from PlayerPrefs, and on
 * exit, disable or a music slider change it saves the music and effects values and reapplies the
 * music volume to MusicHandler_Twilight.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_InGamePause : MonoBehaviour
{
    public AudioSettingsHandler m_audioSettingsHandler;
    public MusicHandler_Twilight m_musicHandler;

    // Channel Volume Sliders
    public Slider m_musicVolumeSlider;
    public Slider m_effectsVolumeSlider;
    public Slider m_ambienceVolumeSlider;

    void OnEnable()
    {
        // Pull in Latest Data
        m_audioSettingsHandler.RetrieveAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);
        m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);

        // Falls back to 0.5 when no ambience setting has been saved.
        m_ambienceVolumeSlider.value = PlayerPrefs.GetFloat("Settings_AmbianceVolume", 0.5f);
    }

    // Button Callbacks
    public void OnExit()
    {
        m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);
        m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);
    }

    void OnDisable()
    {
        // Flip Back Control
        m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);
        m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);
    }

    public void OnMusicSettingChanged()
    {
        m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);
        m_musicHandler.UpdateMusicVolume(m_musicVolumeSlider.value);
    }



}
