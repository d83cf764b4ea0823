using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's commands, one a line: tap, hold SECONDS, wait SECONDS, back, click Type.Method [arg],
/// swipe left|right, screen, pause, resume, quit. Frames run at 60 per second.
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
				case "swipe":
					Swipe(words[1] == "left" ? -1 : words[1] == "right" ? 1 : throw new ArgumentException("left or right"));
					break;
				case "pause":
					EngineLoop.ApplicationPause(true);
					break;
				case "resume":
					EngineLoop.ApplicationPause(false);
					TabTale.Plugins.PSDK.PsdkEventSystem.Instance.RaiseResume();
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
	/// What a touch on the showing screen does, on a showing component of that game type: presses the
	/// button or sets the toggle that the scene wired to that handler, or sets the toggle held in that
	/// field; calls another public handler (named as the code names them: On…Click…, On…Toggle,
	/// On…Tap…; no other method, no property accessor), as a button's persistent onClick does; or
	/// presses the button that the code wired to that non-public method with that argument (the value
	/// its listener captured, as the level and skin cells do). A button or toggle is pressed only while
	/// it shows and is interactable. Anything else is refused.
	/// </summary>
	private static void Click(string target, string argument)
	{
		int dot = target.LastIndexOf('.');
		string name = target.Substring(dot + 1);
		Type type = typeof(AppInit).Assembly.GetType(target.Substring(0, dot), true);
		Component component = SceneBuilder.IsGameType(type) ? SceneBuilder.FindAll(type).FirstOrDefault(IsShowing) : null;
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
			.FirstOrDefault(m => m.Name == name && !m.IsSpecialName && m.GetParameters().Length == (argument == null ? 0 : 1));
		object value = method != null && argument != null ? Convert(argument, method.GetParameters()[0].ParameterType) : null;
		Selectable control = component == null ? null
			: SceneBuilder.Control(component, name) ?? type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(component) as Toggle;
		Action press = component == null ? null
			: control != null ? Press(control, argument)
			: method == null ? null
			: method.IsPublic && Regex.IsMatch(name, "^On.*(Click|Toggle|Tap)") ? () => method.Invoke(component, value == null ? null : new[] { value })
			: Press(WiredButton(method, value), argument);
		if (press == null)
		{
			Console.WriteLine("refused: " + target + " is no button or toggle on the showing screen");
			return;
		}
		try
		{
			press();
		}
		catch (Exception e)
		{
			Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
		}
	}

	/// <summary>Whether a touch reaches the component: it is active and, while the popups' mask covers the screen, on the top popup (the one popup root that is active).</summary>
	private static bool IsShowing(Component component)
	{
		Transform root = component.transform;
		while (root.parent != null)
		{
			root = root.parent;
		}
		var popups = (GameObject[])typeof(PopupManager).GetField("mPopups", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PopupManager.Instance);
		return component.gameObject.activeInHierarchy && (!EventSystem.current.IsPointerOverGameObject(-1) || popups.Contains(root.gameObject));
	}

	/// <summary>Presses a button or sets a toggle to the argument, while it shows and is interactable; else null.</summary>
	private static Action Press(Selectable control, string argument)
	{
		if (control == null || !control.gameObject.activeInHierarchy || !control.interactable)
		{
			return null;
		}
		Toggle toggle = control as Toggle;
		if (toggle == null)
		{
			return ((Button)control).onClick.Invoke;
		}
		bool isOn = bool.Parse(argument);
		return () => toggle.isOn = isOn;
	}

	/// <summary>The first active button with a listener whose body calls the method and which captured the value.</summary>
	private static Button WiredButton(MethodInfo method, object value)
	{
		FieldInfo listeners = typeof(UnityEvent).GetField("mListeners", BindingFlags.Instance | BindingFlags.NonPublic);
		return UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => ((List<UnityAction>)listeners.GetValue(b.onClick))
			.Any(l => Calls(l.Method, method) && l.Target.GetType().GetFields().Any(f => Equals(f.GetValue(l.Target), value))));
	}

	/// <summary>Whether the method's token appears in the listener's IL (the call).</summary>
	private static bool Calls(MethodInfo listener, MethodInfo method)
	{
		byte[] il = listener.GetMethodBody().GetILAsByteArray();
		return Enumerable.Range(0, System.Math.Max(0, il.Length - 3)).Any(i => BitConverter.ToInt32(il, i) == method.MetadataToken);
	}

	/// <summary>
	/// A quick horizontal drag across the middle of the screen (a quarter of its width in six frames,
	/// the finger still moving as it lifts), sent as the engine sends drags to the drag handlers of the
	/// showing game object that takes drags: begin and drag, drag on each frame, end; then the 0.4
	/// seconds before a finger swipes again.
	/// </summary>
	private static void Swipe(int direction)
	{
		Component dragged = SceneBuilder.FindAll(typeof(IDragHandler)).FirstOrDefault(c => SceneBuilder.IsGameType(c.GetType()) && IsShowing(c));
		if (dragged == null)
		{
			Console.WriteLine("refused: nothing on the showing screen takes a drag");
			return;
		}
		Component[] handlers = dragged.GetComponents<Component>();
		var pointer = new PointerEventData { delta = new Vector2(direction * Screen.width / 24f, 0) };
		foreach (IBeginDragHandler handler in handlers.OfType<IBeginDragHandler>())
		{
			handler.OnBeginDrag(pointer);
		}
		for (int frame = 0; frame < 6; frame++)
		{
			foreach (IDragHandler handler in handlers.OfType<IDragHandler>())
			{
				handler.OnDrag(pointer);
			}
			EngineLoop.RunFrame();
		}
		foreach (IEndDragHandler handler in handlers.OfType<IEndDragHandler>())
		{
			handler.OnEndDrag(pointer);
		}
		EngineLoop.RunSeconds(0.4f);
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
		foreach (PageIndicatorView indicator in UnityEngine.Object.FindObjectsOfType<PageIndicatorView>())
		{
			object on = typeof(PageIndicatorView).GetField("mIndicatorOn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(indicator);
			Transform dots = indicator.transform;
			Console.WriteLine("page: " + (Enumerable.Range(0, dots.childCount).Select(i => (object)dots.GetChild(i).GetComponent<Image>().sprite).ToList().IndexOf(on) + 1) + "/" + dots.childCount);
		}
		foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				Console.WriteLine("  " + label.name + ": " + label.text.Replace('\n', ' '));
			}
		}
	}
}
