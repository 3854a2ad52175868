/// <summary>
/// How Service_Connect enters a room: a random one, a new squad room, or the squad room roomID.
/// </summary>
public enum LobbyMode
{
	Normal,
	CreateSquad,
	JoinSquad
}
