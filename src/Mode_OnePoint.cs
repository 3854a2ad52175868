using UnityEngine;

/// <summary>
/// Mode "one point": the single point (ModeScene.points[0]) stays hidden until a countdown from the
/// start of the battle ends; the master client sends the countdown once a second and then turns the
/// point on for everyone. The HUD centre shows who holds the point.
/// </summary>
public class Mode_OnePoint : Mode_CapturePoints
{
	public float timerStartPoint_Max = 20;
	public float timerStartPoint;
	public bool isTimerStartPoint;

	public override void initMode(ModeController modeController_)
	{
		base.initMode(modeController_);
		ModeScene.instance.points[0].gameObject.SetActive(false);
		mc.modeScene.hud.setCenter(false);
	}

	public override void startBattle()
	{
		base.startBattle();
		timerStartPoint = timerStartPoint_Max;
		isTimerStartPoint = true;
	}

	public override void logicWin()
	{
		base.logicWin();
		if (!isTimerStartPoint || !mc.isBattle || !PhotonNetwork.isMasterClient)
		{
			return;
		}

		timerStartPoint -= Time.deltaTime;
		if (timerStartPoint <= 0)
		{
			isTimerStartPoint = false;
			mc.startPointEnable_Send();
		}
	}

	protected override void onSecond()
	{
		if (isTimerStartPoint)
		{
			mc.startPointTimer_Send(Mathf.RoundToInt(timerStartPoint));
		}
	}

	/// <summary>
	/// After each capture or progress update of the point, on every client.
	/// </summary>
	public override void checkStatePoint()
	{
		PointCapture point = ModeScene.instance.points[0];
		mc.modeScene.hud.centerPoint.updateCapture(point.captureTeam, point.captureVal / point.captureVal_Max);
	}
}
