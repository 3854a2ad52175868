/*
 * Each test drives the running game only through its inputs and scenes. The constructor seeds
 * Unity's random generator, starts the game and logs in; Battle then presses Play and waits for
 * the player's car to spawn. Bots, Hold and Put pick bots by team and freeze them where a test
 * needs them. Command sends keys, Click presses buttons, and EngineHost.Run or Frame advances
 * simulated time, so each check reads state after a known span of seconds. Me is read anew through
 * Mc on each use, so after a respawn it names the new car rather than the destroyed one.
 */
using System.Collections.Generic;
using System.Linq;
using Forge3D;
using UnityEngine;
using Xunit;

/// <summary>
/// In battle: driving, firing and kills, each ability, death and respawn through the Dead window, bots that
/// fight; then the rules they rest on. Each test plays Level_1 with a 15 s lobby and a long battle; most then hold
/// every bot, parked far apart (team 1 at x = 150, team 2 at x = -150), and put the cars they need before the player,
/// who starts at (0, 0, -50) facing +z.
/// </summary>
public class BattleTests : GameTest
{
	/// <summary>
	/// Read through Mc on every access, so it follows the player's car across respawns; it is null
	/// until the battle has spawned that car.
	/// </summary>
	static Car_Sync Me { get { return Mc.myCarSync; } }

	public BattleTests()
	{
		// A fixed seed keeps the random draws, such as the bots' cars, the same on every run; a
		// test that needs another draw reseeds before calling Battle.
		Random.InitState(7);
		StartGame();
		Login("ann", "pw");
	}

	/// <summary>The player takes <paramref name="car"/> (added to slot 1 and chosen unless it is Car_1) into a battle;
	/// returns when the car has been set up. park: every bot is held far off; guns: false silences every gun.</summary>
	static void Battle(string car = "Car_1", bool park = true, bool guns = true)
	{
		// Car_1 is already current after login (TheDeadWindow test expects it with no setup), so
		// only another car is added, put in slot 1 and selected.
		if (car != "Car_1")
		{
			Player.addCar(car, true, false);
			Player.addCarToSlot(car, 1, false);
			Service_Garage.instance.selectCar(1, false);
		}
		// Both values are set before Play is clicked: isIgnoreVersion as
		// InTheLobby_BotsWaitAtTheirSpawnsUnhurt also sets it, and time_CapturePoint at 600 for a
		// long battle.
		Service_AccountManager.instance.isIgnoreVersion = true;
		Service_Balance.instance.time_CapturePoint = 600f;
		Click("MainMenu click_Play");
		// The 25 s bound covers the 15 s lobby plus the battle's start.
		Until(() => Mc != null && Mc.isBattle && Me != null, 25f);
		// Team 1 goes to x = 150 and team 2 to x = -150, each bot 20 further along z by its index
		// in its team: the second team-2 bot sits at (-150, 0, 20). They stay far from the player
		// at (0, 0, -50) until Put moves one in.
		if (park)
			foreach (Car_Sync bot in Bots(0))
				Hold(bot, new Vector3(bot.team == 1 ? 150f : -150f, 0f, 20f * Bots(bot.team).IndexOf(bot)));
		EngineHost.Run(2.5f);
		// With guns false, every F3DFXController in the scene has isCanFire cleared, the bots'
		// included. Only abilities, or a gun a test turns back on (as the shotgun and rocket tests
		// do), can then deal damage.
		if (!guns)
			foreach (F3DFXController fx in Object.FindObjectsOfType<F3DFXController>())
				fx.isCanFire = false;
	}

	/// <summary>The bots of that team (0: both).</summary>
	static List<Car_Sync> Bots(int team)
	{
		// Put's nth and Battle's parking offset both index this list, so they follow the order
		// FindObjectsOfType returns.
		return Object.FindObjectsOfType<Car_Sync>().Where(c => c.carSetup.isBot && (team == 0 || c.team == team)).ToList();
	}

