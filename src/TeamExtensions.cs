/// <summary>
/// Team choice for a player entering a room, as ModeController.SetAvailableTeam2 does it in battle.
/// </summary>
public static class TeamExtensions
{
	/// <summary>
	/// Counts the room's other players by their "team" property, puts this player into the smaller
	/// team (team 1 on a tie; a squad keeps all its players in team 1), stores the choice in the
	/// local player's properties and returns {team, players in team 1, players in team 2}, the counts
	/// including this player.
	/// </summary>
	public static int[] SetAvailableTeam(this PhotonPlayer player, bool isSquad)
	{
		int[] teamToReturn = new int[3];
		PhotonPlayer[] players = PhotonNetwork.playerList;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] == player || players[i].CustomProperties["team"] == null)
				continue;
			if ((int)players[i].CustomProperties["team"] == 1)
				teamToReturn[1] += 1;
			else
				teamToReturn[2] += 1;
		}

		if (isSquad || teamToReturn[1] <= teamToReturn[2])
			teamToReturn[0] = 1;
		else
			teamToReturn[0] = 2;
		teamToReturn[teamToReturn[0]] += 1;

		PhotonNetwork.SetPlayerCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "team", teamToReturn[0] } });
		return teamToReturn;
	}
}
