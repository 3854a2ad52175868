// Registers the builders of the scenes the game loads (the engine stand-in runs them on LoadScene).
using UnityEngine;

public static class Scenes
{
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("test_garage", GarageScene.Build);
		EngineHost.RegisterScene("transition", BattleScenes.Transition);
		EngineHost.RegisterScene("Level_1", BattleScenes.Level_1);
		EngineHost.RegisterScene("Level_2", BattleScenes.Level_2);
	}
}
