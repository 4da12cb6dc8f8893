// Part of the plain stand-in for the Unity engine (Application, Debug, Time, Screen, SystemInfo, Input and their enums).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// platform always returns WindowsPlayer in this stub, whereas Unity reports the platform the
    /// player actually runs on.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Application
    {
        internal static string s_PersistentDataPath;
        internal static string s_StreamingAssetsPath;
        internal static string s_LoadedLevelName = "";

        internal static void Clear()
        {
            s_LoadedLevelName = "";
        }

        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent"); }
        }

        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Always false in this stub, while Unity gives true when the code runs inside the Editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        /// <summary>
        /// Always NotReachable in this stub, whereas Unity reports the device's actual network
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        public static string loadedLevelName
        {
            get { return s_LoadedLevelName; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineHost.s_QuitRequested = true;
        }

        /// <summary>
        /// This stub only writes the URL to the host log; Unity hands it to the system, which opens
        /// it in the default browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.Log.WriteLine("OpenURL " + url);
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.RequestScene(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            PlayerLoop.RequestScene(name, true);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, while Unity gives true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        private static void Write(string prefix, object message)
        {
            EngineHost.Log.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        /// <summary>
        /// The context object is ignored in this stub; Unity uses it to highlight that object in
        /// the Editor when the message is selected.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning: ", string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Error: ", "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Error: ", message);
            }
        }
    }

    public static class Time
    {
        internal static float s_Time;
        internal static float s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_LevelLoadTime;
        internal static int s_FrameCount;
        private static float s_TimeScale = 1f;

        internal static void Clear()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_LevelLoadTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        public static float time
        {
            get { return s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        /// <summary>
        /// This stub returns the accumulated unscaled frame time from Advance, not the wall-clock
        /// time Unity measures since startup, so it only moves when frames are advanced.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return s_UnscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_Time - s_LevelLoadTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;
        private static bool s_FullScreen = true;
        private static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

        internal static void Clear()
        {
            s_Width = 1920;
            s_Height = 1080;
            s_FullScreen = true;
            s_Orientation = ScreenOrientation.LandscapeLeft;
        }

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        /// <summary>
        /// Fixed at 96 in this stub, whereas Unity reports the display's actual DPI, or 0 when it
        /// cannot be determined.
        /// </summary>
        public static float dpi
        {
            get { return 96f; }
        }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set { s_Orientation = value; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; }
        }

        /// <summary>
        /// This stub always returns the same four 16:9 modes at 60 Hz, while Unity lists the modes
        /// the monitor actually supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[] sizes = { 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
                Resolution[] result = new Resolution[sizes.Length / 2];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1], refreshRate = 60 };
                }
                return result;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop in this stub, whereas Unity reports the kind of device the player runs
        /// on.
        /// </summary>
        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        // A stable id of this machine, as Unity derives one from the hardware.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static List<KeyCode> s_Pending = new List<KeyCode>();
        private static List<KeyCode> s_Down = new List<KeyCode>();
        internal static float s_PendingScroll;
        private static float s_Scroll;

        internal static void Clear()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_PendingScroll = s_Scroll = 0f;
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.AddRange(s_Pending);
            s_Pending.Clear();
            s_Scroll = s_PendingScroll;
            s_PendingScroll = 0f;
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Scroll = 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        /// <summary>
        /// This stub gives the same answer as GetKey, true for every key queued for this frame,
        /// whereas Unity's GetKeyDown is true only on the frame the key is first pressed, and
        /// GetKey stays true while it is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        // The scroll wheel's turn of this frame (EngineHost.Scroll); no other axis is driven
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? s_Scroll : 0f;
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestScene(sceneName, false);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            PlayerLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive);
        }
    }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute
    {
    }
}
