/*
 * Animates the experience gained after a battle. setup reads the level, the starting experience
 * and the amount to add, then turns on the animation. Each frame, Update counts experience upward
 * and updates the "+N" label and the progress bar. The first time the bar is full, the level goes
 * up once and the level rewards are shown. When the count reaches its target, saveForAdd writes
 * the totals back to Service_AccountManager, and only then does click_Continue move on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_ResultExp : MonoBehaviour, IVisWindow {

		public static UI_Vis_ResultExp instance;

		public Text txt_level;
		public Text txt_Exp;
		public Text txt_SC;
		public Text txt_GC;
		public Image img_progress;

		public EMSimpleMotion[] anims_1;
		public string[] animNames_1;

		public EMOpenCloseMotion[] anims_2;
		public string[] animNames_2;

		public int level;
		public float exp;
		public int exp_start;
		public int exp_forAdd;
	
		public bool isAnimExp;
		public bool isNewLevel;
		public float speed = 5;

		private void Awake () {
				instance = this;
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
				if(!isAnimExp){return;}
				if(exp < exp_start + exp_forAdd){
						// Each frame adds exp_forAdd × deltaTime / speed, so the whole amount
						// takes about speed seconds: with speed 5 and 100 to add, about 20 per
						// second.
						exp += exp_forAdd * Time.deltaTime / speed;
				}else{
						// Clamping to the exact target lets the equality check below end the
						// animation.
						exp = exp_start + exp_forAdd;
				}
				txt_Exp.text = "+" + Mathf.RoundToInt(exp - exp_start);
				// isNewLevel allows only one level-up per animation, even if the bar fills again.
				if (img_progress.fillAmount == 1 && !isNewLevel) {
						Service_AccountManager.instance.isNewLevel = true;
						isNewLevel = true;
						level++;
						setNewLevel ();
						txt_level.text = "" + level;
				}
				if (exp == exp_start + exp_forAdd) {
						isAnimExp = false;
						saveForAdd ();
				}
				// The fill is the experience past getLevelAllExp(level), divided by
				// getLevelExp(level + 1). If those return 1000 and 500, then exp 1250 gives 0.5.
				img_progress.fillAmount = (exp - Service_PlayerData.instance.getLevelAllExp (level)) / Service_PlayerData.instance.getLevelExp (level + 1);
		}

		public void setup () {
				Debug.Log ("setup ResultExp");
				level = Service_PlayerData.instance.getPlayerLevel (0);

				exp_start = Service_PlayerData.instance.stat [3];
				img_progress.fillAmount = (exp - Service_PlayerData.instance.getLevelAllExp (level)) / Service_PlayerData.instance.getLevelExp (level + 1);
				txt_level.text = "" + level;

				exp_forAdd = Service_AccountManager.instance.forAdd_exp;
				exp = exp_start;
				isAnimExp = true;
		}

		private void setNewLevel () {
				txt_SC.text = "" + Service_PlayerData.instance.getLevelSC (level);
				txt_GC.text = "" + Service_PlayerData.instance.getLevelGC (level);

				for (int i = 0; i < anims_1.Length; i++) {
						anims_1 [i].PlayMotion (animNames_1 [i]);
				}
				for (int i = 0; i < anims_2.Length; i++) {
						anims_2 [i].Open (animNames_2 [i]);
				}
		}

		public void saveForAdd () {
				Service_AccountManager.instance.forAdd_exp = exp_forAdd;

				if (isNewLevel) {
						// Level rewards are queued only when a level-up happened during this
						// animation.
						Service_AccountManager.instance.forAdd_SC = Service_PlayerData.instance.getLevelSC (level);
						Service_AccountManager.instance.forAdd_GC = Service_PlayerData.instance.getLevelGC (level);
				}
		}

		public void click_Continue () {
				// Ignored while experience is still counting, so saveForAdd has run before the
				// next window opens.
				if (isAnimExp) {return;}
				UI_Func_Controller.instance.openWindow ("ResultGame", false, false);
		}

}
