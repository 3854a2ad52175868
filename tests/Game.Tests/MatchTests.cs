/*
 * Tests matches end to end, from the garage through a lobby scene and the battle to the results
 * and back. Each test gets a fresh login from the constructor. Most tests call Play to enter a
 * lobby, wait with Until or EngineHost.Run, then call ToBattle. They check the HUD and result
 * windows by object path and read the match and Player state. Saved values are checked after
 * Restart and Login, or after the return to the garage. The rule tests at the end call game
 * methods directly or count Photon events, to check the numbers behind the screens.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Matches: Play from the garage into the lobby of Level_1/Level_2, ready and car change, the battle with
/// its timer and points, the results with the ad bonus and what Continue saves, leaving early, squads; then the rules
/// they rest on. The lobby and the battle are shortened through their inspector values (isIgnoreVersion: 15 s lobby;
/// Service_Balance.time_CapturePoint).
/// </summary>
public class MatchTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test begins at the garage's main menu
	/// after its own login with the same random seed.
	/// </summary>
	public MatchTests()
	{
		Random.InitState(2); // bob's daily tasks then include driving and damage
		StartGame();
		Login("bob", "pw");
	}

	/// <summary>
	/// Counts the lobby slots on one side that hold a player; a slot whose playerID is empty counts
	/// as free.
	/// </summary>
	static int Slots(bool our)
	{
		int n = 0;
		foreach (UI_Vis_Lobby_Player slot in UI_Vis_Lobby.instance.allSlots)
			if (slot.isOur == our && slot.playerID != "")
				n++;
		return n;
	}

	[Fact]
	public void Play_ReachesTheLobbyOfLevel1_AndBotsFillBothTeamsBeforeTheCountdownEnds()
	{
		Play(20f);
		Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
		Assert.Equal("Lobby", OpenWindow);
		EngineHost.Run(3f);
		Assert.Equal("bob", TextAt("Lobby/mode_Normal/Our/Slot_1/player_Setuped/player_name"));
		Assert.Equal("Гром", TextAt("Lobby/mode_Normal/Our/Slot_1/player_Setuped/car_name"));

		// The test waits until the lobby countdown has almost run out. By then no battle may have
		// started, and bots must have filled both sides to three.
		Until(() => UI_Vis_Lobby.instance.timerBattle < 0.5f, 15f);
		Assert.True(Mc.isBattle == false);
		Assert.Equal(3, Slots(true));
		Assert.Equal(3, Slots(false));
		Assert.Equal(new[] { 3, 3 }, new[] { Mc.playerInTeam_1, Mc.playerInTeam_2 });
		// Every occupied slot, whether it holds a player or a bot, must already have a car
		// assigned.
		foreach (UI_Vis_Lobby_Player slot in UI_Vis_Lobby.instance.allSlots)
			Assert.True(slot.playerID == "" || slot.car != null);
	}

	[Fact]
	public void Lobby_ReadyUnready_AndAChangedCarIsTheOneThatSpawns()
	{
		// Car_4 crafted and put into slot 1, then Play from the garage screen.
		Click("MainMenu click_Recommend");
		Click("CarInfo click_Craft");
		Click("MainMenu click_openWindow Cars");
		Click("Cars/slot_1 click_ChangeCarInSlot");
		Click("CraftStock click_Item 0");
		Play(10f, "Cars click_Play");
		EngineHost.Run(3f);
		Assert.Equal("ВЫ ГОТОВЫ!", TextAt("Lobby/mode_Normal/status"));

		// clickReady toggles the status: the first press marks the player not ready, the second
		// marks them ready again. The ready button stays present throughout.
		Click("Lobby clickReady");
		EngineHost.Frame();
		Assert.Equal("ВЫ НЕ ГОТОВЫ", TextAt("Lobby/mode_Normal/status"));
		Assert.NotNull(Program.Find("Lobby/mode_Normal/btnReady"));
		Click("Lobby clickReady");
		EngineHost.Frame();
		Assert.Equal("ВЫ ГОТОВЫ!", TextAt("Lobby/mode_Normal/status"));

		// Car_4 went into the garage's current slot; the lobby's first car item picks Car_1 back.
		Assert.Equal("Медик", TextAt("Lobby/mode_Normal/Our/Slot_1/player_Setuped/car_name"));
		Click("Lobby/Cars/LobbyCar(Clone) click");
		EngineHost.Frame();
		Assert.Equal("Гром", TextAt("Lobby/mode_Normal/Our/Slot_1/player_Setuped/car_name"));
		Assert.Equal(1, Mc.playerInTeam_1);
		ToBattle();
		// The car chosen last in the lobby is the one that spawns, not the one placed in the
		// garage slot.
		Assert.Equal("Car_1", Mc.myCarSync.carSetup.carID);
	}

	/// <summary>
	/// Adds both HUD team counters, so the test can see the score grow whichever team holds the
	/// point.
	/// </summary>
	static int HudScore()
	{
		return int.Parse(TextAt("GameUI/HUD/pointsOur")) + int.Parse(TextAt("GameUI/HUD/pointsEnemy"));
	}

	[Fact]
	public void Battle_HudTimerRunsDown_AndHeldPointsScoreForTheirTeam()
	{
		Play(30f);
		ToBattle();
		EngineHost.Run(1.5f);
		Assert.Null(OpenWindow);
		string start = TextAt("GameUI/HUD/timer");
		Command("key W 1");
		EngineHost.Run(12f);
		// An ordinal string comparison works here while the timer keeps an m:ss shape of the same
		// length; for example, "1:10" sorts before "1:22".
		Assert.True(string.CompareOrdinal(TextAt("GameUI/HUD/timer"), start) < 0, start + " -> " + TextAt("GameUI/HUD/timer"));

		// A point counts as held when it has a capturing team and that team's state object is
		// active. The failure message lists team, value and first state for each point.
		PointCapture held = System.Array.Find(ModeScene.instance.points, p => p.captureTeam != 0 && p.states[p.captureTeam].activeSelf);
		Assert.True(held != null, string.Join(" ", System.Array.ConvertAll(ModeScene.instance.points, p => p.captureTeam + "/" + p.captureVal + "/" + p.states[0].activeSelf)));
		int before = HudScore();
		EngineHost.Run(3f);
		Assert.True(HudScore() > before);
		// The HUD may lag behind the team points but may never show more than they hold.
		Assert.True(HudScore() <= Mc.pointTeam_1 + Mc.pointTeam_2);
	}

	[Fact]
	public void BattleEnd_ResultsShowOutcomeAndRewards_TheAdRaisesThem_AndContinueSavesThemInTheGarage()
	{
		// The task counts are saved before the match so the increments can be checked after the
		// restart.
		Dictionary<string, int> quests = new Dictionary<string, int>();
		foreach (Quest_Info q in Player.quests_Data)
			quests[q.questItem.id] = q.count_Curr;
		Play(8f);
		ToBattle();
		Command("key W 1");
		Until(() => OpenWindow == "ResultWin", 10f);
		string[] outcome = { "Defeat", "Victory", "Draw" };
		// resultBattle indexes both arrays: 0 for a defeat, 1 for a victory, 2 for a draw. The
		// label is read under the child named for that outcome.
		Assert.Equal(new[] { "ПОРАЖЕНИЕ", "ПОБЕДА", "НИЧЬЯ" }[Mc.resultBattle], TextAt("ResultWin/" + outcome[Mc.resultBattle] + "/Label"));
		Command("key W 0");
		int distance = Mathf.RoundToInt(Mc.myStatDistance);
		int damageDone = Mc.myStatDamage, points = Mc.myStatPoints;
		Assert.True(distance > 0);

		Until(() => OpenWindow == "ResultExp", 12f);
		Until(() => !UI_Vis_ResultExp.instance.isAnimExp, 6f);
		Click("ResultExp click_Continue");
		Assert.Equal("ResultGame", OpenWindow);
		int money = int.Parse(TextAt("ResultGame/Player/Money"));
		// The reward is 100, plus 20 per kill, minus 5 per death. For example, 2 kills and 1 death
		// give 100 + 40 - 5 = 135.
		Assert.Equal(100 + Mc.myCarSync.kills * 20 - Mc.myCarSync.deads * 5, money);
		Assert.Equal("+" + money, TextAt("ResultGame/Player/btnAD/Money"));
		// After the ad its button is removed, and the reward counts twice. With 135, the SC after
		// the restart is 5000 + 270 = 5270.
		Click("ResultGame toAD");
		Assert.Null(Program.Find("ResultGame/Player/btnAD"));
		Click("ResultGame toContinue");
		Until(() => SceneManager.GetActiveScene().name == "test_garage", 5f);

		Restart();
		Login("bob", "pw");
		Assert.Equal(5000 + 2 * money, Player.SC);
		// Experience grows by the doubled money plus the match points.
		Assert.Equal(2 * money + points, Player.stat[3]);
		Assert.True(Player.stat[4] >= 7);
		Quest_Info drive = Player.quests_Data.Find(q => q.questItem.questType == QuestType.Distance);
		Quest_Info damage = Player.quests_Data.Find(q => q.questItem.questType == QuestType.Damage);
		Assert.Equal(quests[drive.questItem.id] + distance, drive.count_Curr);
		Assert.Equal(quests[damage.questItem.id] + damageDone, damage.count_Curr);
	}

	[Fact]
	public void ALevelUpInAMatchIsAnnouncedAndPaidOnce_TheNextMatchAtThatLevelAnnouncesNone()
	{
		Assert.Equal("1", TextAt("Canvas/Header/txt_Level"));
		for (int match = 0; match < 2; match++)
		{
			Play(8f);
			ToBattle();
			// Only the first pass adds damage; the second pass adds 0.
			Mc.myCarSync.addStat(5500 * (1 - match), 0, 0); // damage done: 5500 points in the first match only
			Until(() => OpenWindow == "ResultExp", 25f);
			Until(() => !UI_Vis_ResultExp.instance.isAnimExp, 6f);
			Assert.Equal("2", TextAt("ResultExp/txt_level"));
			// Both matches end at level 2, but only the first one raises the level, so only it is
			// flagged as new.
			Assert.Equal(match == 0, UI_Vis_ResultExp.instance.isNewLevel);
			Click("ResultExp click_Continue");
			int money = int.Parse(TextAt("ResultGame/Player/Money")), sc = Player.SC, exp = Player.stat[3], points = Mc.myStatPoints;
			Click("ResultGame toContinue");
			Until(() => SceneManager.GetActiveScene().name == "test_garage" && OpenWindow != null, 5f);

			// The 500 SC level-up bonus is paid only once: the second match at the same level adds
			// only its own money.
			Assert.Equal(sc + money + (match == 0 ? 500 : 0), Player.SC);
			Assert.Equal(exp + money + points, Player.stat[3]);
			Assert.Equal("2", TextAt("Canvas/Header/txt_Level"));
			Assert.Equal(match == 0 ? "NewLevel" : "MainMenu", OpenWindow);
			EngineHost.Run(0.6f);
			// After 0.6 s the camera must sit on the garage anchor named after the open window and
			// the current car.
			Assert.Equal(GarageCamera.instance.transform.Find(OpenWindow + "_" + Service_PlayerData.instance.car_curr).position, Camera.main.transform.position);
			// The level-up window is closed with its continue button so that the next pass begins
			// from the main menu.
			Command("send NewLevel click_Continue");
		}
	}

	[Fact]
	public void Level2_ThePointAppearsWhenItsCountdownEnds()
	{
		// Choosing OnePoint before Play makes the match load Level_2, where the single point
		// starts hidden.
		Service_Connect.instance.gameMode = GameMode.OnePoint;
		Play(30f);
		Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
		ToBattle();
		EngineHost.Run(2f);
		Assert.False(ModeScene.instance.points[0].gameObject.activeSelf);
		int countdown = int.Parse(TextAt("GameUI/HUD/startPointTimer"));
		Assert.InRange(countdown, 16, 19);
		// Waiting the read countdown plus 1.5 s lets the point appear. At the same time the centre
		// HUD appears and the countdown text hides.
		EngineHost.Run(countdown + 1.5f);
		Assert.True(ModeScene.instance.points[0].gameObject.activeSelf);
		Assert.True(ModeScene.instance.hud.center.activeSelf);
		Assert.False(ModeScene.instance.hud.startPointTimer.gameObject.activeSelf);
	}

	[Fact]
	public void LeavingABattleEarly_ReturnsToTheGarage()
	{
		Play(30f);
		ToBattle();
		Click("ModeScene clickExitBattle");
		Until(() => OpenWindow == "MainMenu", 5f);
		Assert.Equal("test_garage", SceneManager.GetActiveScene().name);
		Assert.Null(PhotonNetwork.room);
		// Leaving early leaves the room and pays nothing: SC stays at 5000, the start value these
		// tests expect.
		Assert.Equal(5000, Player.SC);
	}

	[Fact]
	public void ASquadLobbyShowsTheAvatars_Waits30Seconds_ThenTurnsNormalWithBots()
	{
		Click("MainMenu click_openWindow Profile");
		Click("Profile click_changeAvatar Ava_1");
		Restart();
		Login("bob", "pw");
		// isIgnoreVersion shortens the lobby. The setting is applied after the new login because
		// Restart resets the game.
		Service_AccountManager.instance.isIgnoreVersion = true;
		Click("Services play 1");
		Until(() => UI_Vis_Lobby.instance != null, 5f);
		EngineHost.Run(2f);
		// While the squad waits, its room is hidden, so other players cannot find it.
		Assert.False(PhotonNetwork.room.IsVisible);
		Assert.InRange(int.Parse(TextAt("Lobby/mode_Squad/squad_txt_Timer")), 26, 29);
		Assert.NotNull(Program.Find("Lobby/mode_Squad/squad_btn_Begin"));
		Assert.Equal("Ava_1", UI_Vis_Lobby.instance.squad_allSlots[0].player_img.sprite.name);

		EngineHost.Run(33f); // the master's once-a-second resync rounds the countdown up: a little over 30 s
		Assert.Null(Program.Find("Lobby/mode_Squad"));
		// After turning into a normal lobby, the normal countdown starts between 10 and 15
		// seconds, and bots then fill the enemy side.
		Assert.InRange(int.Parse(TextAt("Lobby/mode_Normal/timer")), 10, 15);
		Until(() => UI_Vis_Lobby.instance.timerBattle < 0.5f, 15f);
		Assert.Equal(3, Slots(false));
	}

	[Fact]
	public void AFailedSquadJoin_ShowsItsAlertInTheGarage()
	{
		// The second play entry fails to join a squad, so the game must return to the garage's
		// main menu and show the alert there.
		Click("Services play 2");
		Until(() => SceneManager.GetActiveScene().name == "test_garage" && OpenWindow == "MainMenu", 10f);
		Assert.Equal("Невозможно присоединиться, т.к. бой уже начался!", TextAt("Canvas/Alert/txt"));
	}

	// ---- the rules ----

	[Fact]
	public void SetAvailableTeam_TakesTheSmallerTeam_ASquadKeepsTeam1()
	{
		Play(30f);
		// The two extra players are added straight into the room's private list through
		// reflection, both in team 1, so no other client is needed.
		List<PhotonPlayer> players = (List<PhotonPlayer>)typeof(Room).GetField("players", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PhotonNetwork.room);
		for (int i = 0; i < 2; i++)
		{
			PhotonPlayer other = new PhotonPlayer();
			other.CustomProperties["team"] = 1;
			players.Add(other);
		}
		// The array holds the chosen team, then the sizes of team 1 and team 2 with the player
		// placed. Two players are in team 1, so the player joins team 2: {2, 2, 1}. As a squad it
		// stays in team 1: {1, 3, 0}.
		Assert.Equal(new[] { 2, 2, 1 }, PhotonNetwork.player.SetAvailableTeam(false));
		Assert.Equal(2, PhotonNetwork.player.CustomProperties["team"]);
		Assert.Equal(new[] { 1, 3, 0 }, PhotonNetwork.player.SetAvailableTeam(true));
	}

	[Fact]
	public void TheTimerEndsTheBattleOnce_AndIsSentEverySecond()
	{
		Play(3f);
		int ends = 0, ticks = 0;
		// The handler counts event code 10, which ends the battle, and event code 8, the timer
		// sent each second. A second end event would show up as ends > 1.
		PhotonNetwork.OnEventCall += (code, content, sender) => { if (code == 10) ends++; if (code == 8) ticks++; };
		ToBattle();
		EngineHost.Run(6f);
		Assert.True(Mc.isEndBattle);
		Assert.Equal(1, ends);
		// A 3-second battle checked over 6 seconds gives a few timer ticks, and the timer text
		// stops at zero.
		Assert.InRange(ticks, 2, 4);
		Assert.Equal("0:00", ModeScene.instance.hud.timer.text);
	}

	[Theory]
	[InlineData(3, 1, 1)]
	[InlineData(1, 3, 0)]
	[InlineData(2, 2, 2)]
	public void TheOutcomeFollowsTheTeamScores(int team1, int team2, int result)
	{
		Play(30f);
		ToBattle();
		Assert.Equal(1, Mc.myTeam[0]);
		EndBattle(team1, team2);
		Until(() => OpenWindow == "ResultWin", 1f);
		Assert.Equal(result, Mc.resultBattle);
		Assert.Equal(result == 1 ? 1 : 0, Mc.myStatWin);
		// The result window's state objects follow the same index as resultBattle.
		Assert.True(UI_Func_Controller.instance.window.GetComponent<UI_Vis_ResultWin>().states[result].activeSelf);
	}

	[Fact]
	public void SaveBattleStat_ForAdd_AddsTheRewardsStatsAndUsage_SavesThem_AndClearsTheForAddValues()
	{
		Service_AccountManager account = Service_AccountManager.instance;
		int gc = Player.GC;
		int usage = Player.inventory_time[0];
		// The pending forAdd values are added together with the call's own rewards, and then reset
		// to zero.
		account.forAdd_SC = 50;
		account.forAdd_GC = 5;
		account.forAdd_exp = 70;
		// SC becomes 5000 + 100 + 50 = 5150, and experience becomes 40 + 70 = 110. The next three
		// values go to stats 4 to 6. The pair (0, 3) adds 3 to the usage at index 0.
		account.saveBattleStat_ForAdd(1, 100, 40, 30, 2, 1, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(0, 3), new KeyValuePair<int, int>(-1, 9) });
		Assert.Equal(new[] { 0, 0, 0 }, new[] { account.forAdd_SC, account.forAdd_GC, account.forAdd_exp });

		Restart();
		Login("bob", "pw");
		Assert.Equal(5150, Player.SC);
		Assert.Equal(gc + 5, Player.GC);
		Assert.Equal(new[] { 110, 30, 2, 1 }, new[] { Player.stat[3], Player.stat[4], Player.stat[5], Player.stat[6] });
		Assert.Equal(usage + 3, Player.inventory_time[0]);
	}
}
