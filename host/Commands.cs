using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's commands, one a line: tap, hold SECONDS, wait SECONDS, back, click Type.Method [arg],
/// screen, quit. Frames run at 60 per second.
/// </summary>
public static class Commands
{
	/// <summary>Runs one command line; false when the program should end.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		try
		{
			switch (words[0])
			{
				case "tap":
					Touch(TouchPhase.Began);
					Touch(TouchPhase.Ended);
					break;
				case "hold":
					Touch(TouchPhase.Began);
					for (int i = Mathf.RoundToInt(Seconds(words[1]) * 60); i > 0; i--)
					{
						Touch(TouchPhase.Stationary);
					}
					Touch(TouchPhase.Ended);
					break;
				case "wait":
					EngineLoop.RunSeconds(Seconds(words[1]));
					break;
				case "back":
					Input.PressKey(KeyCode.Escape);
					EngineLoop.RunFrame();
					break;
				case "click":
					Click(words[1], words.Length > 2 ? words[2] : null);
					EngineLoop.RunFrame();
					break;
				case "screen":
					PrintScreen();
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
		}
		return !Application.QuitRequested;
	}

	private static float Seconds(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>One frame with the finger at the middle of the screen in the given phase.</summary>
	private static void Touch(TouchPhase phase)
	{
		Input.SetTouch(phase, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Calls the method on the scene's component of that type (the active one if several), as a
	/// button's persistent onClick does; a non-public method is what a button wired in code calls.
	/// </summary>
	private static void Click(string target, string argument)
	{
		int dot = target.LastIndexOf('.');
		Type type = typeof(AppInit).Assembly.GetType(target.Substring(0, dot), true);
		Component component = SceneBuilder.FindAll(type).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).First();
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (argument == null ? 0 : 1))
			.OrderBy(m => m.IsPublic ? 0 : 1).First();
		object[] arguments = argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
		try
		{
			method.Invoke(component, arguments);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	private static object Convert(string value, Type type)
	{
		return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The game state, the open popups, the coins, what stands in the world and the text of the active labels.</summary>
	private static void PrintScreen()
	{
		var states = (IEnumerable)typeof(GameStateManager).GetField("mStateStack", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		var popups = (IEnumerable)typeof(PopupManager).GetField("mPopupStack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PopupManager.Instance);
		Console.WriteLine("state: " + string.Join(" > ", states.Cast<object>()));
		Console.WriteLine("popups: " + string.Join(" > ", popups.Cast<object>()));
		Console.WriteLine("coins: " + CoinManager.Instance.TotalCoins);
		Console.WriteLine("world: " + string.Join(", ", Enumerable.Range(0, SceneBuilder.World.childCount).Select(SceneBuilder.World.GetChild).Where(t => t.gameObject.activeInHierarchy)
			.Select(t => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00})", t.name.Replace("(Clone)", ""), t.position.x, t.position.y))));
		foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				Console.WriteLine("  " + label.name + ": " + label.text.Replace('\n', ' '));
			}
		}
	}
}
