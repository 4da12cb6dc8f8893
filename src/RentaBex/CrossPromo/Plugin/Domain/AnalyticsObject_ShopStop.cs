/*
 * Closes a shop visit under the same shop_session_id key as shop_start, recording whether a
 * purchase happened and how long the shop was active.
 */
using System.Collections.Generic;
using System;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsObject_ShopStop : AnalyticsItem
	{
		public AnalyticsObject_ShopStop(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "shop_stop";
		}

		public string SessionID
		{
			get { return Headers["shop_session_id"] as string; }
			set { Headers["shop_session_id"] = value; }
		}

		public bool DidPurchase
		{
			get { return (bool)Headers["did_purchase"]; }
			set { Headers["did_purchase"] = value; }
		}

		public float ActiveTime
		{
			get { return (float)Headers["time_active_sec"]; }
			// Stored rounded to three decimals, so 12.34567 becomes 12.346.
			set { Headers["time_active_sec"] = (float)Math.Round(value, 3); }
		}
	}
}