	/// <summary>Puts the car there, facing -z, and holds it: it neither drives nor uses its ability.</summary>
	static Car_Sync Hold(Car_Sync car, Vector3 at)
	{
		// Facing -z turns a bot placed ahead of the player towards it. With control off, speed
		// zeroed and the AI disabled, the car keeps this pose until it is moved again;
		// ABotInTheSmokeCar turns the AI back on by hand.
		car.transform.position = at;
		car.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		car.GetComponent<RCC_CarControllerV3>().canControl = false;
		car.GetComponent<RCC_CarControllerV3>().speed = 0f;
		car.GetComponent<AI_Car>().enabled = false;
		return car;
	}

	/// <summary>A held bot of that team (the first, or the second) placed at (x, 0, z).</summary>
	static Car_Sync Put(int team, float x, float z, int nth = 0)
	{
		// nth counts within the team's bots in Bots order; a team with fewer bots than that throws
		// on the index.
		return Hold(Bots(team)[nth], new Vector3(x, 0f, z));
	}

	static Car_Health Hp(Component car)
	{
		return car.GetComponent<Car_Health>();
	}

	// ---- the jobs ----

	[Fact]
	public void HoldingTheDriveKey_MovesThePlayersCarForward_AndSteeringTurnsIt_AndTheStatsCountAllTheWayDriven()
	{
		// W held for 2 s must carry the car more than 10 along +z with x unchanged to one decimal;
		// D held for 1 s then turns it right, so x grows and the yaw passes 20 degrees.
		Battle();
		Vector3 start = Me.transform.position;
		float counted = Mc.myStatDistance;
		Command("key W 1");
		EngineHost.Run(2f);
		Assert.True(Me.transform.position.z - start.z > 10f, Me.transform.position.ToString());
		Assert.Equal(start.x, Me.transform.position.x, 1);
		Vector3 turn = Me.transform.position;
		Command("key D 1");
		EngineHost.Run(1f);
		Command("key D 0");
		Assert.True(Me.transform.position.x > start.x + 1f && Me.transform.eulerAngles.y > 20f);
		Command("key W 0");
		Command("key S 1");
		EngineHost.Run(2f);
		// S held after W is released brakes the car to a full stop within 2 s.
		Assert.Equal(0f, Me.GetComponent<RCC_CarControllerV3>().speed);
		EngineHost.Run(1.1f); // the battle stats count the distance each second
		// The driven path curves through the turn, so it is no shorter than the two straight
		// chords start to turn and turn to end; the counted distance must cover at least their
		// sum.
		Assert.True(Mc.myStatDistance - counted >= Vector3.Distance(start, turn) + Vector3.Distance(turn, Me.transform.position));
	}

	[Fact]
	public void ACarCraftedFromTheRecommendation_FightsWithItsCatalogueGun()
	{
		// Battle's default skips the car setup, so the car SlotCar4 left chosen, Car_4, is the one
		// that spawns.
		SlotCar4();
		Click("Canvas toBack");
		Battle();
		Assert.Equal("Car_4", Me.carSetup.carID);
		// The enemy sits 20 ahead of the player (z -30 against -50); E is the fire key, and one
		// second of fire must cost it health.
		Car_Sync enemy = Put(2, 0f, -30f);
		float full = Hp(enemy).health_curr;
		Command("key E 1");
		EngineHost.Run(1f);
		Assert.True(Hp(enemy).health_curr < full);
	}

	[Fact]
	public void FiringAtABotInRange_LowersItsHealth_AndAKillCountsForThePlayer()
	{
		Battle();
		Car_Sync enemy = Put(2, 0f, -30f);
		float full = Hp(enemy).health_curr;
		Command("key E 1");
		EngineHost.Run(1f);
		Assert.True(Hp(enemy).health_curr < full);
		// Me.damage holds the damage dealt, truncated to a whole number: a drop from 100 to 72.5
		// must read 27.
		Assert.Equal((int)(full - Hp(enemy).health_curr), Me.damage);
		Assert.NotEmpty(Object.FindObjectsOfType<UI_DamageText>());

		// At 5 health the still-held fire finishes the bot within a second. That allows the kill,
		// the death, the machine-gun stat, the kill banner, the crosshair mark and the Bang effect
		// all to be checked.
		Hp(enemy).health_curr = 5f;
		Until(() => Me.kills == 1, 1f);
		Assert.Equal(1, enemy.deads);
		Assert.Equal(1, Mc.myStatKill_MachineGun);
		Assert.Equal(enemy.username, TextAt("GameUI/Kill/killText"));
		Assert.True(UI_Crosshair.instance.killGO.activeSelf);
		Assert.NotNull(GameObject.Find("Bang(Clone)"));
	}

