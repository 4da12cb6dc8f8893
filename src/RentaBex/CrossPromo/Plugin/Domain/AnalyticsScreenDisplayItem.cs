/*
 * Describes a screen view as an analytics event; navigation fields live in Headers, while the
 * product, context and per-context count stay outside it and are merged in only by ToDictionary.
 */
using System.Collections.Generic;
using TorsaNix.RestApi;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    public class AnalyticsScreenDisplayItem : AnalyticsItem
    {
        public string ScreenPrevious
        {
            get
            {
                return Headers["screen_previous"] as string;
            }
            set
            {
                Headers["screen_previous"] = value;
            }
        }

        public string ScreenCurrent
        {
            get
            {
                return Headers["screen_current"] as string;
            }
            set
            {
                Headers["screen_current"] = value;
            }
        }

        public uint ScreenCount
        {
            get
            {
                // The getter unboxes to uint, so a value stored as int or another numeric type
                // throws.
                return (uint)Headers["screen_count"];
            }
            set
            {
                Headers["screen_count"] = value;
            }
        }
        
        public string ScreenPreviousNavAction
        {
            get
            {
                return Headers["screen_previous_nav_action"] as string;
            }
            set
            {
                Headers["screen_previous_nav_action"] = value;
            }
        }
        
        public float TimeScreenPreviousSec
        {
            get
            {
                return (float)Headers["time_screen_previous_sec"];
            }
            set
            {
                Headers["time_screen_previous_sec"] = value;
            }
        }

		public ShowcaseProduct Product { get; set; }
        public string Context { get; set; }
        public uint ScreenCountContext { get; set; }
        
        public AnalyticsScreenDisplayItem(Dictionary<string, object> headers) : base(headers)
        {
            MetricName = "screen_display";
            // Defaults the current screen to "not_applicable" so the key is present even when
            // never set; this overrides any value passed in the headers.
            ScreenCurrent = "not_applicable";
        }

		public override Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> headers = new Dictionary<string, object>(Headers);

			if (Product != null)
			{
				// Add throws if the headers already hold product_name, including one passed to the
				// constructor.
				headers.Add("product_name", Product.Name);
			}

            if (Context != null)
            {
                headers.Add("context", Context);
                // The count is sent only alongside a context; e.g. Context "shop" with count 3
                // adds context "shop" and screen_count_context 3, while a null Context drops both.
                headers.Add("screen_count_context", ScreenCountContext);
            }
            return headers;
		}
	}
}
