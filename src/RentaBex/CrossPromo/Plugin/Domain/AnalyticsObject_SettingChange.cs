/*
 * A typed record for a changed setting, holding the setting name with its old and new values as
 * strings under the setting, value_old and value_new header keys.
 */
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class AnalyticsObject_SettingChange : AnalyticsItem
	{
		public AnalyticsObject_SettingChange(Dictionary<string, object> headers) : base(headers)
		{
			MetricName = "setting_change";
		}

		public string Setting
		{
			get { return Headers["setting"] as string; }
			set { Headers["setting"] = value; }
		}

		public string OldValue
		{
			get { return Headers["value_old"] as string; }
			set { Headers["value_old"] = value; }
		}

		public string NewValue
		{
			get { return Headers["value_new"] as string; }
			set { Headers["value_new"] = value; }
		}
	}
}