	[Fact]
	public void Tesla_OnTheAbilityKey_StrikesTheEnemiesWithinItsRadiusAfterItsCharge()
	{
		// Guns are silenced so only the ability deals damage. near is about 11.2 from the player
		// ((5, -40) against (0, -50)) and far is 30 away. The mate is as close as near, but as a
		// team mate it must stay untouched.
		Battle("Car_1", true, false);
		Car_Sync near = Put(2, 5f, -40f), far = Put(2, 0f, -20f, 1), mate = Put(1, -5f, -40f);
		Command("key G 1");
		Command("key G 0");
		// The strike has not landed at 2.5 s after the key and has landed by 6 s.
		EngineHost.Run(2.5f);
		Assert.Equal(Hp(near).health_max, Hp(near).health_curr);
		EngineHost.Run(3.5f);
		Assert.True(Hp(near).health_curr < Hp(near).health_max);
		Assert.Equal(Hp(far).health_max, Hp(far).health_curr);
		Assert.Equal(Hp(mate).health_max, Hp(mate).health_curr);
		Assert.Equal((int)(Hp(near).health_max - Hp(near).health_curr), Me.damage);
	}

	[Fact]
	public void Bomb_OnTheAbilityButton_DropsBehindTheCar_AndBlowsUpUnderTheFirstEnemyToReachIt()
	{
		Battle("Car_2", true, false);
		// Fire button 6 triggers the bomb. After 1.5 s the barrel has rolled behind the car (z
		// below -52) and stopped.
		Click("FireTouchMove fireDown 6");
		EngineHost.Run(1.5f);
		Weapon_Barrel barrel = Object.FindObjectOfType<Weapon_Barrel>();
		Assert.True(barrel.transform.position.z < -52f && !barrel.isMove);
		// The mate is placed at the barrel and the enemy 8 to its side. Half a second later the
		// barrel is still there, so a team mate does not set it off.
		Car_Sync mate = Put(1, 0f, -53.5f), enemy = Put(2, 8f, -53.5f);
		EngineHost.Run(0.5f);
		Assert.NotNull(barrel);
		// Moving the enemy onto the barrel blows it. The barrel is gone and feature_use is back to
		// 0. The enemy has lost exactly 300 and the mate nothing, and the banner names the enemy.
		Hold(enemy, new Vector3(0.5f, 0f, -54f));
		EngineHost.Run(0.5f);
		Assert.Null(Object.FindObjectOfType<Weapon_Barrel>());
		Assert.Equal(0f, Me.feature_use); // no barrel placed any more
		Assert.Equal(Hp(enemy).health_max - 300, Hp(enemy).health_curr);
		Assert.Equal(Hp(mate).health_max, Hp(mate).health_curr);
		Assert.Equal("Игрок " + enemy.username + " подорвался на вашей бомбе!", TextAt("GameUI/bangBarrel"));
	}

	[Fact]
	public void Heal_OnTheAbilityKey_RestoresAndDoublesTheHealthOfTeamMatesNearby()
	{
		Battle("Car_4", true, false);
		Car_Sync mate = Put(1, 5f, -45f), enemy = Put(2, -5f, -45f), away = Put(1, 0f, -20f, 1);
		float max = Hp(mate).health_max;
		// The mate, the distant mate and the enemy are all lowered to 100. Only the mate within
		// reach is healed, and beyond its old maximum: health_max itself rises to between 1.99 and
		// 2 times the stored max, and health_curr matches it.
		Hp(mate).health_curr = Hp(away).health_curr = Hp(enemy).health_curr = 100f;
		EngineHost.Run(1.2f);
		Command("key G 1");
		Command("key G 0");
		Assert.InRange(Hp(mate).health_curr, 1.99f * max, 2f * max);
		Assert.Equal(Hp(mate).health_max, Hp(mate).health_curr);
		Assert.Equal(100f, Hp(enemy).health_curr);
		Assert.Equal(100f, Hp(away).health_curr);
	}

