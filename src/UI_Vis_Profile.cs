/*
 * Shows the player's profile statistics, lets them pick an avatar and handles renaming. setup
 * reads Service_PlayerData into the text fields, copies the avatar and name into the popup,
 * rebuilds the avatar list and refreshes the header. Clicking an avatar goes through
 * click_changeAvatar, which stores the choice and runs setup again. A rename is checked first,
 * then either requested directly or sent to the pay panel. afterChangedName finishes a rename: it
 * stores the name, redraws the window, raises the rename counter and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Vis_Profile : MonoBehaviour, IVisWindow {

		/// <summary>
		/// Awake sets this, so the last window to awaken is the one other code reaches through it.
		/// </summary>
		public static UI_Vis_Profile instance;

		public Image img_Avatar;
		public Text txt_UserName;
		public Text txt_Level;
		public Text txt_Deads;
		public Text txt_Kills;
		public Text txt_KD;
		public Text txt_GC;
		public Text txt_Time;
		public Text txt_LikeCar;
		public Text txt_LikeWeapon;
		public Text txt_SC;

		public Image img_Avatar_PopUp;
		public Text txt_UserName_PopUp;
		public InputField txt_UserNameInput_PopUp;

		public RectTransform scroll;
		public Transform scroll_itemParent;
		public List<GameObject> listItemsGO;
		public GameObject avatarPrefab;

		/// <summary>
		/// Cached in setup from the current avatar; its sprite fills the main avatar image.
		/// </summary>
		private Service_Editor_Avatars.Service_Editor_Avatars_Item avatar;

		public GameObject payChangeName;
		/// <summary>
		/// Charged in "GC" through subVC when a rename needs paying for.
		/// </summary>
		public int priceChangeName;

		private void Awake () {
				instance = this;
		}

		private void Update () {
			
		}

		public void setup () {
				avatar = (Service_PlayerData.instance.getCurrAvatar()).avatarItem;
				img_Avatar.sprite = avatar.avatar;
				txt_UserName.text = Service_PlayerData.instance.displayName;
				txt_Level.text = "" + Service_PlayerData.instance.getPlayerLevel(0);
				txt_Kills.text = "" + Service_PlayerData.instance.stat[5];
				txt_Deads.text = "" + Service_PlayerData.instance.stat[6];
				// Kills divided by max(1, deaths), shown with two decimals: 10 kills and 4 deaths
				// give 2.50, and 7 kills with 0 deaths divide by 1 and give 7.00.
				txt_KD.text = string.Format("{0:N2}", ((float)Service_PlayerData.instance.stat[5] / (float)Mathf.Max(1, Service_PlayerData.instance.stat[6])));
				// stat[4] is divided by 3600 and rounded to whole hours, so 4000 becomes 1.11 and
				// shows 1.
				txt_Time.text = "" + (Mathf.RoundToInt(Service_PlayerData.instance.stat[4] / 3600f)) + " ч";
				txt_LikeCar.text = "" + Service_PlayerData.instance.getLikeCar();
				txt_LikeWeapon.text = "" + Service_PlayerData.instance.getLikeWeapon();
				txt_GC.text = "soon";
				txt_SC.text = "soon";

				// The popup copies the main fields, so these lines must run after those fields are
				// set.
				img_Avatar_PopUp.sprite = img_Avatar.sprite;
				txt_UserName_PopUp.text = txt_UserName.text;
				setupAvatars ();
				UI_Vis_Header.instance.updateInfo ();
		}

		private void setupAvatars () {
				// Old items are destroyed and the list is replaced, so calling setup again does
				// not stack duplicate avatars.
				for (int i = 0; i < listItemsGO.Count; i++) {
						Destroy (listItemsGO [i]);
				}
				listItemsGO = new List<GameObject>();
				for (int i = 0; i < Service_Editor_Avatars.instance.items.Count; i++) {
						var go = Instantiate (avatarPrefab);
						listItemsGO.Add (go);
						// SetParent keeps world position by default, so the scale is reset to one
						// right after parenting.
						go.transform.SetParent (scroll_itemParent);
						go.transform.localScale = Vector3.one;
						var item = go.GetComponent<UI_Vis_AvatarItem> ();
						item.window = this;
						item.setup (Service_Editor_Avatars.instance.items[i]);
				}
		}

		public void click_changeAvatar (string id) {
				Service_PlayerData.instance.changeAvatar (id, true);
				// Runs setup again so the image, popup and avatar list show the new choice.
				setup ();
		}
		public void click_changeDisplayName () {
				// Names shorter than 3 characters are rejected; "ab" fails and "abc" passes.
				if (txt_UserNameInput_PopUp.text.Length < 3) {
						UI_Func_Controller.instance.viewAlert ("Имя слишком короткое!", 3f);
						return;
				}

				var letters = txt_UserNameInput_PopUp.text.ToCharArray ();
				for (int i = 0; i < letters.Length; i++) {
						if (letters [i] == '>' || letters [i] == '&' || letters [i] == '/' || letters [i] == '<') {
								UI_Func_Controller.instance.viewAlert ("Имя не должно содержать '>', '<', '/', '&'", 3f);
								return;
						}
				}

				// stat[7] is raised only in afterChangedName, so the first rename is requested at
				// once and every later one opens the pay panel.
				if (Service_PlayerData.instance.stat [7] > 0) {
						payChangeName.SetActive (true);
				} else {
						Service_AccountManager.instance.changeDisplayName (txt_UserNameInput_PopUp.text);
				}
		}

		public void click_PayChangeName () {
				// The rename is requested only when subVC reports that the charge went through.
				if (Service_AccountManager.instance.subVC (priceChangeName, "GC")) {
						Service_AccountManager.instance.changeDisplayName (txt_UserNameInput_PopUp.text);
				}
		}

		public void click_ClosePopUp () {
				
		}
		public void afterChangedName () {
				UI_Func_Controller.instance.viewAlert ("Имя изменено!", 3f);
				// The name is set before setup so that setup shows the new value.
				Service_PlayerData.instance.displayName = txt_UserNameInput_PopUp.text;
				setup ();
				Service_PlayerData.instance.stat [7]++;
				Service_AccountManager.instance.savePlayerData (false, false, false, false, false, false, true, false, false, false);
		}
}
