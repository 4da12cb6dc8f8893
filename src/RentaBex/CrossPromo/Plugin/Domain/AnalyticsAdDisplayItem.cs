/*
 * Describes one ad display as an analytics event, storing every field in the inherited Headers
 * dictionary under fixed keys so the whole event can be copied or serialized as one map.
 */
using System.Collections.Generic;
using MiniJSON;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    public class AnalyticsAdDisplayItem : AnalyticsItem
    {
        public enum AdTypes
        {
            Banner,
            Interstitial,
            Video
        }

        private AdTypes _adType;
        public AdTypes AdType
        {
            get { return _adType; }
            set
            {
                _adType = value;
                // Writes the lower-cased enum name, e.g. Interstitial becomes "interstitial"; the
                // AdType getter reads the private field, not this header.
                Headers["ad_type"] = GetTypeName();
            }
        }

        public bool IsSkippable
        {
            get
            {
                // Throws if the key was never set or holds anything but a boxed bool; the same
                // holds for the other getters and their types.
                return (bool)Headers["is_skippable"];
            }
            set
            {
                Headers["is_skippable"] = value;
            }
        }

        public bool IsSkipped
        {
            get
            {
                return (bool)Headers["is_skipped"];
            }
            set
            {
                Headers["is_skipped"] = value;
            }
        }

        public float Time
        {
            get
            {
                return (float)Headers["time_sec"];
            }
            set
            {
                Headers["time_sec"] = value;
            }
        }

        public AnalyticsAdDisplayItem(Dictionary<string, object> headers) : base(headers)
        {
            // Set after the base copies the headers, so it overrides any metric_name passed in.
            MetricName = "ad_display";
        }

        private string GetTypeName()
        {
            return System.Enum.GetName(typeof(AdTypes), AdType).ToLower();
        }

        public override Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>(Headers);
        }
    }
}