	[Fact]
	public void SpeedBoost_OnTheAbilityKey_LetsTheTankDriveFasterThanItsTopSpeed()
	{
		Battle("Car_3");
		RCC_CarControllerV3 rcc = Me.GetComponent<RCC_CarControllerV3>();
		float top = rcc.maxspeed;
		// The throttle is held for 3.5 s first, so the boost starts from a moving car. G
		// multiplies maxspeed by 1.5 at once, and 1.4 s later the speed has passed the old top.
		Command("key W 1");
		EngineHost.Run(3.5f);
		Command("key G 1");
		Command("key G 0");
		Assert.Equal(top * 1.5f, rcc.maxspeed);
		EngineHost.Run(1.4f);
		Assert.True(rcc.speed > top, rcc.speed + " / " + top);
	}

	[Fact]
	public void TheRam_PushesEveryCarBeforeItsBumper_AndDamagesOnlyEnemies()
	{
		Battle("Car_3", true, false);
		// The enemy at x -1 and the mate at x 1.5 stand 3 ahead of the standing tank. After 1.1 s
		// each is pushed forward and out to its own side, but only the enemy loses 250.
		Car_Sync enemy = Put(2, -1f, -47f), mate = Put(1, 1.5f, -47f);
		Vector3 enemyAt = enemy.transform.position, mateAt = mate.transform.position;
		EngineHost.Run(1.1f);
		Assert.Equal(Hp(enemy).health_max - 250, Hp(enemy).health_curr);
		Assert.Equal(Hp(mate).health_max, Hp(mate).health_curr);
		Assert.True(enemy.transform.position.x < enemyAt.x && enemy.transform.position.z > enemyAt.z);
		Assert.True(mate.transform.position.x > mateAt.x && mate.transform.position.z > mateAt.z);
	}

	[Fact]
	public void Smoke_OnTheAbilityKey_LeavesACloudThatHurtsEnemiesInIt_AndGoesAfter14Seconds()
	{
		Battle("Car_5", true, false);
		Car_Sync enemy = Put(2, 6f, -50f), mate = Put(1, -6f, -50f);
		float top = Me.GetComponent<RCC_CarControllerV3>().maxspeed;
		Command("key G 1");
		Command("key G 0");
		Assert.Equal(top, Me.GetComponent<RCC_CarControllerV3>().maxspeed); // smoke alone, no boost
		EngineHost.Run(1.5f);
		// The cloud belongs to the player (myPlayer). Within 3 s more it takes 80 to 120 from the
		// enemy 6 to one side and nothing from the mate 6 to the other.
		Weapon_DamageZone cloud = Object.FindObjectOfType<Weapon_DamageZone>();
		Assert.Equal(Me, cloud.myPlayer);
		EngineHost.Run(3f);
		Assert.InRange(Hp(enemy).health_max - Hp(enemy).health_curr, 80f, 120f);
		Assert.Equal(Hp(mate).health_max, Hp(mate).health_curr);
		// This brings the time since the first cloud to 10.5 s, when the second is laid. At 14 s a
		// cloud still exists; at 15.5 s the first has gone and only the second, 5 s old, is left.
		EngineHost.Run(6f);
		Command("key G 1"); // reloaded: a second cloud while the first still hangs
		Command("key G 0");
		EngineHost.Run(3.5f);
		Assert.NotNull(Object.FindObjectOfType<Weapon_DamageZone>());
		EngineHost.Run(1.5f);
		Assert.Single(Object.FindObjectsOfType<Weapon_DamageZone>());
	}

	[Fact]
	public void ABotInTheSmokeCar_SmokesWhenAnEnemyIsNear()
	{
		Random.InitState(1); // the bots' draw puts a Car_5 in each team
		Battle("Car_1", true, false);
		// Find gives null if the draw has no Car_5 in team 2, and Hold then throws.
		Car_Sync bot = Hold(Bots(2).Find(b => b.carSetup.carID == "Car_5"), new Vector3(0f, 0f, -40f));
		// Only the AI is turned back on; placed 10 from the player, it must lay its cloud within 5
		// s.
		bot.GetComponent<AI_Car>().enabled = true;
		EngineHost.Run(5f);
		Assert.Equal(bot, Object.FindObjectOfType<Weapon_DamageZone>().myPlayer);
	}

