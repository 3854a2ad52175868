using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD marker holding a player's name label and team number.
/// </summary>
public class UI_HUD_Player : MonoBehaviour {
    public Text playerName;
    public int team;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only fills in the values and has no effect on colour.
    /// </summary>
    public void setup(string playerName_, int team_)
    {
        playerName.text = playerName_;
        team = team_;
    }
}
