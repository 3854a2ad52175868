/*
 * Shows one player slot in the lobby. An empty playerID marks the slot as free. clear resets the
 * slot, setup fills in identity, and setCarAndTeam adds car and team.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Lobby_Player : MonoBehaviour
{
    /// <summary>
    /// Only squad slots show the avatar and switch from the waiting look to the set-up look in
    /// setup.
    /// </summary>
    public bool isSquad;
    public bool isChanged = false;
    public bool isOur = false;

    public string playerID;
    public int playerTeam;

    public Text player_name;
    public Text player_level;
    public Text car_name;
    public Image player_img;

    public GameObject player_ready;
    public GameObject player_wait;
    public GameObject player_Setuped;

    public GameObject player_NoCar;

    public Service_Editor_Cars.Service_Editor_Cars_Item car;

    public string allData;
    public string carID;

    /// <summary>
    /// Every slot starts free, which the lobby's free-slot search depends on.
    /// </summary>
    private void Awake()
    {
        clear();
    }

    private void Update()
    {

    }

    public void setup(string playerID_, string playerName, string playerLevel, string playerAvatar)
    {
        playerID = playerID_;

        player_name.text = playerName;
        if (player_level)
        {
            player_level.text = playerLevel;
        }

        if (isSquad)
        {
            player_img.sprite = Service_Editor_Avatars.instance.getItem(playerAvatar).img;

            player_wait.SetActive(false);
            player_Setuped.SetActive(true);
        }
    }

    public void setReady(bool isReady)
    {
        if (player_ready) player_ready.SetActive(isReady);
    }

    /// <summary>
    /// Replaces the image with the car's small image and switches the slot to its set-up look. team
    /// must be numeric text such as "1", because int.Parse throws on anything else.
    /// </summary>
    public void setCarAndTeam(string carID_, string team, string allData_)
    {
        isChanged = true;

        carID = carID_;
        allData = allData_;

        player_wait.SetActive(false);
        player_Setuped.SetActive(true);

        // Устанавливаем информацию о машине
        Service_Editor_Cars.Service_Editor_Cars_Item carInfo = car = Service_Editor_Cars.instance.getCarByID(carID);
        if (car_name)
        {
            car_name.text = carInfo.DisplayName;
        }

        if (player_img)
        {
            player_img.sprite = carInfo.img_small;
        }

        playerTeam = int.Parse(team);
    }

    /// <summary>
    /// Resets the slot to free and waiting and hides the ready mark. Name, car and team are left as
    /// they were, and the next setup overwrites them.
    /// </summary>
    public void clear()
    {
        playerID = string.Empty;

        if (player_wait) player_wait.SetActive(true);
        if (player_Setuped) player_Setuped.SetActive(false);

        if (player_ready) player_ready.SetActive(false);
    }
}