	[Fact]
	public void ThePlayersDestroyedCar_OpensTheDeadWindow_AndRespawnsAsTheCarChosenThere()
	{
		// Car_4 is slotted but not selected, so the player enters in Car_1 and the Dead window has
		// Car_4 to pick.
		Player.addCar("Car_4", true, false);
		Player.addCarToSlot("Car_4", 1, false);
		Battle();
		Car_Sync enemy = Put(2, 0f, 40f);
		GameObject first = Me.gameObject;
		// A held fire button must be dropped on death; FireTouchMove.firing is checked empty
		// afterwards.
		Click("FireTouchMove fireDown 1");
		// 5000 rocket damage from the enemy destroys the player's car. One frame later the Dead
		// window is open and the driving UI hidden, the enemy has the kill and the killer's car is
		// recorded.
		Hp(Me).setDamage(5000, enemy.gameObject, WeaponType.Rocket);
		EngineHost.Frame();
		Assert.Equal("Dead", OpenWindow);
		Assert.False(ModeScene.instance.rccCanvas[0].activeSelf);
		Assert.Equal(1, enemy.kills);
		Assert.Equal(enemy.carSetup.carID, Mc.myKillerInfo.carID);
		Assert.Empty(FireTouchMove.instance.firing);

		Click("Dead/Cars/LobbyCar(Clone)#2 click");
		Assert.Equal("Car_4", Player.car_curr);
		// Continue respawns the player as Car_4 at the start, (0, 0, -50), with full health and
		// one death counted. Controls and the camera follow the new car.
		Click("Dead click_Continue");
		Assert.Null(OpenWindow);
		// Unity's overloaded == makes a destroyed object equal null, so this proves the old car
		// was destroyed.
		Assert.True(first == null);
		Assert.Equal("Car_4", Me.carSetup.carID);
		Assert.Equal(new Vector3(0f, 0f, -50f), Me.transform.position);
		Assert.Equal(Hp(Me).health_max, Hp(Me).health_curr);
		Assert.Equal(1, Me.deads);
		Assert.True(ModeScene.instance.rccCanvas[0].activeSelf);
		Assert.Equal(Me.transform, ModeScene.instance.cam.playerCar);
	}

	[Fact]
	public void WithinTheBattle_BotsDriveOff_CapturePoints_UseTheirAbilities_AndDamageThePlayer()
	{
		// With park false the bots roam. Over 20 one-second steps at least one bot must spend
		// ability charge (feature_curr below feature_max).
		Battle("Car_1", false);
		Dictionary<Car_Sync, Vector3> start = Bots(0).ToDictionary(b => b, b => b.transform.position);
		bool ability = false;
		for (int i = 0; i < 20; i++, EngineHost.Run(1f))
			ability |= Bots(0).Any(b => b.feature_curr < b.feature_max);
		Assert.True(ability);
		// A bot that died may be back at its spawn, so either moving more than 10 or having a
		// death passes.
		Assert.All(start, b => Assert.True(Vector3.Distance(b.Key.transform.position, b.Value) > 10f || b.Key.deads > 0));
		Assert.Contains(ModeScene.instance.points, p => p.captureTeam != 0);
		Assert.True(Mc.pointTeam_1 + Mc.pointTeam_2 > 0);
		Assert.True(Hp(Me).health_curr < Hp(Me).health_max);
	}

	// ---- the rules ----

	[Fact]
	public void InTheLobby_BotsWaitAtTheirSpawnsUnhurt()
	{
		// Battle is not used here. Until waits in the lobby until its timer is under 0.5 s and all
		// five bots exist, just before the battle begins.
		Service_AccountManager.instance.isIgnoreVersion = true;
		Click("MainMenu click_Play");
		Until(() => UI_Vis_Lobby.instance != null && UI_Vis_Lobby.instance.timerBattle < 0.5f && Bots(0).Count == 5, 25f);
		Assert.False(Mc.isBattle);
		// Team 1 bots wait at z -50, the player's side, and team 2 bots at z 50.
		Assert.All(Bots(0), b => Assert.Equal(b.team == 1 ? -50f : 50f, b.transform.position.z));
		Assert.All(Bots(0), b => Assert.Equal(Hp(b).health_max, Hp(b).health_curr));
	}

