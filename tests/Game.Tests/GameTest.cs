using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test gets its own PlayerPrefs file and a fresh engine with the start's scene builders.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string prefsFile;

	protected GameTest()
	{
		prefsFile = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(prefsFile));
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		EngineHost.Reset();
		Scenes.RegisterAll();
	}

	/// <summary>Loads the first scene as the start does and lets it settle.</summary>
	protected static void StartGame()
	{
		SceneManager.LoadScene("test_garage");
		EngineHost.Run(1f);
	}

	/// <summary>A new start of the program on the same saved data.</summary>
	protected static void Restart()
	{
		EngineHost.Reset();
		Scenes.RegisterAll();
		StartGame();
	}

	/// <summary>What a typed command does in the start; returns what it printed.</summary>
	protected static string Command(string line)
	{
		StringWriter output = new StringWriter();
		Program.Execute(line, output);
		return output.ToString();
	}

	/// <summary>A button's click through the start; it must print nothing (no unknown object or method).</summary>
	protected static void Click(string line)
	{
		Assert.Equal("", Command("send " + line));
	}

	/// <summary>Runs frames until done, at most that many seconds of game time, and asserts it came.</summary>
	protected static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			EngineHost.Frame();
		Assert.True(done());
	}

	/// <summary>Types the name and password into the login panel, clicks it, and runs frames until the garage
	/// has opened the main menu (at most 5 s; a refused login shows its alert at once and opens nothing).</summary>
	protected static void Login(string name, string password)
	{
		Command("type Canvas/Login/username " + name);
		Command("type Canvas/Login/password " + password);
		Command("send Canvas/Login click");
		for (int i = 0; i < 150 && OpenWindow != "MainMenu" && !UI_Func_Controller.instance.window_alert.gameObject.activeSelf; i++)
			EngineHost.Frame();
	}

	protected static Service_PlayerData Player { get { return Service_PlayerData.instance; } }
	protected static ModeController Mc { get { return ModeController.instance; } }

	/// <summary>The name of the open (full-screen) window, or null.</summary>
	protected static string OpenWindow
	{
		get { return UI_Func_Controller.instance && UI_Func_Controller.instance.window ? UI_Func_Controller.instance.window.name : null; }
	}

	/// <summary>The text of the active Text at that path (as show prints it), or null.</summary>
	protected static string TextAt(string path)
	{
		GameObject go = Program.Find(path);
		UnityEngine.UI.Text t = go != null ? go.GetComponent<UnityEngine.UI.Text>() : null;
		return t != null ? t.text : null;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (File.Exists(prefsFile))
			File.Delete(prefsFile);
	}
}
