using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host as a player would, each test in its own data folder.
public static class TestGame
{
	public static void Start()
	{
		Engine.Reset();
		// A fresh folder under the temp path for each test, so no save from another test is
		// loaded.
		HostSettings.DataFolder = Path.Combine(Path.GetTempPath(), "bingo_tests", Guid.NewGuid().ToString("N"));
		Restart();
	}

	// a new start on the same data folder
	public static void Restart()
	{
		Engine.Reset();
		Program.Start();
	}

	public static T Screen<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static void Click(string name)
	{
		// The step after the click lets its handlers run before the test reads the result.
		Assert.True(Engine.Click(name), "no object named " + name);
		Engine.Step();
	}
}
