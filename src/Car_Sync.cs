/*
 * Keeps a car's per-match network state: its team, the enemy cars its turrets target, its health
 * bar colours, its stats, and the local driver's fire input and abilities. Awake schedules init
 * after two seconds. init runs at most three times, hands turrets control and targets, and sets up
 * the AI for bots. findTargets retries every two seconds while any player still has team 0, then
 * checkFindTargets keeps refreshing at random intervals. The owner's setTeam leads, three seconds
 * later, to a buffered setTeamRPC, through which other clients receive the team and the Car_Setup
 * data string and build the car with Car_Setup.setup.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon;
using Forge3D;
using UnityEngine.SceneManagement;

public class Car_Sync : Photon.MonoBehaviour
{
    public Car_Setup carSetup;
    public AI_Car aiCar;
    /// <summary>
    /// Team 0 means not yet assigned; setTeam never stores 0 for an owned car.
    /// </summary>
    public int team;
    public int playerID;
    public string username;
    public int points;
    public int damage;
    public int kills;
    public int deads;
    public List<F3DPlayerTurretController> turretController = new List<F3DPlayerTurretController>();
    public List<GameObject> temp = new List<GameObject>();
    public List<GameObject> players = new List<GameObject>();
    public Renderer renderer;
    public float feature_curr;
    public float feature_max;
    public float feature_use;
	public Car_HealthInfo healthInfo;

    Rigidbody rb;
    Transform myTransform;
    Car_Health carHealth;

	RCC_CarControllerV3 carController;

	Vector3 pos_prev;
	float timer;
	/// <summary>
	/// Alternates between recording a start point and adding distance; see Update.
	/// </summary>
	bool isWritePos;

	/// <summary>
	/// Counts init runs; init stops doing work after its third.
	/// </summary>
	int countInvoke;

	Weapon_Tesla ability_Storm;
	Weapon_BarrelController ability_Bomber;
	Car_Heal ability_Medic;
	Car_Velocity ability_Tank;
	Weapon_SmokeController ability_Gas;

	void Awake ()
    {
        myTransform = transform;
        carSetup = GetComponent<Car_Setup>();
        carHealth = GetComponent<Car_Health>();
        carController = GetComponent<RCC_CarControllerV3>();
        Invoke("init", 2.0f);
        rb = GetComponent<Rigidbody>();
        // The car stays kinematic until Update sees a battle in progress.
        rb.isKinematic = true;

		ability_Storm = GetComponent<Weapon_Tesla>();
		ability_Bomber = GetComponent<Weapon_BarrelController>();
		ability_Medic = GetComponent<Car_Heal>();
		ability_Tank = GetComponent<Car_Velocity>();
		ability_Gas = GetComponent<Weapon_SmokeController>();

		healthInfo.health.localScale = Vector3.one;

        if (ModeController.instance != null)
            ModeController.instance.findCars();
    }

	void Update ()
    {
        // A car that rises above 50 or falls below -50 on Y is respawned, with the rigidbody made
        // kinematic during the move and then released.
        if (myTransform.position.y > 50 || myTransform.position.y < -50)
        {
            rb.isKinematic = true;
            carHealth.respawnLocal();
            rb.isKinematic = false;
        }

        if (photonView.isMine && !carSetup.isBot && !carController.enabled)
            carController.enabled = true;

        // After the battle ends, nothing below runs, so kinematic state and stats stay as they
        // are.
        if (ModeController.instance && ModeController.instance.isEndBattle)
            return;

		// Physics follows the battle flag: enabled while ModeController.isBattle is true and
		// frozen otherwise.
		if(ModeController.instance && ModeController.instance.isBattle && rb.isKinematic)
			rb.isKinematic = false;
		if(ModeController.instance && !ModeController.instance.isBattle && !rb.isKinematic)
			rb.isKinematic = true;

		if(rb.isKinematic || !carController.canControl)
		{
			// In the offline test scene, physics and control are forced on regardless of the
			// battle flag.
			if(SceneManager.GetActiveScene().name == "test_offline"){
				rb.isKinematic = false;
				carController.canControl = true;
			}
		}

		// Only the local player's own car drives the crosshair and the time and distance stats.
		if(ModeController.instance && ModeController.instance.myCarSync &&
			ModeController.instance.myCarSync == this)
		{
			UI_Crosshair.instance.targetPos = turretController[0].turret.targetPos;
			ModeController.instance.myStatTime += Time.deltaTime;

			// Distance is sampled about once a second. The first pass only records a start point;
			// after that the else branch leaves isWritePos true, so every later pass flips it to
			// false, adds the distance since the last sample and records a new one. The timer
			// resets to zero without adding that frame's time.
			if(timer>1f){
				timer = 0f;
				isWritePos = !isWritePos;
				if(isWritePos){
					pos_prev = transform.position;
				}else{
					ModeController.instance.myStatDistance += Vector3.Distance(transform.position, pos_prev);
					pos_prev = transform.position;
					isWritePos = true;
				}
			}else{
				timer += Time.deltaTime;
			}
		}

		if(photonView.isMine && !carSetup.isBot)
		{
			// Auto-brake engages only below speed 15 with no throttle.
			carController.isAutoBrake = carController.speed<15f && carController.gasInput==0;

			// Holding E force-fires every turret, using weapon 5 in forceFireStart.
			if(Input.GetKeyDown(KeyCode.E))
				forceFireStart(5,true);
			if(Input.GetKeyUp(KeyCode.E))
				forceFireStart(5,false);
		}
    }

	/// <summary>
	/// Called by Awake's two-second Invoke and again by findTargets, so CancelInvoke drops any
	/// pending call once one run starts.
	/// </summary>
	public void init (bool isCanInitBot = true)
    {
        GetComponent<RCC_CarControllerV3>().enabled = SceneManager.GetActiveScene().name != "test_garage";

        if (carSetup == null)
            carSetup = GetComponent<Car_Setup>();

        if (ModeController.instance && ModeController.instance.isEndBattle)
            return;

        // Limits init to three effective runs, which also caps findTargets's retries when no
        // turrets are registered.
        if (countInvoke > 2)
            return;
        countInvoke++;
        CancelInvoke("init"); 

		for (int j = 0; j < turretController.Count; j++)
		{
			if(turretController[j]!=null)
				turretController[j].isCanControll = photonView.isMine;
		}

        // In the garage the car is frozen and cannot be driven; elsewhere only the owner can
        // drive.
        GetComponent<Rigidbody>().isKinematic = SceneManager.GetActiveScene().name == "test_garage";
        GetComponent<RCC_CarControllerV3>().canControl = photonView.isMine && SceneManager.GetActiveScene().name != "test_garage";

        // Remote cars get one empty "target" object per turret, kept in temp so clear can destroy
        // them.
        if (!photonView.isMine)
        {
            findTargets();

            for (int j = 0; j < turretController.Count; j++)
            {
                if (turretController[j] != null)
                {
                    GameObject targetObj = new GameObject();
                    targetObj.name = "target";
                    temp.Add(targetObj);
                    turretController[j].target = targetObj.transform;
                }
            }
        } else
            findTargets();

        if (carSetup == null)
            carSetup = GetComponent<Car_Setup>();

        // Bots get an AI_Car, which is added if missing. Passing isCanInitBot as false skips its
        // init.
        if (carSetup.isBot && aiCar == null)
        {
            if (gameObject.GetComponent<AI_Car>() == null)
                aiCar = gameObject.AddComponent<AI_Car>();
            else
                aiCar = gameObject.GetComponent<AI_Car>();
        }

        if (carSetup.isBot)
        {
            carSetup.setupBot();

			if(isCanInitBot)
            	aiCar.init();
        }

        // Another target scan is scheduled 5 seconds plus Service_AccountManager.GetRandom(15.0f)
        // later.
        Invoke("findTargets", 5 + Service_AccountManager.GetRandom(15.0f));

        // Outside the garage, every car other than the local player's that is remote or a bot
        // shows a health bar, and bots' turrets fire automatically.
        if (SceneManager.GetActiveScene().name != "test_garage" && ModeController.instance && gameObject != ModeController.instance.myCar)
        {
            if ((!photonView.isMine || (photonView.isMine && carSetup.isBot)))
            {
                if (!photonView.isMine || carSetup.isBot)
                    initHealthBar();
                if (carSetup.isBot)
                    for (int j = 0; j < turretController.Count; j++)
                    {
                        if (turretController[j] != null)
                        {
                            turretController[j].isAutoFire = true;
                        }
                    }
            }
        }
    }

    /// <summary>
    /// Colours the label and bar blue when the team equals ModeController.myTeam[0] and red
    /// otherwise, so the team must be set first for the colour to be right.
    /// </summary>
    public void initHealthBar()
    {
        if (healthInfo == null)
        {
            Debug.LogError("need healthInfo");
            return;
        }
            
        healthInfo.gameObject.SetActive(true);

		if (team == ModeController.instance.myTeam[0])
        {
            carSetup.textMeshPro.color = Color.blue;
            healthInfo.sprite.color = Color.blue;
		} else
        {
            carSetup.textMeshPro.color = Color.red;
            healthInfo.sprite.color = Color.red;
        }
    }

    /// <summary>
    /// Photon calls these when players leave or join, and the target list is rebuilt three seconds
    /// later.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        Debug.Log("OnPhotonPlayerDisconnected");

        Invoke("findTargets", 3);
    }

    void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        Debug.Log("OnPhotonPlayerConnected");

        Invoke("findTargets", 3);
    }

    bool isCheckFindTargets;

    /// <summary>
    /// Does nothing without a ModeController, after the battle ends, while carsGO is null, or in
    /// the garage.
    /// </summary>
    public void findTargets ()
    {
        if (ModeController.instance == null || (ModeController.instance != null && ModeController.instance.isEndBattle))
            return;

        if (ModeController.instance.carsGO == null || SceneManager.GetActiveScene().name == "test_garage" )
            return;

        players = new List<GameObject>();
		bool hasUnassignedTeam = false;

		// Enemies are players with a nonzero team different from this car's. Any player still on
		// team 0 makes the scan incomplete.
		for (int i = 0; i < ModeController.instance.players.Count; i++) 
		{
			if(ModeController.instance.players[i] != null)
			{
			    if(ModeController.instance.players[i].team != 0 && 
			        ModeController.instance.players[i].team != team)
					{
						players.Add(ModeController.instance.players[i].gameObject);
					}
				hasUnassignedTeam |= ModeController.instance.players[i].team == 0;
			}
		}
		
		// With no turrets yet, init is tried again in three seconds.
		if(turretController.Count == 0){
			Invoke("init",3f);
		}
        for (int j = 0; j < turretController.Count; j++)
        {
            if (turretController[j] != null)
            {
                turretController[j].setTargets(players);
            }
        }

		// While any team is unassigned, the scan repeats every two seconds. Once the scan is
		// complete, pending scans are cancelled and the periodic check starts, only the first
		// time, because of isCheckFindTargets.
		if(hasUnassignedTeam){
			Invoke("findTargets", 2);
		}else{
			CancelInvoke("findTargets");
			if(!isCheckFindTargets){
				isCheckFindTargets = true;
				Invoke("checkFindTargets", 5f + Service_AccountManager.GetRandom(15.0f));
        	}
		}
    }

    /// <summary>
    /// Reschedules itself first, so the check keeps running at random intervals. A scan runs when
    /// there are fewer than five enemies or when a listed enemy has been destroyed, since Unity
    /// treats destroyed objects as equal to null.
    /// </summary>
    void checkFindTargets ()
    {
        Invoke("checkFindTargets", 5 + Service_AccountManager.GetRandom(15.0f));

        if (players.Count < 5) {
            findTargets();
        } else
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] == null)
                    findTargets();
            }
        }
    }

    /// <summary>
    /// Only the owner sets its team, and 0 becomes 2, so an owned car is never left unassigned. The
    /// broadcast waits three seconds.
    /// </summary>
    public void setTeam (int team_)
    {
        if (!photonView.isMine)
            return;

        if (team_ == 0)
            team_ = 2;

        team = team_;
        Invoke("setTeamSend", 3f);

        if (carSetup == null)
            carSetup = GetComponent<Car_Setup>();

        if (carSetup.isBot && aiCar == null)
        {
            if (gameObject.GetComponent<AI_Car>() == null)
                aiCar = gameObject.AddComponent<AI_Car>();
            else
                aiCar = gameObject.GetComponent<AI_Car>();
        }

        if (carSetup.isBot)
        {
            carSetup.setupBot();
            aiCar.init();
        }

        if (!photonView.isMine || carSetup.isBot)
            initHealthBar();
    }

    void setTeamSend ()
    {
        if (!photonView.isMine || carSetup.isBot)
            initHealthBar();

        if (carSetup.isBot)
            aiCar.init();

        // OthersBuffered keeps the call on the server, so clients that join later also get the
        // team and data string.
        photonView.RPC("setTeamRPC", PhotonTargets.OthersBuffered, team, carSetup.allDataStr);
    }

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{


	}

	/// <summary>
	/// On receiving clients, builds the car from the owner's data string and uses the view ID as
	/// playerID.
	/// </summary>
	[PunRPC]
    void setTeamRPC (int team_, string strData)
    {
        team = team_;
        playerID = photonView.viewID;
        carSetup.setup(strData);
        if (carSetup.isBot)
        {
            carSetup.setupBot();
            aiCar.init();
        }
        if (!photonView.isMine || carSetup.isBot)
            initHealthBar();
    }

    /// <summary>
    /// AllBuffered runs the explosion on every client, including this one, and on clients that join
    /// later.
    /// </summary>
    public void bangBarrel (string barrelID, int bangPlayerID, int enemyPlayerID)
    {
        photonView.RPC("bangBarrelRPC", PhotonTargets.AllBuffered, barrelID, bangPlayerID, enemyPlayerID);
    }

    [PunRPC]
    public void bangBarrelRPC (string barrelID, int bangPlayerID, int enemyPlayerID)
    {
        // Every object tagged Barrel must carry a Weapon_Barrel component, and each one with a
        // matching barrelID explodes.
        GameObject[] barrels = GameObject.FindGameObjectsWithTag("Barrel");

        for (int i = 0; i < barrels.Length; i++)
        {
            if (barrels[i].GetComponent<Weapon_Barrel>().barrelID == barrelID)
            {
                barrels[i].GetComponent<Weapon_Barrel>().bang(bangPlayerID, enemyPlayerID);
            }
        }
    }

    public void toStream (PhotonStream stream, PhotonMessageInfo info)
    {

    }

    public void addTurret (F3DPlayerTurretController turret)
    {
        turretController.Add(turret);
        checkTurrets();
    }

    /// <summary>
    /// RemoveAt(i--) keeps the index on the element that slid down: in [A, null, B] the null at
    /// index 1 is removed, i goes back to 0 and then to 1, so B is still checked.
    /// </summary>
    public void checkTurrets ()
    {
        for (int i = 0; i < turretController.Count; i++)
        {
            if (turretController[i] == null)
                turretController.RemoveAt(i--);
        }
    }

    public void disablePlayer()
    {
        for (int j = 0; j < turretController.Count; j++)
        {
            if (turretController[j] != null)
            {
                turretController[j].isCanControll = false;
            }
        }
    }

    void destroyWeapons()
    {
        for (int j = 0; j < turretController.Count; j++)
        {
            if (turretController[j] != null)
            {
                // The turret's parent object is destroyed, not just the controller.
                Destroy(turretController[j].transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys the remote aim targets made in init, clears each turret's lookAt, and destroys the
    /// RCC_PhotonNetwork target object.
    /// </summary>
    public void clear()
    {
        for (int j = 0; j < temp.Count; j++)
            Destroy(temp[j]);

        for (int j = 0; j < turretController.Count; j++)
        {
            if (turretController[j] != null && turretController[j].lookAt != null)
            {
                turretController[j].lookAt.clear();
            }
        }

        if (GetComponent<RCC_PhotonNetwork>().target)
            Destroy(GetComponent<RCC_PhotonNetwork>().target.gameObject);
    }

    /// <summary>
    /// Points add damage plus kills, so addStat(30, 1, 0) adds 31. The local human player's totals
    /// are copied to ModeController, and any death sends sendPlayerInfo with the updated totals.
    /// </summary>
    public void addStat(int damage_, int kills_, int deads_)
    {
        damage += damage_;
        kills += kills_;
        deads += deads_;
        points += damage_ + kills_;

        if (photonView.isMine && !carSetup.isBot)
        {
            ModeController.instance.myStatDamage = damage;
            ModeController.instance.myStatKills = kills;
            ModeController.instance.myStatDeads = deads;
            ModeController.instance.myStatPoints = points;
        }

        if(deads_>0)
            ModeController.instance.sendPlayerInfo(username, points, damage, kills, deads);
    }
	
    /// <summary>
    /// A weapon value below 5 picks the turret whose ID matches, 5 picks every turret, and any
    /// higher value triggers each ability component present. Starting turns auto-fire off so the
    /// forced fire controls the turret; stopping restores isAutoFireAfterForce. The ability branch
    /// ignores isStart.
    /// </summary>
    public void forceFireStart(int weapon, bool isStart)
    {
        if (weapon < 5)
        {
	        for (int j = 0; j < turretController.Count; j++)
	        {
	            if (turretController[j] != null)
	            {
					if(weapon == turretController[j].ID)
					{
						if(!isStart){
							turretController[j].isAutoFire = turretController[j].isAutoFireAfterForce;
						}else{
							turretController[j].isAutoFire = false;
						}
						turretController[j].forceFire(isStart);
					}
	            }
	        }
        }else if(weapon == 5){
	        for (int j = 0; j < turretController.Count; j++)
	        {
	            if (turretController[j] != null)
	            {
						if(!isStart){
							turretController[j].isAutoFire = turretController[j].isAutoFireAfterForce;
						}else{
							turretController[j].isAutoFire = false;
						}
						turretController[j].forceFire(isStart);
	            }
	        }
		}else{
			if(ability_Storm != null){
				ability_Storm.toAction();
			}
			if(ability_Bomber != null){
				ability_Bomber.toAction();
			}
			if(ability_Gas != null){
				ability_Gas.toAction();
			}
			if(ability_Medic != null){
				ability_Medic.toAction();
			}
			if(ability_Tank != null){
				ability_Tank.toAction();
			}
		}
    }
}
