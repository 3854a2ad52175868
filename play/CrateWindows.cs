// The crate windows: LootBox (the crate model opens, its rewards come one by one, then as a list) and the
// CrateInfo popup that the main menu's crate slots open for an empty or busy slot. A ready crate's slot
// opens the LootBox with "send MainMenu/crates/Box_<n> openCrate".
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
	static partial void Crates(Service_DataPrefabs data, List<GameObject> windows)
	{
		// The crate model, instantiated under Service_Crates.crateResp; setup paints the catalogue skin on its renderer.
		GameObject crate = EngineHost.Prefab("Crate");
		crateController cc = crate.AddComponent<crateController>();
		Wiring.Fill(cc);
		cc.crateRenderer.sharedMaterial = new Material();

		// Taps: "send LootBox ActionCrate" opens the crate, then shows each reward, then the list;
		// "send LootBox Close" takes them and goes back to the main menu.
		UI_Vis_Window w = Window("LootBox", windows);
		UI_Vis_LootBoxController box = Script<UI_Vis_LootBoxController>(w);
		box.cratePrefab = crate;
		box.oneReward = Wiring.Add<UI_Vis_CrateRewardOne>(EngineHost.Prefab("CrateRewardOne")).gameObject;
		box.oneRewardFromList = Wiring.Add<UI_Vis_CrateRewardList>(EngineHost.Prefab("CrateRewardList")).gameObject;
		box.tapToOpen = Label(w.gameObject, "tapToOpen", "Нажмите, чтобы открыть").gameObject;
		box.tapToGetReward = Label(w.gameObject, "tapToGetReward", "Нажмите, чтобы забрать награду").gameObject;
		box.tapToContunie = Label(w.gameObject, "tapToContunie", "Нажмите, чтобы продолжить").gameObject;
		box.tapToGetReward.SetActive(false);
		box.tapToContunie.SetActive(false);
		box.rewardPanel = Panel(w.gameObject, "rewardPanel");
		box.listRewardPanel = Panel(w.gameObject, "listRewardPanel", false);
		box.content = Panel(box.listRewardPanel, "content");
		box.counterRewardText = Label(w.gameObject, "counterRewardText", "");
		box.counterRewardText.gameObject.SetActive(false);
		Wiring.Fill(box);

		// CrateInfo: no class of its own; "send CrateInfo click_exit_popup" closes it.
		Window("CrateInfo", windows);
	}
}
