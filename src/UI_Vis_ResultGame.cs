/*
 * Drives the end-of-battle results screen. setup hides the game UI, computes the player's reward
 * and fills the team tables, then shows the player page. The pages are player, our team and enemy
 * team, tracked by state. The next and prev buttons and the swipe handlers move between them in
 * that order. Rewards build up in the forAdd fields: the base amounts first, then the VIP bonus at
 * once and the ad bonus after a rewarded ad. toContinue passes them to Service_AccountManager,
 * leaves the Photon room and loads the garage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class UI_Vis_ResultGame : MonoBehaviour, IVisWindow {

		/// <summary>
		/// 0 is defeat, 1 is win and 2 is standoff, matching the branches that show banners and log
		/// analytics.
		/// </summary>
		public int isWin;
		public GameObject go_win;
		public GameObject go_defeat;
		public GameObject go_standoff;

		public GameObject go_main;
		public GameObject go_main_win;
		public GameObject go_main_defeat;
		public GameObject go_main_standoff;

		public GameObject go_imgResult_win;
		public GameObject go_imgResult_defeat;

		public GameObject go_player;
		public GameObject go_commandOur;
		public GameObject go_commandEnemy;
		public GameObject go_btnNext;
		public GameObject go_btnPrev;
		public GameObject go_btnAD;
		public GameObject go_btnVIP;

		public Text txt_damage;
		public Text txt_deads;
		public Text txt_kills;
		public Text txt_normal_money;
		public Text txt_normal_exp;
		public Text txt_ad_money;
		public Text txt_ad_exp;
		public Text txt_vip_money;
		public Text txt_vip_exp;

		public Image[] our_avatars;
		public Text[] our_playerName;
		public Text[] our_kills;
		public Text[] our_deads;
		public Image[] enemy_avatars;
		public Text[] enemy_playerName;
		public Text[] enemy_kills;
		public Text[] enemy_deads;

		public EMOpenCloseMotion anim_player;
		public EMOpenCloseMotion anim_commandOur;
		public EMOpenCloseMotion anim_commandEnemy;
		public GameObject[] panels_our;
		public GameObject[] panels_enemies;

		public int money;
		public int money_ad;
		public int money_vip;
		public int exp;
		public int exp_ad;
		public int exp_vip;
		public bool isVIP;

		/// <summary>
		/// These are the totals saved in toContinue. setupPlayerStat sets them to the base amounts,
		/// and the VIP and ad bonuses are added on top.
		/// </summary>
		public int forAdd_money;
		public int forAdd_exp;
		public int forAdd_time;
		public int forAdd_kills;
		public int forAdd_deads;
		public List <KeyValuePair<int,int>> forAdd_invetoryTime;

		private float reward;

		private int ourCount;
		private int enemyCount;

		private int state; // 1 - player	2 - our	3 - enemy

		private bool isCanSwipe;
		/// <summary>
		/// Swipe starts tracking a finger only while this is -1, and sets it back to -1 after a
		/// finished swipe.
		/// </summary>
		private int SwipeID;
		private Vector2 StartPos;
		/// <summary>
		/// Compared with offsets in touch.position, which are screen pixels.
		/// </summary>
		public float minMovement=0.1f;

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		}

		public void setup () {
				Debug.Log ("setup result game");

				// The in-game UI is hidden before the result pages are filled and shown.
				ModeController.instance.showGameUI (false);

				setupPlayerStat ();
				setupCommandStat ();

				toResultPlayer ();
		}

		private void openResult (int isWin_) {

				isWin = isWin_;
				if (isWin == 1) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "win", "", 1);}
				if (isWin == 0) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "defeat", "", 1);}
				if (isWin == 2) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "standoff", "", 1);}

				go_defeat.SetActive (isWin == 0);
				go_win.SetActive (isWin == 1);
				go_standoff.SetActive (isWin == 2);

				// Invoke calls the method by its name string, so renaming toResultPlayer would
				// stop this delayed call without a compile error.
				Invoke ("toResultPlayer", 3f);
		}

		public void toResultPlayer () {
				// The result is read again from ModeController each time the player page opens.
				isWin = ModeController.instance.resultBattle;

				state = 1;
				isCanSwipe = true;

				go_defeat.SetActive (false);
				go_win.SetActive (false);
				go_standoff.SetActive (false);

				go_main.SetActive (true);
				go_main_defeat.SetActive (isWin == 0);
				go_main_win.SetActive (isWin == 1);
				go_main_standoff.SetActive (isWin == 2);

				go_player.SetActive (true);
				go_btnNext.SetActive (true);
				go_btnPrev.SetActive (false);
				go_commandOur.SetActive (false);
				go_commandEnemy.SetActive (false);

				// OpenAtStart is set before Open for each page animation.
				anim_player.OpenAtStart = true;
				anim_player.Open ("Motionccff3");
		}
	
		/// <summary>
		/// Our team is the middle page, so it shows both buttons. The enemy page is last, so it
		/// shows only prev.
		/// </summary>
		public void toResultCommand (bool isOur) {
				if(isOur){	state = 2;	
				}else{		state = 3;	}

				go_player.SetActive (false);
				go_commandOur.SetActive (isOur);
				go_commandEnemy.SetActive (!isOur);

				if (isOur) {
						go_btnNext.SetActive (true);
						go_btnPrev.SetActive (true);
						anim_commandOur.OpenAtStart = true;
						anim_commandOur.Open ("Motion9ae0e");
				}else{
						go_btnNext.SetActive (false);
						go_btnPrev.SetActive (true);
						anim_commandEnemy.OpenAtStart = true;
						anim_commandEnemy.Open ("Motion9ae0e");
				}
		}

		public void toContinue () {

				// The room is left and the totals saved before the garage scene is loaded.
				PhotonNetwork.LeaveRoom ();
				Service_AccountManager.instance.saveBattleStat_ForAdd (isWin,forAdd_money, forAdd_exp, forAdd_time, forAdd_kills, forAdd_deads, forAdd_invetoryTime);
				Service_Connect.loadScene ("test_garage");
		}

		public void toAD () {
				// GetAdReward removes itself once it runs, so one finished ad grants the bonus
				// once.
				AdsManager.instance.AdsFinished += GetAdReward;
				AdsManager.instance.ShowRewardedAd ();
				Debug.Log ("toAD");

		}

				void GetAdReward () {
						if (isWin == 1) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "ads", "win", 1);}
						if (isWin == 0) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "ads", "defeat", 1);}
						if (isWin == 2) {GoogleAnalyticsV4.instance.LogEvent ("resultGame", "ads", "standoff", 1);}

						AdsManager.instance.AdsFinished -= GetAdReward;
						// Only the ad bonus is added, because the forAdd fields already hold the
						// base amounts.
						forAdd_money += money_ad;
						forAdd_exp += exp_ad;
						go_btnAD.SetActive (false);
				}

		public void toVIP () {
				Debug.Log ("toVIP");
		}

		/// <summary>
		/// Moves forward from player to our team to enemy; on the enemy page it does nothing.
		/// </summary>
		public void toSwipeRight () {
				if(state == 1){
						toResultCommand (true);
				}else if (state == 2) {
						toResultCommand (false);
				}
		}		

		/// <summary>
		/// Moves back from enemy to our team to player; on the player page it does nothing.
		/// </summary>
		public void toSwipeLeft () {
				if(state == 3){
						toResultCommand (true);
				}else if (state == 2) {
						toResultPlayer ();
				}
		}

	#region setup

		private void setupPlayerStat () {
				if (ModeController.instance.myCarSync != null) {
						// reward = base + kills × reward_Kills − deaths × penalty_Deads. With base
						// 100, 3 kills at 20 and 2 deaths at 10, this gives 140. Money and
						// experience both take that rounded value, while the labels show
						// ModeController's myStat counters.
						reward = Service_Balance.instance.reward_Base + ModeController.instance.myCarSync.kills * Service_Balance.instance.reward_Kills - ModeController.instance.myCarSync.deads * Service_Balance.instance.penalty_Deads;
						money = Mathf.RoundToInt (reward);
						exp = Mathf.RoundToInt (reward);
						txt_damage.text = "" + ModeController.instance.myStatDamage;
						txt_kills.text = "" + ModeController.instance.myStatKills;
						txt_deads.text = "" + ModeController.instance.myStatDeads;
				}else{
						reward = 0;
						money = 0;
						exp = 0;
						txt_damage.text = "" + 0;
						txt_kills.text = "" + 0;
						txt_deads.text = "" + 0;
				}
				// Each bonus is only the extra part, round(base × percent) − base. Money 140 with
				// rewardPercent_AD 1.5 gives 210 − 140 = 70.
				money_ad = Mathf.RoundToInt (money * Service_Balance.instance.rewardPercent_AD) - money;
				money_vip = Mathf.RoundToInt (money * Service_Balance.instance.rewardPercent_VIP) - money;
				exp_ad = Mathf.RoundToInt (exp * Service_Balance.instance.rewardPercent_AD) - exp;
				exp_vip = Mathf.RoundToInt (exp * Service_Balance.instance.rewardPercent_VIP) - exp;

				txt_normal_money.text = "" + money;
				txt_normal_exp.text = "" + exp;
				txt_ad_money.text = "+" + money_ad;
				txt_ad_exp.text = "+" + exp_ad;
				txt_vip_money.text = "+" + money_vip;
				txt_vip_exp.text = "+" + exp_vip;

				forAdd_money = money;
				forAdd_exp = exp;
				forAdd_time = Mathf.RoundToInt (ModeController.instance.myStatTime);
				forAdd_kills = ModeController.instance.myStatKills;
				forAdd_deads = ModeController.instance.myStatDeads;
				forAdd_invetoryTime = ModeController.instance.myStatInventoryTime;

				// The VIP bonus is added when the screen is set up; the ad bonus waits for
				// GetAdReward.
				if (isVIP) {
						forAdd_money += money_vip;
						forAdd_exp += exp_vip;
				}
		}

		private void setupCommandStat () {
				ourCount = 0;	enemyCount = 0;
				for (int i = 0; i < panels_our.Length; i++) {
						panels_our[i].SetActive (false);
				}
				for (int i = 0; i < panels_enemies.Length; i++) {
						panels_enemies[i].SetActive (false);
				}

				for (int i = 0; i < ModeController.instance.playersInfo.Count; i++) {
				
						// Players whose team equals myTeam[0] go to our table; everyone else goes
						// to the enemy table.
						if(ModeController.instance.playersInfo[i].team == ModeController.instance.myTeam[0]){
								// The counters keep rising past the number of panels, but only the
								// first players fill panels; with 5 panels a sixth teammate is not
								// shown.
								if (ourCount < panels_our.Length) {
										panels_our [ourCount].SetActive (true);
										our_playerName[ourCount].text = ModeController.instance.playersInfo[i].username;
										our_kills[ourCount].text = "" + ModeController.instance.playersInfo[i].kills;
										our_deads[ourCount].text = "" + ModeController.instance.playersInfo[i].deads;
								}
								ourCount++;
						}else{
								if (enemyCount < panels_enemies.Length) {
										panels_enemies [enemyCount].SetActive (true);
										enemy_playerName[enemyCount].text = ModeController.instance.playersInfo[i].username;
										enemy_kills[enemyCount].text = "" + ModeController.instance.playersInfo[i].kills;
										enemy_deads[enemyCount].text = "" + ModeController.instance.playersInfo[i].deads;
								}
								enemyCount++;
						}
				}
				ourCount = 0;	enemyCount = 0;
		}	

	#endregion
	#region swipe
	
	/// <summary>
	/// Tracks one finger from Began to Ended. A finished move longer than minMovement that is
	/// mostly horizontal counts as a right or left swipe.
	/// </summary>
	void Swipe () {
		if(!isCanSwipe){return;}
		    foreach(Touch touch in Input.touches)
		    {
		        Vector2 pos = touch.position;
		 
		       if (touch.phase == TouchPhase.Began)
		       {   if(SwipeID == -1)
		           {
		               SwipeID = touch.fingerId;
		               StartPos = pos;
		           }
		           
		       }
		       else
		       {
		           if(touch.fingerId == SwipeID)
		           {
		               Vector2 Offset = pos - StartPos;
		               if(touch.phase == TouchPhase.Ended && Offset.magnitude> minMovement)
		               {
		                   SwipeID = -1;
		                    // Mostly vertical moves are ignored; an offset of (50, 80) changes no
		                    // page.
		                    if(Mathf.Abs(Offset.x) > Mathf.Abs(Offset.y))
	                       {
	                           if(Offset.x > 0) // Right swipe
	                           {
	                               	toSwipeRight();
	                           }
	                           else    // Left swipe
	                           {
	                               	toSwipeLeft();
	                           }
	                       }
		               }
		           }
		       }
		    }
	}
	
	#endregion
}