	[Fact]
	public void BotGuns_DealAFifthLessThanTheCatalogue_WhichKeepsItsDamage()
	{
		Battle("Car_1", false);
		Dictionary<string, int> catalogue = new Dictionary<string, int> { { "Weapon_1", 10 }, { "Weapon_2", 25 }, { "Weapon_3", 60 }, { "Weapon_4", 80 }, { "Weapon_5", 15 } };
		foreach (F3DFXController fx in Object.FindObjectsOfType<F3DFXController>())
		{
			// A gun's id is its parent object's name without (Clone). The catalogue keeps the
			// listed damage, while a bot's gun gets 80% of it, rounded: Weapon_2's 25 becomes 20
			// and Weapon_5's 15 becomes 12.
			string id = fx.transform.parent.name.Replace("(Clone)", "");
			Assert.Equal(catalogue[id], Service_Editor_Weapons.instance.getWeaponByID(id).damage);
			Assert.Equal(fx.car.carSetup.isBot ? Mathf.RoundToInt(catalogue[id] * 0.8f) : catalogue[id], fx.damage);
		}
	}

	[Fact]
	public void AFireButton_FiresItsWeaponBeyondItsAutoFireRangeUntilLetGo_AndTheKillCountsForThatWeaponsType()
	{
		Battle("Car_1", true, false);
		F3DPlayerTurretController shotgun = Me.turretController.Find(t => t.ID == 2);
		// Guns are silenced, then only the shotgun (turret ID 2) is allowed to fire again.
		shotgun.fxController.isCanFire = true;
		Click("FireTouchMove fireDown 2");
		EngineHost.Run(0.3f);
		for (int i = 0; i < 15; i++, EngineHost.Frame())
			Assert.True(shotgun.isFiring); // held with nothing before it, it keeps firing
		Click("FireTouchMove fireUp 2");
		EngineHost.Run(0.3f);
		// After the release, with an enemy 40 ahead at z -10, the shotgun stays quiet for a
		// second.
		Car_Sync enemy = Put(2, 0f, -10f);
		EngineHost.Run(1f);
		Assert.False(shotgun.isFiring);
		Hp(enemy).health_curr = 5f;
		Click("FireTouchMove fireDown 2");
		Until(() => Me.kills == 1, 1f);
		Assert.Equal(new[] { 0, 1 }, new[] { Mc.myStatKill_MachineGun, Mc.myStatKill_ShotGun });
		Assert.Equal(25 + Mathf.RoundToInt(Hp(enemy).health_max), Me.damage);
		Assert.Equal(Me.damage + 1, Me.points);
		// Auto fire stays off while the button is held and comes back on at its release.
		Assert.False(shotgun.isAutoFire);
		Click("FireTouchMove fireUp 2");
		Assert.True(shotgun.isAutoFire);
	}

	[Fact]
	public void ARocketsBlast_HitsEveryEnemyWithin15OfIt_AndNoTeamMate()
	{
		Battle("Car_5", true, false);
		// The rocket (turret ID 2 on Car_5) is the only gun turned back on. Its blast at hit also
		// reaches near, about 6.7 away, for the same 60, but not far (25 away) or the mate.
		// Me.damage is 60 + 60 = 120.
		Car_Sync hit = Put(2, 0f, -30f), near = Put(2, 6f, -27f, 1), far = Put(2, 0f, -5f, 2), mate = Put(1, -5f, -30f);
		EngineHost.Run(0.5f);
		Me.turretController.Find(t => t.ID == 2).fxController.isCanFire = true;
		EngineHost.Run(1f);
		Assert.Equal(new[] { 60f, 60f, 0f, 0f }, new[] { hit, near, far, mate }.Select(c => Hp(c).health_max - Hp(c).health_curr));
		Assert.Equal(120, Me.damage);
	}

