// The board's music and ambience, as the scene holds them: blank placeholder clips with a length for the
// two DEFCON music blocks of the settings' music choice (original theme, Turn Zero theme), the victory
// tracks and the sound effects; the turn tracks and ambient sounds as resources under Audio/; the
// ambience player, its volume on the pause screen's ambience slider.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class BoardParts
    {
        /// <summary>
        /// Fills the scene's music handler and ambience controller when the board is built.
        /// BuildAudio takes the root named Music and gives it four DEFCON clips for each name in
        /// s_musicBlocks, the two victory clips, one clip and cooldown per sound-effect slot, and
        /// ten turn-track paths. It then creates the Ambiance root, fills its sound list from
        /// s_ambientSounds and hooks the pause screen's ambience slider to it. Turn tracks and
        /// ambient sounds are not built here: each path is registered with
        /// EngineHost.RegisterResource along with a factory that makes its clip when asked. Clip
        /// builds every AudioClip from a name and a length.
        /// </summary>
        private static readonly string[] s_musicBlocks = { "OriginalTheme", "TurnZeroTheme" };

        // path, first and last turn it plays in
        private static readonly object[][] s_ambientSounds =
        {
            new object[] { "Audio/Ambiance/RadioBroadcast", 0, 10 },
            new object[] { "Audio/Ambiance/EarlyWarCrowd", 0, 3 },
            new object[] { "Audio/Ambiance/MidWarCrowd", 4, 7 },
            new object[] { "Audio/Ambiance/LateWarCrowd", 8, 10 },
        };

        private static void BuildAudio(GameObject twilightStruggle)
        {
            MusicHandler_Twilight music = EngineHost.Roots().Find(go => go.name == "Music").GetComponent<MusicHandler_Twilight>();
            // There is one block per name, in the same order: block 0 gets OriginalTheme_Defcon2
            // to OriginalTheme_Defcon5, and block 1 gets the TurnZeroTheme clips.
            music.m_defconBlocks = new MusicHandler_Twilight.DefconMusicBlock[s_musicBlocks.Length];
            for (int i = 0; i < s_musicBlocks.Length; ++i)
            {
                music.m_defconBlocks[i].defcon2 = Clip(s_musicBlocks[i] + "_Defcon2", 180.0f);
                music.m_defconBlocks[i].defcon3 = Clip(s_musicBlocks[i] + "_Defcon3", 180.0f);
                music.m_defconBlocks[i].defcon4 = Clip(s_musicBlocks[i] + "_Defcon4", 180.0f);
                music.m_defconBlocks[i].defcon5 = Clip(s_musicBlocks[i] + "_Defcon5", 180.0f);
            }
            // Only the first two m_audio entries get a clip, so that array must already hold at
            // least two entries on the handler.
            music.m_audio[0].clip = Clip("Victory_USSR", 60.0f);
            music.m_audio[1].clip = Clip("Victory_USA", 60.0f);
            for (int i = 0; i < music.m_sounds.Length; ++i)
            {
                // Each slot is named after the SoundEffects value equal to its index. An index
                // with no enum member gets its digits as the name, as Enum.ToString does for
                // undefined values.
                music.m_sounds[i].soundEffect = Clip(((SoundEffects)i).ToString(), 1.0f);
                music.m_sounds[i].cooldownTime = 0.5f;
            }
            music.m_fadeTime = 2.0f;
            music.m_turnTrackPaths = new string[10];
            // Turns 1 to 10 land at index turn - 1, and ToString("00") pads the number, so turn 3
            // gives Audio/TurnTrack/Turn03 at index 2.
            for (int turn = 1; turn <= 10; ++turn)
            {
                string path = "Audio/TurnTrack/Turn" + turn.ToString("00");
                music.m_turnTrackPaths[turn - 1] = path;
                // path is declared inside the loop, so each factory captures its own path. It
                // names its clip after the text past the last slash, which is Turn03 in that
                // example.
                EngineHost.RegisterResource(path, () => Clip(path.Substring(path.LastIndexOf('/') + 1), 20.0f));
            }

            GameObject ambiance = Scenes.Root("Ambiance", typeof(AmbianceController));
            AmbianceController controller = ambiance.GetComponent<AmbianceController>();
            controller.m_audioSource = Scenes.Child(ambiance, "AudioSource", typeof(AudioSource)).GetComponent<AudioSource>();
            controller.m_TS = twilightStruggle.GetComponent<TwilightStruggle>();
            controller.m_minWaitTime = 20.0f;
            controller.m_maxWaitTime = 60.0f;
            controller.m_sounds = new AmbianceController.AmbientSound[s_ambientSounds.Length];
            for (int i = 0; i < s_ambientSounds.Length; ++i)
            {
                // Each row is path, first turn, last turn. The casts must match the boxed types,
                // or InvalidCastException is thrown here.
                string path = (string)s_ambientSounds[i][0];
                controller.m_sounds[i].path = path;
                controller.m_sounds[i].minimumRound = (int)s_ambientSounds[i][1];
                controller.m_sounds[i].maximumRound = (int)s_ambientSounds[i][2];
                EngineHost.RegisterResource(path, () => Clip(path.Substring(path.LastIndexOf('/') + 1), 15.0f));
            }

            Slider ambienceSlider = controller.m_TS.m_PauseScreen.GetComponent<UI_InGamePause>().m_ambienceVolumeSlider;
            // The new value v is ignored; UpdateVolume is handed the slider and reads the value
            // from it.
            ambienceSlider.onValueChanged.AddListener(v => controller.UpdateVolume(ambienceSlider));
        }

        private static AudioClip Clip(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }
}
