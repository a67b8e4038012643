// Base of the tests: each test starts the game through the host's own scene and player loop,
// with its settings (PlayerPrefs) in a folder of its own and the store stand-in unpaid.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	protected GameHost host;

	protected GameTest()
	{
		OuyaSDK.testReset();
	}

	/// <summary>Starts the game (again, with the saved settings) and runs it until the main menu is up.</summary>
	protected GameManager StartGame(int seed = 0)
	{
		PlayerPrefs.Folder = prefsFolder;
		host = new GameHost(output, seed);
		host.Frames(10);
		Assert.True(GameManager.loadingComplete);
		return host.game;
	}

	/// <summary>Saves levels 1 to last as unlocked, as after winning the ones before, for the next start.</summary>
	protected void Save_Unlocked_Levels(int last)
	{
		PlayerPrefs.Folder = prefsFolder;
		for (int i = 1; i <= last; i++)
			PlayerPrefs.SetInt("gameLevel" + i, 1);
		PlayerPrefs.Save();
	}

	/// <summary>Runs script lines through the host, then returns what is on screen.</summary>
	protected string Run(params string[] lines)
	{
		foreach (string line in lines)
			host.Execute(line);
		return host.Screen();
	}

	public void Dispose()
	{
		if (Directory.Exists(prefsFolder))
			Directory.Delete(prefsFolder, true);
	}
}