	[Fact]
	public void AHealBurst_FallsBackToNormalHealthAfterTenSeconds_AndTheNextWaitsForTheReload()
	{
		Battle("Car_4", true, false);
		Car_Sync mate = Put(1, 5f, -45f), later = Put(1, 0f, -20f, 1);
		float max = Hp(mate).health_max;
		EngineHost.Run(1.2f);
		Command("key G 1");
		Command("key G 0");
		// At 5 s after the burst the mate's health_max is still raised, between 1.4 and 1.6 times.
		// A second press at about 6.2 s is refused, since later stays at 100.
		EngineHost.Run(5f);
		Assert.InRange(Hp(mate).health_max, 1.4f * max, 1.6f * max);
		Hold(later, new Vector3(-5f, 0f, -45f));
		Hp(later).health_curr = 100f;
		EngineHost.Run(1.2f);
		Command("key G 1");
		Command("key G 0");
		Assert.Equal(100f, Hp(later).health_curr);
		// This brings the time past 10 s since the burst: the mate's max and health are back to
		// the stored max, and the reloaded ability now heals later.
		EngineHost.Run(4.5f);
		Assert.Equal(max, Hp(mate).health_max);
		Assert.Equal(max, Hp(mate).health_curr, 1);
		Command("key G 1");
		Command("key G 0");
		Assert.True(Hp(later).health_curr > Hp(later).health_max_temp);
	}

	[Fact]
	public void TheBoost_EndsAfterFiveSeconds_AndCanBeUsedAgainOnlyAfterItsReload()
	{
		Battle("Car_3");
		RCC_CarControllerV3 rcc = Me.GetComponent<RCC_CarControllerV3>();
		float top = rcc.maxspeed;
		Command("key G 1");
		Command("key G 0");
		// The boost has ended by 5.1 s, and a press then is refused. A press at 10.1 s works, so
		// the reload finishes between those times.
		EngineHost.Run(5.1f);
		Assert.Equal(top, rcc.maxspeed);
		Command("key G 1");
		Command("key G 0");
		Assert.Equal(top, rcc.maxspeed);
		EngineHost.Run(5f);
		Command("key G 1");
		Command("key G 0");
		Assert.Equal(top * 1.5f, rcc.maxspeed);
	}

	[Fact]
	public void ADestroyedBot_IsHidden_ThenComesBackAtItsStartWithFullHealthThreeSecondsLater()
	{
		Battle();
		Car_Sync enemy = Put(2, 0f, -30f);
		// The Gaubica kill counts for the player, the bot and the Gaubica stat. forHide's first
		// child stays hidden at 2.8 s and shows again by 3.2 s, with full health and within 1 of
		// startPos.
		Hp(enemy).setDamage(100000, Me.gameObject, WeaponType.Gaubica);
		EngineHost.Frame();
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Me.kills, enemy.deads, Mc.myStatKill_Gaubica });
		Assert.False(Hp(enemy).forHide.GetChild(0).gameObject.activeSelf);
		EngineHost.Run(2.8f);
		Assert.False(Hp(enemy).forHide.GetChild(0).gameObject.activeSelf);
		EngineHost.Run(0.4f);
		Assert.True(Hp(enemy).forHide.GetChild(0).gameObject.activeSelf);
		Assert.Equal(Hp(enemy).health_max, Hp(enemy).health_curr);
		Assert.True(Vector3.Distance(Hp(enemy).startPos.position, enemy.transform.position) < 1f);
	}

	[Fact]
	public void TheDeadWindow_CountsDownTenSeconds_ThenRespawnsTheCurrentCar()
	{
		Battle();
		// At 3 s the timer reads 7. At 9.9 s the window is still open; by 10.1 s it has closed and
		// the player has respawned in the current car, Car_1, with one death counted in both
		// places.
		Hp(Me).setDamage(5000, Bots(2)[0].gameObject, WeaponType.ShotGun);
		EngineHost.Run(3f);
		Assert.Equal("7", TextAt("Dead/timer"));
		EngineHost.Run(6.9f);
		Assert.Equal("Dead", OpenWindow);
		EngineHost.Run(0.2f);
		Assert.Null(OpenWindow);
		Assert.Equal("Car_1", Me.carSetup.carID);
		Assert.Equal(new[] { 1, 1 }, new[] { Me.deads, Mc.myStatDeads });
	}
}
