/*
 * Base analytics event: a copied string-keyed header map, a metric name stored in it, and JSON or
 * dictionary copies of that map.
 */
using System.Collections.Generic;
using MiniJSON;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsItem
	{
		public Dictionary<string, object> Headers { get; protected set; }

		public string MetricName
		{
			get
			{
				// A missing key throws; a non-string value yields null.
				return Headers["metric_name"] as string;
			}
			protected set
			{
				Headers["metric_name"] = value;
			}
		}

		public AnalyticsItem(Dictionary<string, object> headers)
		{
			Headers = new Dictionary<string, object>(headers);
		}

		public override string ToString()
		{
			return Json.Serialize(Headers);
		}

		public virtual Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>(Headers);
		}
	}
}
