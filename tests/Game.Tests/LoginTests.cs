/*
 * Tests login and account persistence by driving the real game through the GameTest helpers, then
 * reading UI text by object path and the static player state. Most tests call StartGame and Login
 * first. Restart followed by a second Login checks what survives between runs: anything changed
 * before the restart must come back after it. Some tests step EngineHost frame by frame to pin
 * down when the account manager becomes initialised. Other tests load test_garage again to check
 * that the services are not duplicated.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Logging in and keeping the player's data: the login panel of test_garage, the local accounts of
/// Service_AccountManager, and the garage that opens by itself after login.
/// </summary>
public class LoginTests : GameTest
{
	/// <summary>
	/// Reads the defaults of a fresh account from the live account manager, so the expected header
	/// values follow the service's configuration instead of hard-coded numbers.
	/// </summary>
	static Service_AccountManager.Account NewAccount { get { return Service_AccountManager.instance.newAccount; } }

	[Fact]
	public void FirstLoginCreatesTheAccountAndTheGarageOpensTheMainMenu()
	{
		StartGame();
		Login("alice", "secret");

		Assert.Equal("MainMenu", OpenWindow);
		Assert.True(PhotonNetwork.connectedAndReady);
		Assert.Null(GameObject.Find("Canvas/Login"));
		Assert.Equal("alice", TextAt("Canvas/Header/txt_Name"));
		Assert.Equal("1", TextAt("Canvas/Header/txt_Level"));
		// The header shows the currencies as plain integers, so a new account's SC and GC must
		// appear exactly as the configured defaults.
		Assert.Equal("" + NewAccount.SC, TextAt("Canvas/Header/txt_SC"));
		Assert.Equal("" + NewAccount.GC, TextAt("Canvas/Header/txt_GC"));
		Assert.Equal("Car_1", Player.car_curr);
		Assert.NotNull(Service_Garage.instance.carCurrSetup);
	}

	[Fact]
	public void ASecondRunLogsIntoTheSameAccount()
	{
		StartGame();
		Login("alice", "secret");
		string id = Player.playfabID;
		Assert.True(Service_AccountManager.instance.subVC(30, "GC"));

		Restart();
		Login("alice", "secret");

		Assert.Equal("MainMenu", OpenWindow);
		Assert.Equal(id, Player.playfabID);
		Assert.Equal("" + (NewAccount.GC - 30), TextAt("Canvas/Header/txt_GC"));
	}

	[Fact]
	public void AWrongPasswordShowsAnAlertAndNoMenu()
	{
		StartGame();
		Login("alice", "secret");
		Restart();
		// The first run created the account, so the same name with another password must be
		// refused rather than create a second account.
		Login("alice", "guess");

		Assert.Equal("Неверный пароль!", TextAt("Canvas/Alert/txt"));
		Assert.Null(OpenWindow);
		// A refused login leaves isInit false, and the login panel stays on screen.
		Assert.False(Service_AccountManager.instance.isInit);
		Assert.NotNull(GameObject.Find("Canvas/Login"));
	}

	[Fact]
	public void AnEmptyNameShowsAnAlertAndNoMenu()
	{
		StartGame();
		Login("", "secret");

		Assert.Equal("Введите имя и пароль!", TextAt("Canvas/Alert/txt"));
		Assert.Null(OpenWindow);
		// No account entry may be stored under the key that the empty name would give.
		Assert.False(PlayerPrefs.HasKey("account_"));
	}

	[Fact]
	public void ReturningToTheGarageKeepsOneOfEachServiceAndOpensTheMainMenuAgain()
	{
		StartGame();
		Login("alice", "secret");

		// Reloading the garage after login must not leave a second copy of any service, and it
		// must skip the login panel and reopen the main menu.
		SceneManager.LoadScene("test_garage");
		EngineHost.Run(1f);

		Assert.Single(Object.FindObjectsOfType<Service_AccountManager>());
		Assert.Single(Object.FindObjectsOfType<Service_PlayerData>());
		Assert.Single(Object.FindObjectsOfType<Service_Balance>());
		Assert.Single(Object.FindObjectsOfType<Service_Editor_Cars>());
		Assert.Single(Object.FindObjectsOfType<UpdateController>());
		Assert.Equal("MainMenu", OpenWindow);
		Assert.Null(GameObject.Find("Canvas/Login"));
		Assert.Equal("alice", TextAt("Canvas/Header/txt_Name"));
	}

	[Fact]
	public void LoginWaitsForTheCataloguesBeforeLoadingThePlayer()
	{
		SceneManager.LoadScene("test_garage"); // no frame yet: the catalogues set their instance in Start
		// Login is called before any frame has run, so it cannot load the player yet and must wait
		// for the catalogues.
		Service_AccountManager.instance.login("alice", "secret");
		Assert.False(Service_AccountManager.instance.isInit);

		// The test expects two frames to be enough for the waiting login to finish and load the
		// player.
		EngineHost.Frame();
		EngineHost.Frame();

		Assert.True(Service_AccountManager.instance.isInit);
		Assert.Equal("Car_1", Player.car_curr);
	}

	[Fact]
	public void SavedPartsComeBackOnTheNextLogin()
	{
		StartGame();
		Login("alice", "secret");
		Player.addCar("Car_2", true, false);
		Player.addCarToSlot("Car_2", 1, false);
		Player.addWeapon("Weapon_5", true, false);
		Player.addSkin("Skin_Car_2", false, true);
		Player.changeAvatar("Ava_1", false);
		Player.crates_Data[0].startOpen();
		Player.stat[5] = 3;
		Player.changeQuest(Player.quests_Data[0].questItem.id, 2, false);
		string quest = Player.quests_Data[0].questItem.id;
		long crateTime = Player.crates_Data[0].crateTime;
		// Passing true for all ten flags writes every saved section, so each change made above can
		// be checked after the restart.
		Service_AccountManager.instance.savePlayerData(true, true, true, true, true, true, true, true, true, true);

		Restart();
		Login("alice", "secret");

		Car_Info car = Player.getCarByID("Car_2");
		Assert.True(car.isCrafted);
		Assert.Equal(1, car.slot);
		Assert.True(Player.getWeaponByID("Weapon_5").isCrafted);
		Assert.Equal(3, Player.getSkinByID("Skin_Car_2").skinState);
		Assert.Equal("Ava_1", Player.getCurrAvatar().avatarID);
		// A crate that started opening comes back in state 3, and its stored time must be the same
		// value, not reset by the login.
		Assert.Equal(3, Player.crates_Data[0].crateState);
		Assert.Equal(crateTime, Player.crates_Data[0].crateTime);
		Assert.Equal(3, Player.stat[5]);
		Assert.Equal(2, Player.getQuestByID(quest).count_Curr);
	}

	[Fact]
	public void TimeTextIsADashOnceTheTimeHasPassed()
	{
		long now = Service_AccountManager.timeCurrent;

		// A time at or before now gives a dash. Later times split into two units, larger first:
		// 90000 ms becomes 1 minute 30 seconds, and 7200000 ms becomes 2 hours 0 minutes.
		Assert.Equal("-", Service_AccountManager.getTimeText(now, false));
		Assert.Equal("-", Service_AccountManager.getTimeText(now - 5000, false));
		Assert.Equal("1м. 30с.", Service_AccountManager.getTimeText(now + 90000, false));
		Assert.Equal("2ч. 0м.", Service_AccountManager.getTimeText(now + 7200000, false));
	}
}
