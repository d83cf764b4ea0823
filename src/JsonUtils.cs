/*
 * Builds a JSON-like object string, recursing into nested Dictionary<string, object> values and
 * quoting every other value's ToString(). For example, {a: 1} gives { "a": "1" }, and an empty
 * dictionary gives "{  }".
 */
using System.Collections.Generic;
using System.Text;

public static class JsonUtils
{
	public static string ToJsonString(Dictionary<string, object> parameters)
	{
		StringBuilder json = new StringBuilder();
		var parametersEnumerator = parameters.GetEnumerator();
		
		json.Append("{ ");
		if (parametersEnumerator.MoveNext())
		{
			while(true)
			{
				json.Append("\"");
				json.Append(parametersEnumerator.Current.Key);
				json.Append("\": ");

				if (parametersEnumerator.Current.Value.GetType() == typeof(Dictionary<string, object>))
				{
					json.Append(ToJsonString(parametersEnumerator.Current.Value as Dictionary<string, object>));
				}
				else
				{
					json.Append("\"");
					json.Append(parametersEnumerator.Current.Value);
					json.Append("\"");
				}

				// The separator is written only when another entry follows, so there is never a
				// trailing comma.
				if (parametersEnumerator.MoveNext())
				{
					json.Append(", ");
				}
				else
				{
					break;
				}
			}
		}
		json.Append(" }");

		return json.ToString();
	}
}
