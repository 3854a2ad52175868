/*
 * Abstract MonoBehaviour base declaring four methods that every concrete mode must implement.
 */
using UnityEngine;

public abstract class Mode : MonoBehaviour{
	public abstract void logicWin();
	public abstract void initMode(ModeController modeController_);
	public abstract void startBattle();
	public abstract void checkStatePoint();
}
