// The battle windows: Lobby (ten player slots, the squad panel, the player's cars), ResultWin (outcome),
// ResultExp (experience, new level), ResultGame (stats, rewards, teams, ad bonus), Dead (respawn with a chosen
// car), and the items the lobby and the HUD instantiate (lobby player slots, lobby car, HUD player and point markers).
// Clicks: "send Lobby clickReady", "send Lobby changeCar <slot>", "send Lobby clickReadySquad",
// "send ResultExp click_Continue", "send ResultGame toAD", "send ResultGame toSwipeRight|toSwipeLeft",
// "send ResultGame toContinue", "send Dead/Cars/LobbyCar(Clone)#2 click" (the second car), "send Dead click_Continue".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	/// <summary>A lobby player slot: the name, level and car show once the slot is set up.</summary>
	static UI_Vis_Lobby_Player LobbySlot(GameObject go, bool isOur, bool isSquad)
	{
		// Adds the slot script to the given object and wires its parts, so the slot starts in its
		// waiting look: player_wait is shown and player_Setuped is hidden.
		UI_Vis_Lobby_Player p = go.AddComponent<UI_Vis_Lobby_Player>();
		p.isOur = isOur;
		p.isSquad = isSquad;
		p.player_wait = Panel(go, "player_wait");
		p.player_Setuped = Panel(go, "player_Setuped", false);
		// The name, level, car name and image are children of player_Setuped, so they appear and
		// hide together with that one panel.
		p.player_name = Label(p.player_Setuped, "player_name", "");
		p.player_level = Label(p.player_Setuped, "player_level", "");
		p.car_name = Label(p.player_Setuped, "car_name", "");
		p.player_img = Wiring.Child<Image>(p.player_Setuped, "player_img");
		// The ready caption and the no-car panel hang from the slot itself, not from
		// player_Setuped, so they can be toggled apart from it; both start hidden.
		p.player_ready = Captioned(go, "player_ready", "готов", false);
		p.player_NoCar = Panel(go, "player_NoCar", false);
		p.playerID = string.Empty;
		return p;
	}

	/// <summary>
	/// Builds count slots named Slot_1..Slot_count under parent, all with the same isOur and
	/// isSquad flags; index i of the result is child "Slot_(i+1)", e.g. count 5 gives
	/// Slot_1..Slot_5 at indices 0..4.
	/// </summary>
	static UI_Vis_Lobby_Player[] LobbySlots(GameObject parent, int count, bool isOur, bool isSquad)
	{
		UI_Vis_Lobby_Player[] slots = new UI_Vis_Lobby_Player[count];
		for (int i = 0; i < count; i++)
			slots[i] = LobbySlot(Wiring.Child(parent, "Slot_" + (i + 1)), isOur, isSquad);
		return slots;
	}

	/// <summary>
	/// Fills the item prefabs of data first, then builds the Lobby, ResultWin, ResultExp,
	/// ResultGame and Dead windows through Window with the same windows list.
	/// </summary>
	static partial void Battle(Service_DataPrefabs data, List<GameObject> windows)
	{
		// ---- items ----
		data.lobbySlotPlayer = LobbySlot(EngineHost.Prefab("LobbySlotPlayer"), true, false).gameObject;
		// The two slot prefabs differ only in isOur (true for the player's team, false for the
		// enemy); neither is a squad slot.
		data.lobbySlotPlayerEnemy = LobbySlot(EngineHost.Prefab("LobbySlotPlayerEnemy"), false, false).gameObject;

		// The chained assignment makes lobbyCar and data.lobbySlotCar the same object, so the
		// components added below land on the stored prefab.
		GameObject lobbyCar = data.lobbySlotCar = EngineHost.Prefab("LobbyCar");
		UI_Vis_Lobby_Car lc = lobbyCar.AddComponent<UI_Vis_Lobby_Car>();
		lc.car_name = Label(lobbyCar, "car_name", "");
		lc.car_level = Label(lobbyCar, "car_level", "");
		lc.car_img = Wiring.Child<Image>(lobbyCar, "car_img");
		lc.car_select = Captioned(lobbyCar, "car_select", "выбрана", false);

		data.hudPlayer = EngineHost.Prefab("HudPlayer");
		data.hudPlayer.AddComponent<UI_HUD_Player>().playerName = Label(data.hudPlayer, "playerName", "");
		data.hudPoint = HudPoint(EngineHost.Prefab("HudPoint"));

		// ---- Lobby ----
		UI_Vis_Lobby l = Script<UI_Vis_Lobby>(Window("Lobby", windows));
		GameObject lobby = l.gameObject;
		// mode_Normal is built shown and mode_Squad (below) hidden, so the lobby starts in its
		// normal layout.
		GameObject normal = Panel(lobby, "mode_Normal");
		l.mode_Normal = normal;
		l.mode_name = Label(normal, "mode_name", "");
		l.mode_desc = Label(normal, "mode_desc", "");
		l.timer = Label(normal, "timer", "");
		l.status = Label(normal, "status", "");
		UI_Vis_Lobby_Player[] our = LobbySlots(Panel(normal, "Our"), 5, true, false);
		UI_Vis_Lobby_Player[] enemies = LobbySlots(Panel(normal, "Enemies"), 5, false, false);
		// allSlots puts the team's five slots at 0..4 and the enemies' at 5..9, e.g. the enemies'
		// Slot_3 is allSlots[7].
		l.allSlots = new UI_Vis_Lobby_Player[10];
		our.CopyTo(l.allSlots, 0);
		enemies.CopyTo(l.allSlots, 5);
		// Ready is shown and Unready hidden, so the window opens as not yet ready.
		l.btnReady = Captioned(normal, "btnReady", "ГОТОВ");
		l.btnUnReady = Captioned(normal, "btnUnReady", "НЕ ГОТОВ", false);

		GameObject squad = Panel(lobby, "mode_Squad", false);
		l.mode_Squad = squad;
		l.squad_txt_Timer = Label(squad, "squad_txt_Timer", "");
		// The squad's five slots are own-team squad slots and are kept apart from allSlots.
		l.squad_allSlots = LobbySlots(Panel(squad, "Squad"), 5, true, true);
		l.squad_btn_Begin = Captioned(squad, "squad_btn_Begin", "НАЧАТЬ", false);
		l.squad_btn_Leave = Captioned(squad, "squad_btn_Leave", "ПОКИНУТЬ", false);
		l.squad_txt_Desc = Captioned(squad, "squad_txt_Desc", "Ожидание начала боя лидером отряда", false);

		l.cars_scroll_itemParent = Wiring.Child(lobby, "Cars").transform;
		// The Our and Enemies panels are reached through the first slot's parent; this needs at
		// least one slot, and LobbySlots was given five.
		l.players_scroll_itemParent = our[0].transform.parent;
		l.enemies_scroll_itemParent = enemies[0].transform.parent;
		Wiring.Fill(l);

		// ---- ResultWin: states[resultBattle] (0 defeat, 1 win, 2 draw) ----
		UI_Vis_ResultWin rw = Script<UI_Vis_ResultWin>(Window("ResultWin", windows));
		GameObject resultWin = rw.gameObject;
		// Index i pairs outcomes[i] with outcomeNames[i], so the two arrays must stay in the same
		// order; every state starts hidden.
		rw.states = new GameObject[3];
		string[] outcomes = { "ПОРАЖЕНИЕ", "ПОБЕДА", "НИЧЬЯ" };
		string[] outcomeNames = { "Defeat", "Victory", "Draw" };
		for (int i = 0; i < 3; i++)
		{
			rw.states[i] = Captioned(resultWin, outcomeNames[i], outcomes[i], false);
		}

		// ---- ResultExp ----
		UI_Vis_ResultExp re = Script<UI_Vis_ResultExp>(Window("ResultExp", windows));
		GameObject resultExp = re.gameObject;
		re.txt_level = Label(resultExp, "txt_level", "");
		re.txt_Exp = Label(resultExp, "txt_Exp", "");
		re.img_progress = Wiring.Child<Image>(resultExp, "img_progress");
		GameObject newLevel = Captioned(resultExp, "NewLevel", "НОВЫЙ УРОВЕНЬ!", false);
		// txt_SC and txt_GC sit under NewLevel, so they show only when the new-level caption does.
		re.txt_SC = Label(newLevel, "txt_SC", "");
		re.txt_GC = Label(newLevel, "txt_GC", "");
		// Each anims array pairs by index with its animNames array: the txt_level motion goes with
		// "Level", the NewLevel motion with "Open".
		re.anims_1 = new[] { re.txt_level.gameObject.AddComponent<EMSimpleMotion>() };
		re.animNames_1 = new[] { "Level" };
		re.anims_2 = new[] { newLevel.AddComponent<EMOpenCloseMotion>() };
		re.animNames_2 = new[] { "Open" };
		Captioned(resultExp, "btnContinue", "ПРОДОЛЖИТЬ");

		// ---- ResultGame ----
		UI_Vis_ResultGame rg = Script<UI_Vis_ResultGame>(Window("ResultGame", windows));
		GameObject resultGame = rg.gameObject;
		// The outcome captions come in two sets, one on the window and one inside Main, with the
		// same names under different parents.
		rg.go_win = Captioned(resultGame, "Win", "ПОБЕДА", false);
		rg.go_defeat = Captioned(resultGame, "Defeat", "ПОРАЖЕНИЕ", false);
		rg.go_standoff = Captioned(resultGame, "Standoff", "НИЧЬЯ", false);
		rg.go_main = Panel(resultGame, "Main", false);
		rg.go_main_win = Captioned(rg.go_main, "Win", "ПОБЕДА", false);
		rg.go_main_defeat = Captioned(rg.go_main, "Defeat", "ПОРАЖЕНИЕ", false);
		rg.go_main_standoff = Captioned(rg.go_main, "Standoff", "НИЧЬЯ", false);

		GameObject player = Panel(resultGame, "Player", false);
		rg.go_player = player;
		rg.anim_player = player.AddComponent<EMOpenCloseMotion>();
		rg.txt_damage = Label(player, "Damage", "");
		rg.txt_kills = Label(player, "Kills", "");
		rg.txt_deads = Label(player, "Deaths", "");
		rg.txt_normal_money = Label(player, "Money", "");
		rg.txt_normal_exp = Label(player, "Exp", "");
		// The ad and VIP buttons are shown inside the hidden Player panel; each has its own Money
		// and Exp labels beside the player's plain ones.
		rg.go_btnAD = Panel(player, "btnAD");
		rg.txt_ad_money = Label(rg.go_btnAD, "Money", "");
		rg.txt_ad_exp = Label(rg.go_btnAD, "Exp", "");
		rg.go_btnVIP = Panel(player, "btnVIP");
		rg.txt_vip_money = Label(rg.go_btnVIP, "Money", "");
		rg.txt_vip_exp = Label(rg.go_btnVIP, "Exp", "");

		rg.go_commandOur = Panel(resultGame, "Our", false);
		rg.anim_commandOur = rg.go_commandOur.AddComponent<EMOpenCloseMotion>();
		rg.go_commandEnemy = Panel(resultGame, "Enemies", false);
		rg.anim_commandEnemy = rg.go_commandEnemy.AddComponent<EMOpenCloseMotion>();
		// TeamPanels hands back five parallel arrays per team through out parameters, index i of
		// each naming Player_(i+1).
		TeamPanels(rg.go_commandOur, out rg.panels_our, out rg.our_avatars, out rg.our_playerName, out rg.our_kills, out rg.our_deads);
		TeamPanels(rg.go_commandEnemy, out rg.panels_enemies, out rg.enemy_avatars, out rg.enemy_playerName, out rg.enemy_kills, out rg.enemy_deads);

		// The paging buttons and result images all start hidden.
		rg.go_btnNext = Panel(resultGame, "btnNext", false);
		rg.go_btnPrev = Panel(resultGame, "btnPrev", false);
		rg.go_imgResult_win = Panel(resultGame, "imgResult_win", false);
		rg.go_imgResult_defeat = Panel(resultGame, "imgResult_defeat", false);
		Captioned(resultGame, "btnContinue", "ПРОДОЛЖИТЬ");

		// ---- Dead: the player's car was destroyed; choose a car (UI_Vis_SelectCar), respawn after 10 s or Continue ----
		UI_Vis_SelectCar sc = Script<UI_Vis_SelectCar>(Window("Dead", windows));
		GameObject dead = sc.gameObject;
		Label(dead, "Label", "ВЫ УНИЧТОЖЕНЫ");
		sc.txt_timer = Label(dead, "timer", "");
		sc.cars_scroll_itemParent = Wiring.Child(dead, "Cars").transform;
		Captioned(dead, "btnContinue", "ПРОДОЛЖИТЬ");
		Wiring.Fill(sc);
	}

	/// <summary>A HUD point marker (letter and capture fill); the HUD's centre panel holds one too.</summary>
	public static GameObject HudPoint(GameObject go)
	{
		UI_HUD_Point p = go.AddComponent<UI_HUD_Point>();
		p.pointName = Label(go, "pointName", "");
		p.pointCapture = Wiring.Child<Image>(go, "pointCapture");
		// The fill starts at zero, so a new marker shows no capture progress until it is updated.
		p.pointCapture.fillAmount = 0f;
		return go;
	}

	/// <summary>
	/// Makes five hidden player panels with fixed child names, e.g. panels[2] is "Player_3" with
	/// avatars[2], names[2], kills[2] and deads[2] as its Avatar, Name, Kills and Deaths children.
	/// </summary>
	static void TeamPanels(GameObject parent, out GameObject[] panels, out Image[] avatars, out Text[] names, out Text[] kills, out Text[] deads)
	{
		panels = new GameObject[5];
		avatars = new Image[5];
		names = new Text[5];
		kills = new Text[5];
		deads = new Text[5];
		for (int i = 0; i < 5; i++)
		{
			panels[i] = Panel(parent, "Player_" + (i + 1), false);
			avatars[i] = Wiring.Child<Image>(panels[i], "Avatar");
			names[i] = Label(panels[i], "Name", "");
			kills[i] = Label(panels[i], "Kills", "");
			deads[i] = Label(panels[i], "Deaths", "");
		}
	}
}
