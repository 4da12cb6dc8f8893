/*
 * Stands in for the Amplitude Unity SDK's singleton (global class Amplitude). The scripts only
 * switch its logging on (ThirdPartyInit); the events themselves go through the project's own
 * AmplitudeWrapper, so this holds no events and sends nothing.
 */
public class Amplitude
{
    private static Amplitude s_instance;

    public static Amplitude Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new Amplitude();
            return s_instance;
        }
    }

    public bool logging;
}
