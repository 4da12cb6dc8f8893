/*
 * Initializes the native game library at startup with the Lua data folder under StreamingAssets
 * and the processor count, then registers the save-data callback.
 */
using System.IO;
using UnityEngine;

public class FirstStartup : MonoBehaviour {
    /// <summary>
    /// Held in a static field so the delegate passed to native code stays referenced and is not
    /// garbage collected while the library may still call it.
    /// </summary>
    private static TwilightLib.SaveWorldDataDelegate s_SaveWorldDataDelegate;

    private void Awake() {
        Debug.Log("Initializing TwilightStruggleLib...");
        string dataPath = Path.Combine(Application.streamingAssetsPath, "Lua");
        Debug.Log("        dataPath = " + dataPath);
        Debug.Log("        SystemInfo.processorCount = " + SystemInfo.processorCount);
        Debug.Log("    TwilightLib.Initialize:");
        TwilightLib.Initialize(dataPath, SystemInfo.processorCount);
        Debug.Log("    TwilightLib.SetSaveDataFunc:");
        s_SaveWorldDataDelegate = TwilightStruggle.OnSaveData;
        TwilightLib.SetSaveDataFunc(s_SaveWorldDataDelegate);
        Debug.Log("    TwilightLib.SetGameOptionsListener:");
        TwilightLib.SetGameOptionsListener(null);
        Debug.Log("Initialized");
    }
}
