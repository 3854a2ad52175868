// Stand-in for PUN classic's room and player data: PhotonPlayer, Room, RoomOptions, TypedLobby,
// AuthenticationValues, RaiseEventOptions and their enums, the Hashtable of properties, and the
// ToStringFull extension.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	// Properties by key; a missing key reads as null.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				return key != null && TryGetValue(key, out value) ? value : null;
			}
			set { base[key] = value; }
		}
	}
}

public class PhotonPlayer
{
	internal int ID = -1;
	internal string name = "";

	public Hashtable CustomProperties { get; } = new Hashtable();

	// The player of that actor number in the current room, or null.
	public static PhotonPlayer Find(int ID)
	{
		Room room = PhotonNetwork.room;
		return room != null ? room.players.Find(p => p.ID == ID) : null;
	}
}

public class Room
{
	internal readonly string name;
	internal readonly byte maxPlayers;
	internal readonly Hashtable customProperties;
	internal readonly string[] propertiesListedInLobby;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly List<PhotonNetwork.CachedEvent> cache = new List<PhotonNetwork.CachedEvent>();
	internal int masterClientId;
	internal int lastActor;

	internal Room(string name, RoomOptions options)
	{
		this.name = name;
		maxPlayers = options.MaxPlayers;
		customProperties = options.CustomRoomProperties ?? new Hashtable();
		propertiesListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
		IsVisible = options.IsVisible;
		IsOpen = true;
	}

	/// <summary>
	/// IsOpen and IsVisible are plain properties in this stub; in PUN, setting them on the joined
	/// room also sends the change to the server, which updates the room for every client.
	/// </summary>
	public bool IsOpen { get; set; }
	public bool IsVisible { get; set; }

	internal bool isFull { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }

	// Matchmaking sees only the properties the room lists for the lobby.
	internal bool matches(Hashtable expected)
	{
		if (expected == null)
			return true;
		foreach (KeyValuePair<object, object> pair in expected)
		{
			if (System.Array.IndexOf(propertiesListedInLobby, pair.Key as string) < 0 || !object.Equals(customProperties[pair.Key], pair.Value))
				return false;
		}
		return true;
	}
}

public class RoomOptions
{
	public byte MaxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;

	public bool IsVisible { get; set; } = true;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public enum CustomAuthenticationType { Custom = 0 }

public class AuthenticationValues
{
	internal string parameters = "";

	public AuthenticationValues() { }

	public AuthenticationValues(string userId)
	{
		UserId = userId;
	}

	public CustomAuthenticationType AuthType { get; set; }
	public string UserId { get; set; }

	public virtual void AddAuthParameter(string key, string value)
	{
		parameters += (parameters.Length > 0 ? "&" : "") + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value);
	}
}

public enum EventCaching { DoNotCache, AddToRoomCache }

public enum ReceiverGroup { Others, All }

public class RaiseEventOptions
{
	public EventCaching CachingOption;
	public byte InterestGroup;
	public int[] TargetActors;
	public ReceiverGroup Receivers;
}

public static class Extensions
{
	// "{a, b, c}", null shown as "null".
	public static string ToStringFull(this object[] data)
	{
		if (data == null)
			return "null";
		string[] parts = new string[data.Length];
		for (int i = 0; i < data.Length; i++)
			parts[i] = data[i] == null ? "null" : data[i].ToString();
		return "{" + string.Join(", ", parts) + "}";
	}
}
