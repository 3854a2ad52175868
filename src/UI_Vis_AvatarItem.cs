/*
 * One cell in the avatar picker: setup shows the avatar sprite and locks the cell if the player
 * does not own that avatar, and click passes the id to the profile window only when the cell is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_AvatarItem : MonoBehaviour {
	public Image avatar;
	public GameObject goLock;
	public UI_Vis_Profile window;
	private Service_Editor_Avatars.Service_Editor_Avatars_Item item;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void setup(Service_Editor_Avatars.Service_Editor_Avatars_Item item_){
		item = item_;
		avatar.sprite = item.avatar;
		// Ownership is read only here, and click treats the lock object's active state as the
		// ownership flag, so setup must run before click.
		goLock.SetActive(!Service_PlayerData.instance.isHasAvatar(item.id));

	}

	public void click(){
		if(!goLock.activeSelf){
			window.click_changeAvatar(item.id);
		}else{
			UI_Func_Controller.instance.viewAlert("Эта аватарка еще не получена!", 3);
		}
	}


}
