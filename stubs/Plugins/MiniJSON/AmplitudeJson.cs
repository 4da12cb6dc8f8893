/*
 * Stands in for the copy of MiniJSON that ships inside the Amplitude SDK (AmplitudeNS.MiniJSON),
 * used by AmplitudeWrapper. It writes the same JSON as MiniJSON.Json, to which it forwards.
 */
namespace AmplitudeNS.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return global::MiniJSON.Json.Serialize(obj);
        }
    }
}
