using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs the start as a user would: a scene, then commands, reading what it prints. Each test starts
/// from empty PlayerPrefs and fresh singletons.
/// </summary>
public abstract class PlayerTest
{
	private StringWriter output;

	protected PlayerTest()
	{
		PlayerPrefs.DeleteAll();
	}

	protected void Start(string scene)
	{
		foreach (Type type in new[] { typeof(SoundManager), typeof(AchievementManager) })
		{
			type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		output = new StringWriter();
		Console.SetOut(output);
		Player.Boot(scene);
	}

	/// <summary>
	/// Runs the commands and gives what they printed.
	/// </summary>
	protected string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
		{
			Player.Command(command);
		}
		return output.ToString();
	}

	protected static T Find<T>(string name) where T : Component
	{
		return Engine.Objects.First(o => o.name == name).GetComponent<T>();
	}
}
