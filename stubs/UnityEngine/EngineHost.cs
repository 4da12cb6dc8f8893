// Part of the plain stand-in for the Unity engine: the host-facing side (not Unity API) that plays the editor's and player's part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static TextWriter Log = Console.Out;

        internal static bool s_QuitRequested;

        public static bool QuitRequested
        {
            get { return s_QuitRequested; }
        }

        // Application.persistentDataPath = folder/persistent, streamingAssetsPath = folder/StreamingAssets,
        // PlayerPrefs kept in folder/PlayerPrefs.txt.
        public static void SetDataFolder(string folder)
        {
            Application.s_PersistentDataPath = Path.Combine(folder, "persistent");
            Application.s_StreamingAssetsPath = Path.Combine(folder, "StreamingAssets");
            Directory.CreateDirectory(Application.s_PersistentDataPath);
            Directory.CreateDirectory(Application.s_StreamingAssetsPath);
            PlayerPrefs.Open(Path.Combine(folder, "PlayerPrefs.txt"));
        }

        // A scene is a builder: loading it destroys every root not marked DontDestroyOnLoad (unless additive), then calls build.
        public static void RegisterScene(string name, Action build)
        {
            PlayerLoop.s_Scenes[name] = build;
        }

        // Same as SceneManager.LoadScene: at the end of the current frame, or at once outside a frame.
        public static void LoadScene(string name)
        {
            PlayerLoop.RequestScene(name, false);
        }

        // Resources.Load(path) calls load once (objects it creates are assets: outside the scene, no messages) and keeps the result.
        public static void RegisterResource(string path, Func<Object> load)
        {
            Resources.Register(path, load);
        }

        // Runs build with every GameObject it creates marked as an asset (a prefab): not in the scene, found by no Find,
        // sent no messages until instantiated.
        public static T BuildAsset<T>(Func<T> build) where T : Object
        {
            PlayerLoop.s_BuildingAsset++;
            try
            {
                return build();
            }
            finally
            {
                PlayerLoop.s_BuildingAsset--;
            }
        }

        // One player-loop frame: pending Start()s, Update, coroutines, Invoke timers, animators, LateUpdate, OnGUI,
        // end of frame, deferred Destroy, pending scene loads.
        public static void Frame(float deltaTime)
        {
            PlayerLoop.Frame(deltaTime);
        }

        // Input.GetKeyDown(key) / GetKey(key) are true during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.s_Pending.Add(key);
        }

        // Input.GetAxis("Mouse ScrollWheel") is delta during the next frame.
        public static void Scroll(float delta)
        {
            Input.s_PendingScroll = delta;
        }

        // The window is minimised (true) or restored (false): the behaviours hear OnApplicationPause.
        public static void ApplicationPause(bool paused)
        {
            PlayerLoop.ApplicationPause(paused);
        }

        // Current root objects of the scene (DontDestroyOnLoad ones included), in creation order.
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.m_Transform.m_Parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        // Destroys all objects and clears scenes, resources, pending work and the engine's statics.
        public static void Reset()
        {
            PlayerLoop.Clear();
            Resources.Clear();
            Time.Clear();
            Input.Clear();
            PlayerPrefs.Close();
            Screen.Clear();
            Application.Clear();
            Random.Clear();
            UnityEngine.EventSystems.EventSystem.current = null;
            s_QuitRequested = false;
        }
    }
}
