/*
 * Holds one player's match stats and orders players by points through IComparable, so sorting a
 * list of them puts the lowest points first.
 */
using UnityEngine;

public class PlayerInfo : System.IComparable {
	public int id;
	public string username;
	public int team;
	public int points;
	public int damage;
	public int kills;
	public int deads;
	public string carID;
	public string allDataStr;
	
	public int CompareTo(object obj)
    {
        // Null sorts before any player; a non-PlayerInfo argument throws ArgumentException.
        if (obj == null) return 1;

        PlayerInfo otherPlayer = obj as PlayerInfo;
        if (otherPlayer != null)
            return this.points.CompareTo(otherPlayer.points);
        else
            throw new System.ArgumentException("Object is not a PlayerInfo");
    }

    /// <summary>
    /// Copies every argument into its field as given, with no checks.
    /// </summary>
    public PlayerInfo(int id_, string username_, int team_, int points_, int damage_, int kills_, int deads_, string carID_, string allDataStr_)
    {
    	this.id = id_;
    	this.username = username_;
    	this.team = team_;
    	this.points = points_;
    	this.damage = damage_;
    	this.kills = kills_;
    	this.deads = deads_;
    	this.carID = carID_;
    	this.allDataStr = allDataStr_;
    }
}
