// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; CustomEvent prints the event to
// standard error as "Analytics: <name> key=value ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics {
	/// <summary>Unity Analytics.</summary>
	public static class Analytics {
		/// <summary>Prints the event's name and values to standard error.</summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null) {
			StringBuilder line = new StringBuilder("Analytics: ").Append(customEventName);
			if (eventData != null) {
				foreach (KeyValuePair<string, object> pair in eventData) {
					line.Append(' ').Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
				}
			}
			Console.Error.WriteLine(line.ToString());
			return AnalyticsResult.Ok;
		}
	}

	/// <summary>The result of an Analytics call.</summary>
	public enum AnalyticsResult {
		Ok
	}
}
