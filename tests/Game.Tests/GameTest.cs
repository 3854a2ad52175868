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

	/// <summary>Play (main menu, or another screen's button) with a 15 s lobby and a battle of that length;
	/// returns once the lobby is open.</summary>
	protected static void Play(float battleSeconds, string button = "MainMenu click_Play")
	{
		Service_AccountManager.instance.isIgnoreVersion = true;
		Service_Balance.instance.time_CapturePoint = battleSeconds;
		Click(button);
		Until(() => UI_Vis_Lobby.instance != null, 5f);
	}

	protected static void ToBattle()
	{
		Until(() => Mc.isBattle && Mc.myCar != null, 20f);
	}

	/// <summary>Ends the battle now with these team scores (the points stop scoring).</summary>
	protected static void EndBattle(int team1, int team2)
	{
		foreach (PointCapture p in ModeScene.instance.points)
			p.isCanCheck = false;
		Mc.pointTeam_1 = team1;
		Mc.pointTeam_2 = team2;
		Mc.battleTimer = 0.01f;
	}

	// Car_4 crafted from the main menu's recommendation, then put into slot 1 from the garage.
	protected static void CraftCar4()
	{
		Click("MainMenu click_Recommend");
		Click("CarInfo click_Craft");
	}

	protected static void SlotCar4()
	{
		CraftCar4();
		Click("MainMenu click_openWindow Cars");
		Click("Cars/slot_1 click_ChangeCarInSlot");
		Click("CraftStock click_Item 0");
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (File.Exists(prefsFile))
			File.Delete(prefsFile);
	}
}
