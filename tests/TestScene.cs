using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game's scene the way the host does, with a fresh PlayerPrefs file, and drives it with
/// the host's commands, returning what the game printed meanwhile.
/// </summary>
public static class TestScene
{
	/// <summary>Builds and wakes the scene and runs one frame; returns what it printed.</summary>
	public static string Start(bool online = true, string prefsFile = null)
	{
		EngineLoop.Reset();
		PlayerPrefs.FilePath = prefsFile ?? NewPrefsFile();
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		// A new process would start the game's static state afresh: clear its static fields, then run
		// its static initializers again (called through IL: the runtime runs a type initializer once).
		foreach (Type type in typeof(AppInit).Assembly.GetTypes())
		{
			if ((type.Namespace != null && type.Namespace != "Normerix") || type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				DynamicMethod rerun = new DynamicMethod("rerun", null, null, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
		return Capture(() =>
		{
			SceneBuilder.Build();
			EngineLoop.RunFrame();
		});
	}

	/// <summary>The main scene's ECS registry.</summary>
	public static Scene Scene
	{
		get { return (Scene)typeof(AppInit).GetField("mScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SceneBuilder.Get<AppInit>()); }
	}

	public static void AssertNoException(string output)
	{
		Assert.DoesNotContain("Exception:", output);
	}

	/// <summary>A private instance field of the game's object.</summary>
	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	public static string NewPrefsFile()
	{
		return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	/// <summary>Runs host commands (tap, wait 2, click Type.Method arg, back, screen …); returns the output.</summary>
	public static string Run(params string[] commands)
	{
		return Capture(() =>
		{
			foreach (string command in commands)
			{
				Commands.Run(command);
			}
		});
	}

	private static string Capture(Action action)
	{
		TextWriter previous = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(previous);
		}
		return output.ToString();
	}
}
