/*
 * Passes the native TwilightLib library's debug text to a managed callback, which Initialize
 * registers; the static field keeps that delegate reachable.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class TwilightDebug
{
    private const string DLL_NAME = "TwilightLib";

    public delegate void DebugDelegate(string str);
    static DebugDelegate s_DebugDelegate;

    [DllImport(DLL_NAME)]
    public static extern void SetDebugFunction(DebugDelegate pDebugDelegate);

    public static void Initialize()
    {
        s_DebugDelegate = DebugCallBackFunction;
        SetDebugFunction(s_DebugDelegate);
    }

	static void DebugCallBackFunction(string str)
	{
	}
}
