/*
 * One tile in the skin list: it shows the skin icon, outlines the skin the current car wears, and
 * overlays closeSkin when the player has no record of that skin. Clicking it hands the catalog
 * entry to UI_Vis_Skins.viewSkinInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Vis_Skins_Item : MonoBehaviour {

	public Image imageSkin;
	public GameObject closeSkin;
	public Outline border;
	public Skin_Info skinInfo;
	public Service_Editor_Skins.Service_Editor_Skins_Item skinItem;

	void Start () {

	}

	void Update () {

	}

	public void setup(Skin_Info skinInfo_ = null , Service_Editor_Skins.Service_Editor_Skins_Item skinItem_ = null){
		skinInfo = skinInfo_;
		skinItem = skinItem_;

		//border
		border.enabled = (Service_PlayerData.instance.carInfoCurr.carSkin == skinItem_.skinID);

		if (skinInfo == null) {
			skinInfo = Service_PlayerData.instance.getSkinByID (skinItem.skinID);
		}

		if (skinInfo != null) {
			imageSkin.sprite = skinInfo.skinItem.icon;
			closeSkin.SetActive (false);
		} else {
			if (skinItem_ != null) {
				imageSkin.sprite = skinItem.icon;
				closeSkin.SetActive (true);
			}
		}
	}

	public void click(){
		UI_Vis_Skins.instance.viewSkinInfo (skinItem);
	}
}
