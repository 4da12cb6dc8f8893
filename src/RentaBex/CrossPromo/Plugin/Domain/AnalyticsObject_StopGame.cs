/*
 * Describes a match end, mapping each typed property to one key of the shared headers dictionary.
 * The match_session_id key and the player counts repeat those of start_game for the same match,
 * while end reason, result, turn count, score and active time appear only here.
 */
using System.Collections.Generic;
using System;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    public class AnalyticsObject_StopGame : AnalyticsItem
    {
        public AnalyticsObject_StopGame(Dictionary<string, object> headers) : base(headers)
        {
            MetricName = "stop_game";
        }

        public string MatchId
        {
            get { return Headers["match_session_id"] as string; }
            set { Headers["match_session_id"] = value; }
        }

        public float ActiveTime
        {
            // The getter unboxes straight to float, so a double stored under time_active_sec
            // throws; this setter always stores a float.
            get { return (float)Headers["time_active_sec"]; }
            // Rounded to three decimals before storing, so 95.12349 becomes 95.123.
            set { Headers["time_active_sec"] = (float)Math.Round(value, 3); }
        }

        public int HumanCount
        {
            get { return (int)Headers["player_count_human"]; }
            set { Headers["player_count_human"] = value; }
        }

        public int AICount
        {
            get { return (int)Headers["player_count_ai"]; }
            set { Headers["player_count_ai"] = value; }
        }

        public string EndMethod
        {
            // EndMethod is stored under end_reason.
            get { return Headers["end_reason"] as string; }
            set { Headers["end_reason"] = value; }
        }

        public string PlayerResult
        {
            get { return Headers["player_result"] as string; }
            set { Headers["player_result"] = value; }
        }

        public bool bIsOnline
        {
            // Unboxing to bool throws if the key holds null or a non-bool value.
            get { return (bool)Headers["is_online"]; }
            set { Headers["is_online"] = value; }
        }

        public string GameType
        {
            get { return Headers["mode"] as string; }
            set { Headers["mode"] = value; }
        }

        public string MatchType
        {
            get { return Headers["match_type"] as string; }
            set { Headers["match_type"] = value; }
        }

        public int Turn
        {
            get { return (int)Headers["turn_count"]; }
            set { Headers["turn_count"] = value; }
        }

        public string PlayerFaction
        {
            get { return Headers["player_faction"] as string; }
            set { Headers["player_faction"] = value; }
        }

        public string Score
        {
            // Score is kept as a string under player_score, unlike the numeric counts.
            get { return Headers["player_score"] as string; }
            set { Headers["player_score"] = value; }
        }
    }
}
