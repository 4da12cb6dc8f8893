/*
 * Marks the opening of a shop visit with a session ID and entry point. It uses the same
 * shop_session_id key as the shop_stop record, so the two can be paired.
 */
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsObject_ShopStart : AnalyticsItem
	{
		public AnalyticsObject_ShopStart(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "shop_start";
		}

		public string SessionID
		{
			get { return Headers["shop_session_id"] as string; }
			set { Headers["shop_session_id"] = value; }
		}

		public string EntryPoint
		{
			get { return Headers["entry_point"] as string; }
			set { Headers["entry_point"] = value; }
		}
	}
}
