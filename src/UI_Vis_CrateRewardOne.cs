using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Одна награда из ящика крупно: название, картинка, кол-во.
/// </summary>
public class UI_Vis_CrateRewardOne : MonoBehaviour {
	public Text txt_Name;
	public Image img;
	public Text txt_Num;

	public void setup(Service_Editor_CrateItems_Item item){
		txt_Name.text = item.displayName;
		img.sprite = item.img;
		txt_Num.text = "x" + item.num;
	}
}
