/*
 * Stands in for the Android Native plug-in's Google Play Games connection (global namespace), used
 * by Achievements_Android. There are no Google Play services here: State stays
 * STATE_DISCONNECTED, and Connect reports a failed connection to ActionConnectionResultReceived.
 */
using System;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
    public string code;
}

public class GooglePlayConnection
{
    private static GooglePlayConnection s_instance;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public static GooglePlayConnection Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new GooglePlayConnection();
            return s_instance;
        }
    }

    public static GPConnectionState State
    {
        get { return GPConnectionState.STATE_DISCONNECTED; }
    }

    public void Connect()
    {
        var result = new GooglePlayConnectionResult();
        result.IsSuccess = false;
        result.code = "SERVICE_MISSING";
        if (ActionConnectionResultReceived != null)
            ActionConnectionResultReceived(result);
    }
}
