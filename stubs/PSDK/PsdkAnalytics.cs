// Stand-in for the game's SDK (PSDK), written from the game's calls: analytics and the A/B
// engagement request.
// Output format, one line per logged event on standard output (a run is read through these lines):
//     [analytics] <eventName> {<key>=<value>, <key>=<value>, ...}
// Keys in the order the game added them; values formatted with the invariant culture (bools as
// True/False, enums by name, null as empty); no parameters gives {}.
// An engagement request is accepted and completes in the next frame with an empty response or,
// when the environment variable GAME_ENGAGEMENT_GROUP names a group, with an answer that puts the
// player in that group (parameters.normerixVersion; variant "variant<group>"; not cached).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TabTale.Plugins.PSDK
{
	public interface IPsdkAnalytics
	{
		void LogEvent(long targets, string eventName, Dictionary<string, object> eventParams, bool timed);
		bool RequestEngagement(string decisionPoint, Dictionary<string, object> parameters);
	}

	internal class PsdkAnalytics : IPsdkAnalytics
	{
		public void LogEvent(long targets, string eventName, Dictionary<string, object> eventParams, bool timed)
		{
			IEnumerable<string> pairs = (eventParams ?? new Dictionary<string, object>())
				.Select(pair => pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			Console.WriteLine("[analytics] " + eventName + " {" + string.Join(", ", pairs) + "}");
		}

		public bool RequestEngagement(string decisionPoint, Dictionary<string, object> parameters)
		{
			PsdkUtils.Print("requestEngagement " + decisionPoint);
			string group = Environment.GetEnvironmentVariable("GAME_ENGAGEMENT_GROUP");
			Dictionary<string, object> response = new Dictionary<string, object>();
			if (!string.IsNullOrEmpty(group))
			{
				response["parameters"] = new Dictionary<string, object> { { "normerixVersion", group } };
				response["eventParams"] = new Dictionary<string, object> { { "responseVariantName", "variant" + group } };
				response["isCachedResponse"] = false;
			}
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseEngagementComplete(decisionPoint, response));
			return true;
		}
	}
}
