using UnityEngine;
using System.Runtime.InteropServices;

public class TwilightDebug
{
    private const string DLL_NAME = "TwilightLib";

    public delegate void DebugDelegate(string str);
    static DebugDelegate agd;

    [DllImport(DLL_NAME)]
    public static extern void SetDebugFunction(DebugDelegate pDebugDelegate);

    public static void Initialize()
    {
        agd = DebugCallBackFunction;
        SetDebugFunction(agd);
    }

	static void DebugCallBackFunction(string str)
	{
	}
}
