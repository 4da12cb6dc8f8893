/*
 * A typed app-launch record that sets its metric name and stores the launch method under the
 * launch_method header key.
 */
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsObject_AppBoot : AnalyticsItem
	{
		public AnalyticsObject_AppBoot(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "app_boot";
		}

		public string BootMethod
		{
			get { return Headers["launch_method"] as string; }
			set { Headers["launch_method"] = value; }
		}
	}
}
