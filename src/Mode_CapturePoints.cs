using UnityEngine;

/// <summary>
/// Mode "capture points": every point of the scene is in play from the start and a held point
/// scores for its team each second (PointCapture). The master client runs the battle timer, sends
/// it to everyone once a second and ends the battle when it runs out.
/// </summary>
public class Mode_CapturePoints : Mode
{
	protected ModeController mc;

	public override void initMode(ModeController modeController_)
	{
		mc = modeController_;
		// Длительность боя из баланса
		mc.battleTimer_Max = Service_Balance.instance.time_CapturePoint;
	}

	public override void startBattle()
	{
		mc.pointTeam_1 = 0;
		mc.pointTeam_2 = 0;
		mc.updatePointToTeam(0, 0);
		mc.sec = 0;
	}

	/// <summary>
	/// Called every frame on every client; only the master client counts, and only during the battle.
	/// </summary>
	public override void logicWin()
	{
		if (!mc.isBattle || mc.isEndBattle || !PhotonNetwork.isMasterClient)
		{
			return;
		}

		mc.battleTimer -= Time.deltaTime;
		if (mc.battleTimer <= 0)
		{
			// battleEnd_Send clears isBattle, so the end is sent once.
			mc.battleTimer = 0;
			mc.battleTimer_Send();
			mc.battleEnd_Send();
			return;
		}

		mc.sec += Time.deltaTime;
		if (mc.sec >= 1)
		{
			mc.sec = 0;
			mc.battleTimer_Send();
			onSecond();
		}
	}

	/// <summary>
	/// Once a second on the master client during the battle.
	/// </summary>
	protected virtual void onSecond()
	{
	}

	/// <summary>
	/// Only called in OnePoint.
	/// </summary>
	public override void checkStatePoint()
	{
	}
}
