/*
 * Tests the garage, from the car slots through crafting, upgrades, weapon slots, the
 * recommendation and skins, on a fresh account that the constructor logs in. The helpers wrap the
 * repeated steps: Relogin restarts on the saved data and runs a frame, Shown checks a path through
 * Program.Find, and CraftWeapon3 reaches the weapon craft through the recommendation. Each test
 * acts through clicks that must print nothing, then checks SC, GC, slots and the texts shown. Many
 * tests relogin to show the change was saved. The prices checked below follow from the start
 * values of 5000 SC and 100 GC.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The garage: car slots, stock and craft, CarInfo, upgrades, the weapon slots, the recommendation and
/// skins, each from a logged-in start with the clicks the buttons send, and what it saves checked after a restart.
/// The new account: Car_1 (10 blueprints) in slot 0 with Weapon_1/Weapon_2, slot 1 free, slot 2 for 50 GC,
/// slot 3 from level 3; Car_4 uncrafted with 10 blueprints; Weapon_3 uncrafted with 5 blueprints (2 a craft);
/// the skin Skin_Car_1_Camo owned; SC 5000, GC 100, level 1.
/// </summary>
public class GarageTests : GameTest
{
	static Car_Info Car(string id) { return Player.getCarByID(id); }

	public GarageTests()
	{
		StartGame();
		Login("bob", "pw");
	}

	static bool Shown(string path)
	{
		return Program.Find(path) != null;
	}

	static void Relogin()
	{
		Restart();
		Login("bob", "pw");
		EngineHost.Frame(); // the garage car's Start
	}

	static string GarageSkin()
	{
		// Reads the texture name of the garage car's first skin mesh, which tells which skin is
		// showing.
		return Service_Garage.instance.carCurrSetup.meshesForSkin[0].material.mainTexture.name;
	}

	// Weapon_3 crafted from the recommendation, which names it once no car has blueprints to use.
	static void CraftWeapon3()
	{
		Car("Car_1").craft = 0;
		Car("Car_4").craft = 0;
		Click("Canvas openWindow MainMenu");
		// The suggestion is checked before the click, so a different recommendation fails here
		// rather than in the craft.
		Assert.Contains("Скрафтить <color=lime>Ракетница", TextAt("MainMenu/recommend/recommendText"));
		Click("MainMenu click_Recommend");
		Click("WeaponInfo click_Craft");
	}

	[Fact]
	public void TheGarageShowsItsSlotsAndPicksAnotherSlottedCar()
	{
		// Slot 0 holds Car_1, slot 1 is free, slot 2 shows its 50 GC price, and slot 3 shows the
		// level 3 it needs.
		Click("MainMenu click_openWindow Cars");
		Assert.Equal("Car_1", TextAt("Cars/slot_0/car/carID"));
		Assert.True(Shown("Cars/slot_1/add"));
		Assert.Equal("50", TextAt("Cars/slot_2/buy/price"));
		Assert.Contains(">3<", TextAt("Cars/slot_3/locked/reqLevel"));

		Click("Canvas toBack");
		// SlotCar4 puts Car_4 in slot 1 and makes it current, so selecting slot 0 switches back
		// and swaps the garage model.
		SlotCar4();
		Assert.Equal("Car_4", Player.car_curr);
		Click("Cars/slot_0 click_SelectCar");
		Assert.Equal("Car_1", Player.car_curr);
		Assert.True(Shown("Car_1(Clone)"));
		Assert.False(Shown("Car_4(Clone)"));
		Assert.Equal("Гром", TextAt("Cars/txt_Name"));

		Relogin();
		// The saved slot index is 0, and the Car_1 model is built again after the restart.
		Assert.Equal(0, Player.slot_current);
		Assert.True(Shown("Car_1(Clone)"));
	}

	[Fact]
	public void ACraftedCarFromStockGoesIntoAFreeSlot()
	{
		CraftCar4();
		Click("MainMenu click_openWindow Cars");
		// A free slot opens CraftStock listing crafted cars that are not in a slot. Entry names
		// start with their index, so Car_4 is 0_Car_4.
		Click("Cars/slot_1 click_ChangeCarInSlot");
		Assert.Equal("CraftStock", OpenWindow);
		Assert.True(Shown("CraftStock/itemParent/0_Car_4"));
		Assert.False(Shown("CraftStock/itemParent/1_Car_1")); // slotted cars are not in stock

		// Picking entry 0 puts Car_4 in slot 1, makes it current and returns to Cars with its
		// model built.
		Click("CraftStock click_Item 0");
		Assert.Equal("Cars", OpenWindow);
		Assert.Equal("Car_4", TextAt("Cars/slot_1/car/carID"));
		Assert.True(Shown("Car_4(Clone)"));

		Relogin();
		Assert.Equal("Car_4", Player.slots[1]);
		Assert.Equal("Car_4", Player.car_curr);
		Click("MainMenu click_openWindow Cars");
		Assert.Equal("Пулемет", TextAt("Cars/weapon_0/txt_Name")); // its catalogue gun
	}

	[Fact]
	public void ACarTakenOutOfItsSlotGoesBackToStock()
	{
		SlotCar4();
		Click("Cars clickInfo");
		// Deselecting empties the slot, clears carInfoCurr and removes the model.
		Click("CarInfo click_deselect");
		Assert.True(Shown("Cars/slot_1/add"));
		Assert.Null(Player.carInfoCurr);
		Assert.False(Shown("Car_4(Clone)"));

		Relogin();
		// A slot reads "-" once freed, and the car's slot becomes -1.
		Assert.Equal("-", Player.slots[1]);
		Assert.Equal(-1, Car("Car_4").slot);
		Assert.Null(Player.carInfoCurr);
		Click("MainMenu click_openWindow stock_car");
		Assert.True(Shown("CraftStock/itemParent/0_Car_4"));
		Click("Canvas openWindow Cars");
		Click("Cars/slot_0 click_SelectCar"); // with no current car, a slotted one can be picked
		Assert.Equal("Car_1", Player.car_curr);
		Assert.True(Shown("Car_1(Clone)"));
	}

	[Fact]
	public void AStockCarGoesIntoASlotWhenNoCarIsCurrent()
	{
		SlotCar4();
		Click("Cars clickInfo");
		Click("CarInfo click_deselect");
		// Buying slot 2 spends 50 GC, and filling it while no car is current makes Car_4 current
		// again.
		Click("Cars/slot_2 click_BuySlot");
		Click("Cars/slot_2 click_ChangeCarInSlot");
		Click("CraftStock click_Item 0");
		Assert.Equal("Car_4", Player.slots[2]);
		Assert.Equal("Car_4", Player.car_curr);
	}

	[Fact]
	public void TheMainMenusStockOpensTheCarsInfoAfterASlotsListWasLeft()
	{
		CraftCar4();
		Click("MainMenu click_openWindow Cars");
		Click("Cars/slot_1 click_ChangeCarInSlot");
		// The slot's stock list is left with two toBack steps, so the stock opened next from the
		// main menu shows CarInfo and must not fill slot 1.
		Click("Canvas toBack");
		Click("Canvas toBack");
		Click("MainMenu click_openWindow stock_car");
		Click("CraftStock click_Item 0");
		Assert.Equal("Медик", TextAt("CarInfo/txt_Name"));
		Assert.Equal("-", Player.slots[1]);
		Assert.Equal("Car_1", Player.car_curr);
	}

	[Fact]
	public void BuyingASlotTakesItsGC()
	{
		Click("MainMenu click_openWindow Cars");
		// 100 GC minus the 50 GC price leaves 50.
		Click("Cars/slot_2 click_BuySlot");
		Assert.Equal(50, Player.GC);
		Assert.True(Shown("Cars/slot_2/add"));

		Relogin();
		// After buying, slot 2 reads 3, where it read 0 before.
		Assert.Equal("3", Player.slots[2]);
		Assert.Equal(50, Player.GC);
	}

	[Fact]
	public void ASlotIsNotBoughtWithTooLittleGC()
	{
		// 49 GC is one short of the 50 GC price, so nothing is spent and the buy child stays.
		Player.GC = 49;
		Click("MainMenu click_openWindow Cars");
		Click("Cars/slot_2 click_BuySlot");
		Assert.Equal(49, Player.GC);
		Assert.Equal("0", Player.slots[2]);
		Assert.True(Shown("Cars/slot_2/buy"));
	}

	[Fact]
	public void CarInfoShowsACarsDetails()
	{
		Click("MainMenu click_openWindow craft_car");
		// craft_car lists the cars still to craft. Entry 1 is Car_3, with 0 of its 15 blueprints
		// and a craft price of 2500 SC.
		Click("CraftStock click_Item 1");
		Assert.Equal("Car_3", Service_Garage.instance.temp_carID);
		Assert.Equal("Таран", TextAt("CarInfo/txt_Name"));
		Assert.Equal("1600 ед.", TextAt("CarInfo/txt_Armor"));
		Assert.Equal("0/15", TextAt("CarInfo/txt_progress"));
		Assert.Equal("2500", TextAt("CarInfo/btn_craft/txt_craft_Price"));

		UI_Func_Controller.instance.popup.GetComponent<UI_Vis_Window>().setup(); // set up again: the text is set, not added to
		// 15 blueprints needed minus 0 owned leaves 15 missing.
		Assert.Equal("Нехватает 15 чертежей для сборки", TextAt("CarInfo/txt_needPlansForCraft"));
	}

	[Fact]
	public void CraftingACarTakesItsSCAndMountsItsDefaultWeapons()
	{
		Player.stat[3] = 5001; // level 2, which Car_2 needs
		Player.addCar("Car_2").addCraft(10); // blueprints from a crate, as its Close gives them
		Click("MainMenu click_openWindow craft_car");
		Click("CraftStock click_Item 0");
		Assert.True(Shown("CraftStock/foot_Craft_CanCraft"));
		// 5000 minus 3500 is Car_2's 1500 SC price. Its blueprints drop to 0, and its default
		// weapons are placed in slots 0 and 1.
		Click("CarInfo click_Craft");

		Assert.Equal(3500, Player.SC);
		Assert.False(Shown("CarInfo"));
		Assert.False(Shown("CraftStock/itemParent/0_Car_2"));
		Assert.Equal(new[] { "Weapon_1", "Weapon_5", "-", "" }, Car("Car_2").weapons);
		// Weapon_5 is looked up as a copy bound to Car_2 in slot 1.
		Assert.NotNull(Player.getWeapon("Weapon_5", "Car_2", 1));

		Relogin();
		Assert.True(Car("Car_2").isCrafted);
		Assert.Equal(0, Car("Car_2").craft);
		Assert.Equal(new[] { "Weapon_1", "Weapon_5", "-", "" }, Car("Car_2").weapons);
	}

	[Fact]
	public void ACarIsNotCraftedWithoutBlueprintsNorBelowItsLevel()
	{
		Click("MainMenu click_openWindow craft_car");
		foreach (int item in new[] { 1, 2 }) // Car_3: no blueprints; Car_4: blueprints, but level 2 needed
		{
			Click("CraftStock click_Item " + item);
			Click("CarInfo click_Craft");
			Assert.True(Shown("CarInfo/window_NoBlueprints"));
			Click("CarInfo click_exit_popup");
		}
		// Neither refused craft spends SC or crafts Car_4.
		Assert.Equal(5000, Player.SC);
		Assert.False(Car("Car_4").isCrafted);

		Click("CraftStock click_Item 2");
		Click("CarInfo click_Craft");
		// window_NoBlueprints is shown again and is gone after 2.1 s of game time.
		EngineHost.Run(2.1f);
		Assert.False(Shown("CarInfo/window_NoBlueprints"));
	}

	[Fact]
	public void UpgradingACarRaisesItsLevelAndStatsForItsPrice()
	{
		Click("MainMenu click_openWindow Cars");
		Click("Cars clickInfo");
		// At level 1, Car_1 shows 1100 armor and a 1500 upgrade price.
		Assert.Equal("1100 ед.", TextAt("CarInfo/txt_Armor"));
		Assert.Equal("1500", TextAt("CarInfo/btn_upgrade/txt_upgrade_Price"));
		Click("CarInfo click_Upgrade");

		// 5000 minus 1500 is 3500. Level 2 adds 100 armor and needs 20 blueprints, and Car_1's 10
		// blueprints went into the upgrade, leaving 0/20.
		Assert.Equal(3500, Player.SC);
		Assert.Equal("2", TextAt("CarInfo/txt_Level"));
		Assert.Equal("1200 ед.", TextAt("CarInfo/txt_Armor"));
		Assert.Equal("88 км/ч", TextAt("CarInfo/txt_Speed"));
		Assert.Equal("0/20", TextAt("CarInfo/txt_progress"));
		// A base of 1000 fits the formula: 1000 + 500 × 1 is 1500 at level 1, and 1000 + 500 × 2
		// is 2000 at level 2.
		Assert.Equal("2000", TextAt("CarInfo/btn_upgrade/txt_upgrade_Price")); // price + price * 0.5 * level

		Relogin();
		Assert.Equal(2, Car("Car_1").carLevel);
		Assert.Equal(20, Car("Car_1").req_Craft);
	}

	[Fact]
	public void ACarUpgradeNeedsItsSCAndBlueprints()
	{
		// 1499 SC is one short of the 1500 price, so the level stays at 1.
		Player.SC = 1499;
		Click("MainMenu click_openWindow Cars");
		Click("Cars clickInfo");
		Click("CarInfo click_Upgrade");
		Assert.Equal(1, Car("Car_1").carLevel);

		Player.SC = 5000;
		Click("CarInfo click_Upgrade");
		Click("CarInfo click_Upgrade"); // 0 of 20 blueprints left
		Assert.Equal(2, Car("Car_1").carLevel);
		Assert.Equal(3500, Player.SC);
		Assert.True(Shown("CarInfo/window_NoBlueprints"));
	}

	[Fact]
	public void TheWeaponSlotsOfTheCurrentCarOpen()
	{
		Click("MainMenu click_openWindow Cars");
		// Car_1's third weapon slot is empty and shows "-". SetGuns then shows slots 0 to 2 and no
		// slot 3.
		Assert.Equal("-", TextAt("Cars/weapon_2/txt_Name"));
		Click("Cars/weapon_2 click");

		Assert.Equal("SetGuns", OpenWindow);
		Assert.Equal("Пулемет", TextAt("SetGuns/slot_0/txt_Name"));
		Assert.Equal("28", TextAt("SetGuns/slot_1/txt_damage"));
		Assert.True(Shown("SetGuns/slot_2/empty"));
		Assert.False(Shown("SetGuns/slot_3"));
	}

	[Fact]
	public void AWeaponFromStockGoesOntoASlotOfItsWeight()
	{
		CraftWeapon3();
		Click("MainMenu click_openWindow Cars");
		Click("Cars/weapon_2 click");
		Click("SetGuns/slot_2 click");
		Assert.Equal("CraftStock", OpenWindow);
		// temp_searchParamInt carries the slot's weight, 2, into the stock list.
		Assert.Equal(2, Service_Garage.instance.temp_searchParamInt);
		Click("CraftStock click_Item 0");

		Assert.Equal("SetGuns", OpenWindow);
		Assert.Equal("Ракетница", TextAt("SetGuns/slot_2/txt_Name"));
		// The mounted model is added under the garage car's weapon point for slot 2.
		Assert.NotNull(Service_Garage.instance.carCurrSetup.weapons[2].transform.Find("Weapon_3(Clone)"));

		Relogin();
		Assert.Equal("Weapon_3", Car("Car_1").weapons[2]);
		Assert.Equal(2, Player.getWeaponByID("Weapon_3").slot);
	}

	[Fact]
	public void AWeaponTakenOffGoesBackToStock()
	{
		Click("MainMenu click_openWindow Cars");
		Click("Cars/weapon_1 click");
		Click("SetGuns/slot_1 click_Deselect");
		Assert.True(Shown("SetGuns/slot_1/empty"));
		// Taking Weapon_2 off empties the slot and removes its model from the garage car.
		Assert.Null(Service_Garage.instance.carCurrSetup.weapons[1].transform.Find("Weapon_2(Clone)"));

		Relogin();
		Assert.Equal("-", Car("Car_1").weapons[1]);
		Assert.Equal(-1, Player.getWeaponByID("Weapon_2").slot);
	}

	[Fact]
	public void TheWeaponStockListsOnlyFreeCraftedCopiesOfTheSlotsWeight()
	{
		CraftWeapon3();
		Click("MainMenu click_openWindow Cars");
		Click("Cars/weapon_1 click");
		Click("SetGuns/slot_1 click_Deselect");
		Click("SetGuns/slot_1 click"); // weight 1: Weapon_2 taken off, not Weapon_3 (weight 2) nor Weapon_1 (mounted)
		// Only Weapon_2 is listed.
		Assert.Single(UI_Vis_CraftStock.instance.listItemsGO);
		Assert.True(Shown("CraftStock/itemParent/0_Weapon_2_1"));
	}

	[Fact]
	public void CraftingAWeaponUsesTheSharedBlueprints()
	{
		CraftWeapon3();

		// The craft costs 600 SC, so 5000 becomes 4400, and 5 blueprints minus 2 leave 3.
		Assert.Equal(4400, Player.SC);
		Assert.Equal(3, Player.getWeaponCraft("Weapon_3"));
		Assert.True(Player.getWeaponByID("Weapon_3").isCrafted);

		Relogin();
		Assert.True(Player.getWeaponByID("Weapon_3").isCrafted);
		Assert.Equal(3, Player.getWeaponCraft("Weapon_3"));
	}

	[Fact]
	public void AWeaponIsNotCraftedFromTheMainMenuWithoutItsBlueprints()
	{
		Car("Car_1").craft = 0;
		Car("Car_4").craft = 0;
		Click("Canvas openWindow MainMenu");
		Click("MainMenu click_Recommend"); // Ракетница, 5 of 2 blueprints
		// The craft reads the count at the click, not when the popup was built, so it is refused
		// and nothing is spent.
		Player.getWeaponByID("Weapon_3").addCraft(-4); // 1 left while its popup is open
		Click("WeaponInfo click_Craft");

		Assert.Equal(5000, Player.SC);
		Assert.False(Player.getWeaponByID("Weapon_3").isCrafted);
		Assert.True(Shown("WeaponInfo/window_NoBlueprints"));
	}

	[Fact]
	public void UpgradingAWeaponUsesTheSharedBlueprintsAndSC()
	{
		CraftWeapon3();
		// Once Weapon_3 is crafted, the suggestion becomes its upgrade to level 2.
		Assert.Contains("Улучшить <color=lime>Ракетница</color> до <color=lime>2", TextAt("MainMenu/recommend/recommendText"));
		Click("MainMenu click_Recommend");
		Assert.Equal("1", TextAt("WeaponInfo/txt_Level")); // the crafted copy, not another
		Click("WeaponInfo click_Upgrade");

		Assert.Equal("2", TextAt("WeaponInfo/txt_Level"));
		Assert.Equal("72 ед.", TextAt("WeaponInfo/txt_Damage"));
		// The upgrade uses 2 of the 3 blueprints, leaving 1.
		Assert.Equal(1, Player.getWeaponCraft("Weapon_3"));
		Assert.Equal(3500, Player.SC); // 600 + 600 * 0.5 * level 1

		Relogin();
		Assert.Equal(2, Player.getWeaponByID("Weapon_3").weaponLevel);
		Assert.Equal(1, Player.getWeaponCraft("Weapon_3"));
	}

	[Fact]
	public void TheRecommendationOpensTheRightPopup()
	{
		// Car_4, named Медик, is the first suggestion while it is still uncrafted.
		Assert.Contains("Медик", TextAt("MainMenu/recommend/recommendText"));
		Click("MainMenu click_Recommend");
		Assert.Equal("CarInfo", UI_Func_Controller.instance.popup.name);
		Assert.Equal("Медик", TextAt("CarInfo/txt_Name"));
		Assert.True(Shown("CarInfo/btn_craft/btn_craft_Can"));

		Click("CarInfo click_Craft");
		Assert.Contains("Улучшить <color=lime>Гром", TextAt("MainMenu/recommend/recommendText"));
		Click("MainMenu click_Recommend");
		Assert.True(Shown("CarInfo/btn_upgrade/btn_upgrade_Can"));
		Click("CarInfo click_Upgrade");
		Click("CarInfo click_Upgrade"); // 0 of 20 blueprints left
		Assert.Equal(2, Car("Car_1").carLevel);
		// Crafting Car_4 costs 1500 (5000 to 3500) and Car_1's upgrade 1500 more, leaving 2000.
		// The second upgrade is refused.
		Assert.Equal(2000, Player.SC);
		Assert.True(Shown("CarInfo/window_NoBlueprints"));
	}

	[Fact]
	public void TheRecommendationHidesOnceItsLastItemIsCrafted()
	{
		// With no blueprints left for Car_1 or Weapon_3, Car_4's craft is the only suggestion, and
		// after it the recommend panel hides.
		Car("Car_1").craft = 0;
		Player.getWeaponByID("Weapon_3").addCraft(-5);
		Click("Canvas openWindow MainMenu");
		CraftCar4(); // the one suggestion

		Assert.Equal(3500, Player.SC);
		Assert.False(Shown("MainMenu/recommend"));
	}

	[Fact]
	public void ASkinPreviewsOnTheGarageCarAndStaysOnceInstalled()
	{
		Click("MainMenu click_openWindow Cars");
		Click("Cars clickSkins");
		// The clone marked #2 previews the owned camo skin on the garage car. clickSetupSkin
		// installs it, giving the new skin state 3 and the old one 2.
		Click("scroll_itemParent/skinItem(Clone)#2 click");
		Assert.Equal("Skin_Car_1_Camo", GarageSkin());
		Assert.Equal("Гром: камуфляж", TextAt("Skins/panelInfo/skin_name"));
		Assert.True(Shown("Skins/panelInfo/btn"));
		Click("Skins clickSetupSkin");
		Assert.Equal(3, Player.getSkinByID("Skin_Car_1_Camo").skinState);
		Assert.Equal(2, Player.getSkinByID("Skin_Car_1").skinState);

		Relogin();
		Assert.Equal("Skin_Car_1_Camo", Car("Car_1").carSkin);
		Assert.Equal("Skin_Car_1_Camo", GarageSkin());
	}

	[Fact]
	public void ASkinPreviewIsUndoneWhenACarIsPicked()
	{
		Click("MainMenu click_openWindow Cars");
		Click("Cars clickSkins");
		Click("scroll_itemParent/skinItem(Clone)#2 click");
		Click("Canvas toBack");
		Click("Cars/slot_0 click_SelectCar");
		// A skin that was previewed but not installed is dropped when a car is selected, so Car_1
		// keeps Skin_Car_1.
		Assert.Equal("Skin_Car_1", Car("Car_1").carSkin);
	}

	[Fact]
	public void ACarWithNoSkinInstalledIsSetUpInTheGarageWithItsArmorAndGuns()
	{
		Player.addCar("Car_2", true, false); // from a crate's blueprints: no skin of its own
		Player.addCarToSlot("Car_2", 1, false);
		Click("MainMenu click_openWindow Cars");
		Click("Cars/slot_1 click_SelectCar");
		EngineHost.Frame(); // the garage car's Start
		Car_Setup car = Service_Garage.instance.carCurrSetup;
		// Even without a skin, the garage car is built with max health equal to the car's Armor
		// and with turret controllers for its weapons.
		Assert.Equal(Car("Car_2").Armor, car.GetComponent<Car_Health>().health_max);
		Assert.NotEmpty(car.GetComponentsInChildren<Forge3D.F3DPlayerTurretController>());
	}
}
