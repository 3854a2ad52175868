/*
 * Checks the garage menus by sending the commands their buttons send and then reading back texts,
 * window names and Player state, starting each test logged in on a fresh account. Window handling
 * comes from UI_Func_Controller: OpenWindow is its full-screen window, popups sit over it, and
 * windowsListName records the windows opened. Several tests set Player fields directly, such as
 * stats, a level or quest progress, and then open the window that reads them. The name and
 * settings tests restart to show that the values persist.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus of the garage: main menu, profile, settings, language, daily tasks, new level,
/// reminders, and the window rules of UI_Func_Controller they rest on. Clicks are sent as the buttons send them.
/// </summary>
public class GarageMenuTests : GameTest
{
	public GarageMenuTests()
	{
		StartGame();
		Login("alice", "secret");
	}

	[Fact]
	public void TheMainMenuOpensAWindowAndGoesBack()
	{
		Command("send MainMenu click_openWindow Settings");
		Assert.Equal("Settings", OpenWindow);
		Assert.Null(GameObject.Find("MainMenu"));

		// toBack returns to the previous window and removes Settings from the scene.
		Command("send Canvas toBack");
		Assert.Equal("MainMenu", OpenWindow);
		Assert.Null(GameObject.Find("Settings"));
	}

	[Fact]
	public void TheProfileShowsTheStatistics()
	{
		// Stat slots 4, 5 and 6 feed the time, kills and deaths texts. 7200 is shown as 2 h, and 4
		// kills over 2 deaths give a K/D checked only by its leading 2.
		Player.stat[4] = 7200;
		Player.stat[5] = 4;
		Player.stat[6] = 2;
		// Playtime on Weapon_2 is what makes it the weapon shown as the favourite.
		Player.inventory_time[Player.getIDFromInventory("Weapon_2")] = 50;
		Command("send MainMenu click_openWindow Profile");

		Assert.Equal("alice", TextAt("Profile/txt_UserName"));
		Assert.Equal("4", TextAt("Profile/txt_Kills"));
		Assert.Equal("2", TextAt("Profile/txt_Deads"));
		Assert.StartsWith("2", TextAt("Profile/txt_KD"));
		Assert.Equal("2 ч", TextAt("Profile/txt_Time"));
		Assert.Equal("Гром", TextAt("Profile/txt_LikeCar"));
		Assert.Equal("Дробовик", TextAt("Profile/txt_LikeWeapon"));
	}

	[Fact]
	public void TheProfileChangesToAnOwnedAvatarOnly()
	{
		Command("send MainMenu click_openWindow Profile");

		// The clone marked #3 is not owned, so an alert shows and the avatar stays Ava_0. The
		// clone marked #2, Ava_1, is owned and updates both the header and the profile image.
		Command("send Profile/scroll/avatars/AvatarItem(Clone)#3 click");
		Assert.Equal("Эта аватарка еще не получена!", TextAt("Canvas/Alert/txt"));
		Assert.Equal("Ava_0", Player.getCurrAvatar().avatarID);

		Command("send Profile/scroll/avatars/AvatarItem(Clone)#2 click");
		Assert.Equal("Ava_1", Player.getCurrAvatar().avatarID);
		Assert.Equal("Ava_1", GameObject.Find("Canvas/Header/img_Avatar").GetComponent<Image>().sprite.name);
		Assert.Equal("Ava_1", GameObject.Find("Profile/img_Avatar").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void TheFirstNameChangeIsFreeTheNextCostsGCAndIsRefusedWhenShort()
	{
		Command("send MainMenu click_openWindow Profile");
		// GC is set to the price plus 10, so one paid change leaves exactly 10, which the third
		// attempt needs to be too little.
		int price = UI_Vis_Profile.instance.priceChangeName;
		Player.GC = price + 10; // enough for one paid change
		Command("type Profile/txt_UserNameInput_PopUp Bob");
		Command("send Profile click_changeDisplayName");
		// The first change is free: the name changes and GC does not move.
		Assert.Equal("Bob", TextAt("Canvas/Header/txt_Name"));
		Assert.Equal(price + 10, Player.GC);

		Command("type Profile/txt_UserNameInput_PopUp Robert");
		// The pay popup is not shown until click_changeDisplayName opens it, and sending the pay
		// method to Profile itself is reported as clicked through.
		Assert.StartsWith("no object", Command("send Profile/payChangeName/btn_Pay click_PayChangeName"));
		Command("send Profile click_changeDisplayName");
		Assert.StartsWith("send: click_PayChangeName is clicked through", Command("send Profile click_PayChangeName"));
		Click("Profile/payChangeName/btn_Pay click_PayChangeName");
		Assert.Equal("Robert", TextAt("Canvas/Header/txt_Name"));
		Assert.Equal(10, Player.GC);

		// The refusal with 10 GC left shows the price is above 10, so both the name and GC stay.
		Command("type Profile/txt_UserNameInput_PopUp Bobby");
		Click("Profile/payChangeName/btn_Pay click_PayChangeName");
		Assert.Equal("Robert", TextAt("Canvas/Header/txt_Name"));
		Assert.Equal(10, Player.GC);

		Restart();
		Login("alice", "secret");
		Assert.Equal("Robert", TextAt("Canvas/Header/txt_Name"));
	}

	[Fact]
	public void SettingsChangeQualityResolutionFPSAndCameraAndKeepThemAfterARestart()
	{
		Command("send MainMenu click_openWindow Settings");
		Command("send Settings SetQuality 2");
		Command("send Settings SetResolution 0.5");
		// The toggle and slider values are typed first, and then their handlers are sent, as the
		// controls would do.
		Command("type Settings/fps true");
		Click("Settings/fps SetFPS true");
		Command("type Settings/distanceCamera 150");
		Click("Settings/distanceCamera GetDistance");
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		Restart();

		// These checks run before the login: quality, a 640 wide screen and the FPS counter are
		// applied at start from the saved settings.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(640, Screen.width);
		Assert.Equal("FPS: 30", TextAt("Canvas/FPS"));
		Login("alice", "secret");
		Command("send MainMenu click_openWindow Settings");
		// A selected option is marked by a colour other than white.
		Assert.NotEqual(Color.white, GameObject.Find("Settings/quality/high").GetComponent<Image>().color);
		Assert.NotEqual(Color.white, GameObject.Find("Settings/resolution/r50").GetComponent<Image>().color);
		Assert.True(GameObject.Find("Settings/fps").GetComponent<Toggle>().isOn);
		Assert.Equal(150f, GameObject.Find("Settings/distanceCamera").GetComponent<Slider>().value);
	}

	[Fact]
	public void TheLanguageSwitchesAndALocalisedTextChanges()
	{
		Command("send MainMenu click_openWindow Settings");
		Assert.Equal("Language: English", TextAt("Settings/language"));

		// ChoseLang switches the language, redraws the localised text and saves lang as ru.
		Command("send Services ChoseLang");

		Assert.Equal("Язык: русский", TextAt("Settings/language"));
		Assert.Equal("ru", PlayerPrefs.GetString("lang"));
	}

	[Fact]
	public void TasksShowThreeQuestsAndOnlyACompletedOnePaysOnce()
	{
		Command("send MainMenu click_openWindow Tasks");
		Assert.Equal(3, Object.FindObjectsOfType<UI_Vis_Tasks_Item>().Length);
		int sc = Player.SC, gc = Player.GC;
		// Sending to the task itself is reported as clicked through, and the claim button is not
		// active until the quest is done, so nothing is paid here.
		Assert.StartsWith("send: click_getReward is clicked through", Command("send Task(Clone) click_getReward"));
		Assert.StartsWith("no object", Command("send Task(Clone)/btn_GetRewardCan click_getReward"));

		// a battle's progress (Service_PlayerData.saveQuestProgress) completes the first quest
		Quest_Info quest = Player.quests_Data[0];
		// Setting the progress to count_CurrMax completes the first quest.
		Player.changeQuest(quest.questItem.id, quest.count_CurrMax);
		// The window is reopened so its items are rebuilt with the completed state.
		Command("send Canvas toBack");
		Command("send MainMenu click_openWindow Tasks");
		Assert.True(GameObject.Find("Task(Clone)/btn_GetRewardCan").activeSelf);
		int reward = quest.questItem.reward;
		bool isSC = quest.questItem.rewardType == RewardType.SC;

		Click("Task(Clone)/btn_GetRewardCan click_getReward");
		// After one claim the button is gone, so the reward cannot be taken twice.
		Assert.StartsWith("no object", Command("send Task(Clone)/btn_GetRewardCan click_getReward"));

		// The reward goes to SC when rewardType is SC and to GC otherwise, and the other balance
		// stays unchanged.
		Assert.Equal(sc + (isSC ? reward : 0), Player.SC);
		Assert.Equal(gc + (isSC ? 0 : reward), Player.GC);
	}

	[Fact]
	public void ANewLevelListsItsThingsAndGivesItsSkinsInsteadOfTheMainMenu()
	{
		Player.stat[3] = 5001; // level 2
		// With isNewLevel set, the next request to open MainMenu shows NewLevel instead, and the
		// frame lets it build its items.
		Service_AccountManager.instance.isNewLevel = true;

		UI_Func_Controller.instance.openWindow("MainMenu");
		EngineHost.Frame();

		Assert.Equal("NewLevel", OpenWindow);
		Assert.Contains(Object.FindObjectsOfType<UI_Vis_NewLevel_Item>(), i => i.itemName.text == "Бомбер");
		Assert.DoesNotContain(Object.FindObjectsOfType<UI_Vis_NewLevel_Item>(), i => i.itemName.text == "Гром");
		// The level's skin is already given while NewLevel is showing, before Continue is clicked.
		Assert.Equal(2, Player.getSkinByID("Skin_Car_2").skinState);
		Command("send NewLevel click_Continue");
		Assert.Equal("MainMenu", OpenWindow);
		// click_back on the main menu leaves it open.
		Command("send MainMenu click_back");
		Assert.Equal("MainMenu", OpenWindow);
	}

	[Fact]
	public void TheRemindersAreScheduledAtStart()
	{
		// The list is cleared first so that only what the restart schedules is counted: four
		// reminders in this order.
		NotificationManager.CancelAll();
		Restart();

		Assert.Equal(new[] { 333333, 777777, 141414, 303030 }, NotificationManager.Scheduled.ConvertAll(n => n.Id).ToArray());
		Assert.Equal("Your car is waiting", NotificationManager.Scheduled[0].Title);
		Assert.Equal("Your team is waiting for you.", NotificationManager.Scheduled[3].Message);
	}

	[Fact]
	public void APopupOpensOverTheWindowAndTheNextWindowClosesIt()
	{
		// Passing true opens Tasks as a popup, so MainMenu stays the open window.
		UI_Func_Controller.instance.openWindow("Tasks", true);
		EngineHost.Frame();
		Assert.Equal("MainMenu", OpenWindow);
		Assert.NotNull(GameObject.Find("Canvas/Windows/Tasks"));

		UI_Func_Controller.instance.openWindow("Profile");
		EngineHost.Frame();
		// Opening the next window closes the popup, and the recorded list holds the two windows
		// but not the popup.
		Assert.Null(GameObject.Find("Canvas/Windows/Tasks"));
		Assert.Equal(new[] { "MainMenu", "Profile" }, UI_Func_Controller.instance.windowsListName.ToArray());
	}

	[Fact]
	public void AnAlertHidesAfterItsTime()
	{
		// The alert is given 1 s, and after 1.1 s of game time it is inactive, so Find no longer
		// returns it.
		UI_Func_Controller.instance.viewAlert("Привет", 1f);
		Assert.Equal("Привет", TextAt("Canvas/Alert/txt"));

		EngineHost.Run(1.1f);

		Assert.Null(GameObject.Find("Canvas/Alert"));
	}
}
