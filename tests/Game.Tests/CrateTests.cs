/*
 * Drives the crate flow through the same text commands the start accepts, on a fresh account that
 * the constructor logs in. Each UI test acts through Command, advances game time with
 * EngineHost.Run or Until, and then checks Player's crate data and the texts read by TextAt. The
 * first three tests then call Restart and Login again to show that the state came back from that
 * test's own PlayerPrefs file. The last two tests replace the crate item catalogue, add a test
 * crate and call getCrateItems directly, so its draw is checked without any window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The crates: start opening a crate from the main menu, its timer, the LootBox window and its
/// rewards, a match filling the battle crate and a won one filling the empty slot, and the draw of getCrateItems.
/// The new account holds Crate_1 (closed, 0.01 h) in slots 0 and 1, Crate_2 (fills in battles, 5) in slot 2,
/// slot 3 empty.
/// </summary>
public class CrateTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, and the base constructor has already reset the
	/// engine and chosen a new prefs file, so each test begins from the account described above.
	/// </summary>
	public CrateTests()
	{
		StartGame();
		Login("carol", "pw");
	}

	[Fact]
	public void AClosedCrateStartsItsTimerAndASecondClosedOneOpensCrateInfo()
	{
		// 0.01 h is 36 s, and 1.5 s of game time later 34.5 s remain, which the timer shows as 35.
		Command("send MainMenu/crates/Box_0 click");
		EngineHost.Run(1.5f);
		Assert.Equal(3, Player.crates_Data[0].crateState);
		Assert.Equal("35с.", TextAt("Box_0/state_Crate/Opening/Opening_timer"));

		// Slot 0 is already opening, so a click on the second closed crate leaves its state at 1
		// and shows CrateInfo as a popup over the main menu, which stays the open window.
		Command("send MainMenu/crates/Box_1 click");
		Assert.Equal(1, Player.crates_Data[1].crateState);
		Assert.Equal("CrateInfo", UI_Func_Controller.instance.popup.name);
		Assert.Equal("MainMenu", OpenWindow);
		Command("send CrateInfo click_exit_popup");
		Assert.Null(GameObject.Find("CrateInfo"));

		// After the restart, both the opening state and the active Opening and Close children are
		// rebuilt from the saved data.
		Restart();
		Login("carol", "pw");
		Assert.Equal(3, Player.crates_Data[0].crateState);
		Assert.NotNull(GameObject.Find("Box_0/state_Crate/Opening"));
		Assert.NotNull(GameObject.Find("Box_1/state_Crate/Close"));
	}

	[Fact]
	public void AReadyCrateShowsEachRewardThenTheListAndGivesThemOnClose()
	{
		Command("send MainMenu/crates/Box_0 click");
		// 37 s is more than the crate's 36 s, so the crate is ready and shows its open text.
		EngineHost.Run(37f);
		Assert.Equal("Открыть!", TextAt("Box_0/state_Crate/Open/Open_textOpen"));

		Command("send Box_0 openCrate");
		Assert.Equal("LootBox", OpenWindow);
		Assert.NotNull(GameObject.Find("crateResp/Crate(Clone)"));
		Command("send LootBox ActionCrate"); // the lid opens
		List<string> shown = new List<string>();
		// Each further ActionCrate shows the next reward until tapToContunie appears, and each
		// pass records what it shows. The cap of 20 keeps the loop from running on if that text
		// never comes.
		for (int i = 0; i < 20 && TextAt("LootBox/tapToContunie") == null; i++)
		{
			Command("send LootBox ActionCrate");
			shown.Add(TextAt("rewardPanel/CrateRewardOne(Clone)/txt_Name") + " " + TextAt("rewardPanel/CrateRewardOne(Clone)/txt_Num"));
		}
		Command("send LootBox ActionCrate"); // the list
		UI_Vis_CrateRewardList[] rows = GameObject.Find("LootBox/listRewardPanel/content").GetComponentsInChildren<UI_Vis_CrateRewardList>();
		// Both sides are sorted because the list need not keep the order the rewards were shown
		// in, and a repeated reward must appear the same number of times on both sides.
		Assert.Equal(shown.OrderBy(s => s), rows.Select(r => r.txt_Name.text + " " + r.txt_Num.text).OrderBy(s => s));
		Assert.Contains(shown, s => s.StartsWith("Монеты"));

		// what each shown reward must make of the account: amounts grow by its number, skins and avatars are owned
		Dictionary<Service_Editor_CrateItems_Item, int> expected = new Dictionary<Service_Editor_CrateItems_Item, int>();
		foreach (UI_Vis_CrateRewardList row in rows)
		{
			// Rows are matched to catalogue items by display name, so the first item with that
			// name is taken. The count skips the first character of txt_Num, so a text whose
			// digits read 5 expects 5 more than is owned now.
			Service_Editor_CrateItems_Item item = Service_Editor_CrateItems.instance.items.First(x => x.displayName == row.txt_Name.text);
			bool counted = item.typeReward != CrateItem_Type.Skin_Car && item.typeReward != CrateItem_Type.Avatar;
			expected[item] = counted ? Owned(item) + int.Parse(row.txt_Num.text.Substring(1)) : 1;
		}
		// Rewards are given only on Close, which is why the expected amounts were read before it;
		// the crate model is removed along with the window.
		Command("send LootBox Close");
		Assert.Equal("MainMenu", OpenWindow);
		Assert.Null(GameObject.Find("crateResp/Crate(Clone)"));
		foreach (KeyValuePair<Service_Editor_CrateItems_Item, int> e in expected)
			Assert.Equal(e.Value, Owned(e.Key));

		Restart();
		Login("carol", "pw");
		// The items are looked up again by id because the catalogue objects from before the
		// restart belong to the old engine.
		foreach (KeyValuePair<Service_Editor_CrateItems_Item, int> e in expected)
			Assert.Equal(e.Value, Owned(Service_Editor_CrateItems.instance.getItem(e.Key.id)));
		Assert.Null(Player.crates_Data[0].crateItem);
		// Once opened and paid out, the slot holds no crate and shows its empty text.
		Assert.Equal("Пустой слот", TextAt("Box_0/state_Empty/state_Empty_text"));
	}

	/// <summary>
	/// Reads what the account holds, in the unit the reward adds to. SC and GC give the coin
	/// totals, cars and weapon crafts give blueprint counts, and skins give 1 or 0. Every other
	/// type, avatars included, is checked as an owned avatar. A car that is not on the account
	/// counts 0.
	/// </summary>
	static int Owned(Service_Editor_CrateItems_Item item)
	{
		switch (item.typeReward)
		{
			case CrateItem_Type.SC: return Player.SC;
			case CrateItem_Type.GC: return Player.GC;
			case CrateItem_Type.Car: return Player.getCarByID(item.id) != null ? Player.getCarByID(item.id).craft : 0;
			case CrateItem_Type.Craft_Weapon: return Player.getWeaponCraft(item.id);
			case CrateItem_Type.Skin_Car: return Player.getSkinByID(item.id) != null ? 1 : 0;
			default: return Player.getAvatarByID(item.id) != null ? 1 : 0;
		}
	}

	[Fact]
	public void AMatchAddsOneToTheBattleCrate_WhichOpensWhenFull_AndAWonMatchFillsTheEmptySlot()
	{
		// The battle crate fills at 5, so starting it at 4 means a single match fills it.
		Player.crates_Data[2].num = 4;
		Play(60f);
		ToBattle();
		// The 60 s battle set by Play is cut short here: the timer is set nearly to zero with a 3
		// to 0 score.
		EndBattle(3, 0); // our team 1 wins
		Until(() => OpenWindow == "ResultExp", 15f);
		// Click asserts that nothing is printed, so the experience animation has to finish before
		// Continue is sent.
		Until(() => !UI_Vis_ResultExp.instance.isAnimExp, 6f);
		Click("ResultExp click_Continue");
		Click("ResultGame toContinue");
		Until(() => OpenWindow == "MainMenu", 5f);

		Restart();
		Login("carol", "pw");
		// A count of 5 and the Open child show the battle crate is full, and slot 3, empty at the
		// start, now holds the crate from the win.
		Assert.Equal(5, Player.crates_Data[2].num);
		Assert.NotNull(GameObject.Find("Box_2/state_Crate/Open"));
		Assert.Equal(Player.crates_Data[3].crateItem.displayName, TextAt("Box_3/state_Crate/crateName"));
	}

	[Fact]
	public void GetCrateItemsDrawsTheGuaranteedRaritiesWithinTheLevelCountsRepeatsAndAddsMoney()
	{
		// SC and GC have req_level 100, and Weapon_4, the only Legend, has req_level 2.
		Service_Editor_CrateItems.instance.items = new List<Service_Editor_CrateItems_Item>
		{
			new Service_Editor_CrateItems_Item { id = "SC", req_level = 100, typeReward = CrateItem_Type.SC },
			new Service_Editor_CrateItems_Item { id = "GC", req_level = 100, typeReward = CrateItem_Type.GC },
			new Service_Editor_CrateItems_Item { id = "Car_2", rarity = CrateItem_Rarity.Rare, typeReward = CrateItem_Type.Car },
			new Service_Editor_CrateItems_Item { id = "Ava_5", rarity = CrateItem_Rarity.Epic, typeReward = CrateItem_Type.Avatar },
			new Service_Editor_CrateItems_Item { id = "Weapon_4", req_level = 2, rarity = CrateItem_Rarity.Legend, typeReward = CrateItem_Type.Craft_Weapon },
		};
		// numItems 5 is exactly 3 Rare + 1 Epic + 1 Legend guarantees, so every item comes from a
		// guarantee.
		Service_Editor_Crates.instance.items.Add(new Service_Editor_Crates.Service_Editor_Crates_Item
		{
			id = "Crate_T", numItems = 5, garant_Rare = 3, garant_Epic = 1, garant_Legend = 1, SC_Min = 10, SC_Max = 20
		});

		List<Service_Editor_CrateItems_Item> items = Service_Crates.instance.getCrateItems("Crate_T");

		// All three Rare draws land on Car_2, the only Rare, and merge into one entry with num 3.
		// Epic gives Ava_5 once. The Legend draw yields nothing, and the coins come last as one SC
		// entry.
		Assert.Equal(new[] { "Car_2", "Ava_5", "SC" }, items.Select(i => i.id));
		Assert.Equal(3, items[0].num);
		Assert.Equal(1, items[1].num);
		Assert.InRange(items[2].num, 10, 20);
	}

	[Fact]
	public void GetCrateItemsRollsOneItemOfOneRarityForEachOfItsItems()
	{
		Service_Editor_CrateItems.instance.items = new List<Service_Editor_CrateItems_Item>
		{
			new Service_Editor_CrateItems_Item { id = "SC", req_level = 100, typeReward = CrateItem_Type.SC },
			new Service_Editor_CrateItems_Item { id = "GC", req_level = 100, typeReward = CrateItem_Type.GC },
			new Service_Editor_CrateItems_Item { id = "Car_1", rarity = CrateItem_Rarity.Normal, typeReward = CrateItem_Type.Car },
			new Service_Editor_CrateItems_Item { id = "Car_2", rarity = CrateItem_Rarity.Rare, typeReward = CrateItem_Type.Car },
		};
		// There are no guarantees, so each of the three items is a roll. With no SC range set, no
		// coin entry is expected.
		Service_Editor_Crates.instance.items.Add(new Service_Editor_Crates.Service_Editor_Crates_Item
		{
			id = "Crate_T", numItems = 3, chance_Normal = 110, chance_Rare = 110 // every roll is rare
		});

		List<Service_Editor_CrateItems_Item> items = Service_Crates.instance.getCrateItems("Crate_T");

		// All three rolls give Car_2, the only Rare item, and they merge into a single entry with
		// num 3.
		Assert.Equal(new[] { "Car_2" }, items.Select(i => i.id));
		Assert.Equal(3, items[0].num);
	}
}
