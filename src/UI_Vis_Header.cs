using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Верхняя панель гаража: имя, уровень, SC, GC и аватарка игрока.
/// </summary>
public class UI_Vis_Header : MonoBehaviour {
	public static UI_Vis_Header instance;
	public Text txt_Name;
	public Text txt_Level;
	public Text txt_SC;
	public Text txt_GC;
	public Image img_Avatar;

	void Awake () {
		instance = this;
	}

	void Start () {
		updateInfo ();
	}

	/// <summary>
	/// До входа в игру данных нет, и панель не меняется.
	/// </summary>
	public void updateInfo () {
		if (!Service_PlayerData.instance || !Service_PlayerData.instance.isInit) {
			return;
		}
		txt_Name.text = Service_PlayerData.instance.displayName;
		txt_Level.text = "" + Service_PlayerData.instance.playerLevel;
		txt_SC.text = "" + Service_PlayerData.instance.SC;
		txt_GC.text = "" + Service_PlayerData.instance.GC;
		Avatar_Info avatar = Service_PlayerData.instance.getCurrAvatar ();
		if (avatar != null) {
			img_Avatar.sprite = avatar.avatarItem.avatar;
		}
	}
}
