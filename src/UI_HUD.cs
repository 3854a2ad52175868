using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle HUD: time left, the team scores from the local team's side, a marker per capture point
/// and per player (prefabs Service_DataPrefabs.hudPoint / hudPlayer), and for OnePoint the
/// countdown until the point opens and the centre panel of the point.
/// </summary>
public class UI_HUD : MonoBehaviour {
	public Text timer;
	public Text pointsOur;
	public Text pointsEnemy;
	public Text startPointTimer;
	public GameObject center;
	public UI_HUD_Point centerPoint;
	public Text countPlayersOur;
	public Text countPlayersEnemy;
	public Transform parentPoints;
	public Transform parentPlayersOur;
	public Transform parentPlayersEnemy;

	public List<UI_HUD_Point> points = new List<UI_HUD_Point>();
	public List<UI_HUD_Player> players = new List<UI_HUD_Player>();

	void Start () {
		initPoints();
	}

	// Один маркер на каждую точку сцены
	void initPoints()
	{
		if (points.Count > 0)
			return;
		for (int i = 0; i < ModeScene.instance.points.Length; i++)
		{
			UI_HUD_Point hudPoint = Instantiate(Service_DataPrefabs.instance.hudPoint, parentPoints).GetComponent<UI_HUD_Point>();
			hudPoint.setup(ModeScene.instance.points[i].idPoint);
			points.Add(hudPoint);
		}
	}

	/// <summary>
	/// Rebuilds the player markers; each entry is {name, team}, our team and the enemy apart.
	/// </summary>
	public void setupPlayers(List<string[]> playersData)
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i] != null)
				Destroy(players[i].gameObject);
		}
		players = new List<UI_HUD_Player>();

		for (int i = 0; i < playersData.Count; i++)
		{
			int team = int.Parse(playersData[i][1]);
			Transform parent = team == ModeController.instance.myTeam[0] ? parentPlayersOur : parentPlayersEnemy;
			UI_HUD_Player hudPlayer = Instantiate(Service_DataPrefabs.instance.hudPlayer, parent).GetComponent<UI_HUD_Player>();
			hudPlayer.setup(playersData[i][0], team);
			players.Add(hudPlayer);
		}
	}

	/// <summary>
	/// Time left in the battle, as m:ss.
	/// </summary>
	public void setTimer(int seconds)
	{
		timer.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}

	public void setStartPointTimer(int seconds)
	{
		startPointTimer.text = "" + seconds;
	}

	/// <summary>
	/// The centre panel replaces the countdown once the point is open.
	/// </summary>
	public void setCenter(bool isCenter)
	{
		center.SetActive(isCenter);
		startPointTimer.gameObject.SetActive(!isCenter);
	}

	/// <summary>
	/// counts[0] - our team on the point, counts[1] - the enemy.
	/// </summary>
	public void setCountPlayersInPoint(int[] counts)
	{
		countPlayersOur.text = "" + counts[0];
		countPlayersEnemy.text = "" + counts[1];
	}

	public void updatePoint(int idPoint, int captureTeam, float persentCapture)
	{
		initPoints();
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i].numPoint == idPoint)
				points[i].updateCapture(captureTeam, persentCapture);
		}
	}

	public void updateTeamPoint(int team_1, int team_2)
	{
		bool isTeam1 = ModeController.instance.myTeam[0] == 1;
		pointsOur.text = "" + (isTeam1 ? team_1 : team_2);
		pointsEnemy.text = "" + (isTeam1 ? team_2 : team_1);
	}
}
