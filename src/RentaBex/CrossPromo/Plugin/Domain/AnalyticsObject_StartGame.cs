/*
 * Describes a match start, with each typed property reading and writing one key of the shared
 * headers dictionary. The match_session_id key matches the stop_game record, so the start and end
 * of a match can be paired.
 */
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    public class AnalyticsObject_StartGame : AnalyticsItem
    {
        public AnalyticsObject_StartGame(Dictionary<string, object> headers) : base(headers)
        {
            MetricName = "start_game";
        }

        public string MatchId
        {
            get { return Headers["match_session_id"] as string; }
            set { Headers["match_session_id"] = value; }
        }

        public int HumanCount
        {
            // The unboxing cast needs a boxed int under this key; a long or double stored there
            // throws InvalidCastException.
            get { return (int)Headers["player_count_human"]; }
            set { Headers["player_count_human"] = value; }
        }

        public int AICount
        {
            get { return (int)Headers["player_count_ai"]; }
            set { Headers["player_count_ai"] = value; }
        }

        public string LaunchMethod
        {
            // Shares the launch_method key with the app_boot record.
            get { return Headers["launch_method"] as string; }
            set { Headers["launch_method"] = value; }
        }

        public bool bIsOnline
        {
            get { return (bool)Headers["is_online"]; }
            set { Headers["is_online"] = value; }
        }

        public string GameType
        {
            // GameType is stored under the key mode.
            get { return Headers["mode"] as string; }
            set { Headers["mode"] = value; }
        }

        public string MatchType
        {
            get { return Headers["match_type"] as string; }
            set { Headers["match_type"] = value; }
        }

        public string PlayerFaction
        {
            get { return Headers["player_faction"] as string; }
            set { Headers["player_faction"] = value; }
        }

        public string Handicap
        {
            get { return Headers["handicap"] as string; }
            set { Headers["handicap"] = value; }
        }
    }
}
