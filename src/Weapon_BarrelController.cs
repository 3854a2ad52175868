/*
 * Runs one car's barrel ability. On the owner's client, the G key or toAction either drops a
 * barrel or, in gas mode, triggers the barrel already dropped; each action is mirrored to other
 * clients by RPC. A drop plays the animators, and one second later the owner's spawnBarrel sends a
 * buffered RPC that instantiates the barrel on every client. Meanwhile timerReload counts from 0
 * back to timerReload_Max and then restores the barrel model. Reload progress and the count of
 * placed ordinary barrels are written to Car_Sync every frame, and a timed UI message reports
 * hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon_BarrelController : Photon.MonoBehaviour
{
    /// <summary>
    /// Reload length in seconds; timerReload counts up from 0 to this value and starts full, so the
    /// ability is ready at spawn.
    /// </summary>
    public float timerReload_Max = 10f;
    public bool isGas;
    /// <summary>
    /// Set in gas mode after a drop; while set, the next toAction activates the gas barrel instead
    /// of dropping another.
    /// </summary>
    public bool isWaitForActivate;

    /// <summary>
    /// The most recent gas barrel spawned, which activateLocal triggers; it is null until one
    /// spawns.
    /// </summary>
    public Weapon_Barrel barrelGas;

    public Animator barrelAnim, barrelBrakeAnim;

    /// <summary>
    /// Ordinary barrels currently placed; spawnBarrelRPC keeps this list at three or fewer through
    /// clearBarrel.
    /// </summary>
    public List<GameObject> barrelSpawnedList = new List<GameObject>();
    public GameObject barrelPrefab;

    public Transform barrelSpawnPoint;

    public float timerSpawn;
    public bool isTimerSpawn;

    public float timerReload;
    public bool isTimerReload;

    /// <summary>
    /// Every barrel spawned; its Count is the suffix of the next barrel ID, for example view 1001
    /// with two spawned gives "1001_2".
    /// </summary>
    public List<Weapon_Barrel> barrels = new List<Weapon_Barrel>();

    private Car_Sync carSync;

    private bool isTimerMessage;
    public float timerMesage_max = 3f;
    private float timerMessage;
    // Use this for initialization
    void Start()
    {
        timerReload = timerReload_Max;
        carSync = GetComponent<Car_Sync>();
        if(barrelAnim)
        {
            // Starting playback at speed 0 holds the animators frozen until a drop sets speed to
            // 1.
            barrelAnim.StartPlayback();
            barrelAnim.speed = 0;
        }

        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.StartPlayback();
            barrelBrakeAnim.speed = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Published every frame for display: current and maximum reload time, and the count of
        // placed ordinary barrels.
        carSync.feature_curr = timerReload;
        carSync.feature_max = timerReload_Max;
        carSync.feature_use = barrelSpawnedList.Count;
        if (isTimerSpawn)
        {
            if (timerSpawn > 0)
                timerSpawn -= Time.deltaTime;
            else
            {
                // After the 1-second delay, only the owner spawns; other clients just reset and
                // hide the animated model, because the owner's buffered RPC creates the barrel
                // there.
                isTimerSpawn = false;
                if (photonView.isMine == true)
                    spawnBarrel();
                else
                {
                    if (barrelAnim)
                    {
                        barrelAnim.playbackTime = 0;
                        barrelAnim.speed = 0;
                        barrelAnim.gameObject.SetActive(false);
                    }
                    if (barrelBrakeAnim)
                    {
                        barrelBrakeAnim.playbackTime = 0;
                        barrelBrakeAnim.speed = 0;
                    }
                }
            }   
        }

        if (isTimerReload)
        {
            if (timerReload < timerReload_Max)
                timerReload += Time.deltaTime;
            else
            {
                timerReload = timerReload_Max;
                isTimerReload = false;
                // A finished reload shows the barrel model again.
                reloadBarrel();
            }
        }

        // Bots skip the key; toAction also checks ownership, so pressing G does nothing for cars
        // controlled elsewhere.
        if (Input.GetKeyDown(KeyCode.G))
            if (!carSync.carSetup.isBot)
                toAction();


        if(isTimerMessage)
        {
            if (timerMessage < timerMesage_max)
                timerMessage += Time.deltaTime;
            else
            {
                timerMessage = 0f;
                isTimerMessage = false;

                ModeScene.instance.bangBarrel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Acts only on the owner's client and only when no reload is running; the local step runs
    /// first, then an unbuffered RPC repeats it on the other clients.
    /// </summary>
    public void toAction()
    {
        if(photonView.isMine == true)
            if (!isTimerReload)
            {
                if(isWaitForActivate)
                {
                    activateLocal();
                    PhotonNetwork.RPC(photonView, "activate", PhotonTargets.Others, false);
                    Debug.Log("активировали бомбу");
                }
                else
                {
                    fireLocal();
                    PhotonNetwork.RPC(photonView, "fire", PhotonTargets.Others, false);
                    Debug.Log("выкатили бомбу");
                }
            }
    }

    /// <summary>
    /// Ordinary mode starts the reload at once. Gas mode keeps timerReload full, leaves reload off,
    /// waits for activation and switches the ability icon and text.
    /// </summary>
    void fireLocal()
    {
        if (barrelAnim)
        {
            barrelAnim.playbackTime = 0;
            barrelAnim.speed = 1;
        }

        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.playbackTime = 0;
            barrelBrakeAnim.speed = 1;
        }

        timerSpawn = 1;
        isTimerSpawn = true;

        if (isGas == false)
        {
            timerReload = 0;
            isTimerReload = true;
        }
        else
        {
            timerReload = timerReload_Max;
            isTimerReload = false;
            isWaitForActivate = true;

            ModeScene.instance.AbilityIcon.SetActive(true);
            ModeScene.instance.abilityText.SetActive(false);

            Debug.Log("таймер не включаем,а ждем активации бомбы");
        }
    }

    /// <summary>
    /// Remote mirror of a drop. Unlike fireLocal, it zeroes timerReload in both modes, and in gas
    /// mode it leaves the reload off until the activate RPC arrives.
    /// </summary>
    [PunRPC]
    public void fire()
    {
        if (barrelAnim)
        {
            barrelAnim.playbackTime = 0;
            barrelAnim.speed = 1;
        }

        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.playbackTime = 0;
            barrelBrakeAnim.speed = 1;
        }

        timerSpawn = 1;
        isTimerSpawn = true;          
        

        timerReload = 0;

        if (isGas == false)
        {       
            isTimerReload = true;
        }
        else
        {            
            isWaitForActivate = true;
        }
    }

    /// <summary>
    /// Starts the reload and raises the gas event through barrelGas; if no gas barrel has spawned
    /// yet, no event is raised.
    /// </summary>
    void activateLocal()
    {
        ModeScene.instance.AbilityIcon.SetActive(false);
        ModeScene.instance.abilityText.SetActive(true);

        isWaitForActivate = false;     
        timerReload = 0;
        isTimerReload = true;
        if (barrelGas)
            barrelGas.startGasBang();
    }

    [PunRPC]
    public void activate()
    {
        isWaitForActivate = false;                
        isTimerReload = true;
    }

    /// <summary>
    /// Only the owner calls this. It packs the spawn pose into seven floats as position x, y, z
    /// followed by rotation x, y, z, w.
    /// </summary>
    public void spawnBarrel()
    {
        if(barrelAnim)
        {
            barrelAnim.playbackTime = 0;
            barrelAnim.speed = 0;

            barrelAnim.gameObject.SetActive(false);
        }
        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.playbackTime = 0;
            barrelBrakeAnim.speed = 0;
        }  
        
        float[] pose = new float[7];
        pose[0] = barrelSpawnPoint.position.x;
        pose[1] = barrelSpawnPoint.position.y;
        pose[2] = barrelSpawnPoint.position.z;
        pose[3] = barrelSpawnPoint.transform.rotation.x;
        pose[4] = barrelSpawnPoint.transform.rotation.y;
        pose[5] = barrelSpawnPoint.transform.rotation.z;
        pose[6] = barrelSpawnPoint.transform.rotation.w;

        string id = photonView.viewID + "_" + barrels.Count;
        // AllBuffered delivers the spawn to every client, including players who join later.
        PhotonNetwork.RPC(photonView, "spawnBarrelRPC", PhotonTargets.AllBuffered, false, 
            pose, id, carSync.team);
    }

    public void reloadBarrel()
    {
        if (barrelAnim)
        {
            barrelAnim.playbackTime = 0;
            barrelAnim.speed = 0;

            barrelAnim.gameObject.SetActive(true);
        }

        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.playbackTime = 0;
            barrelBrakeAnim.speed = 0;
        }
    }

    /// <summary>
    /// Runs on every client, the owner included. It rebuilds the rotation from pose[3..6] and first
    /// trims the ordinary list.
    /// </summary>
    [PunRPC]
    public void spawnBarrelRPC(float[] pose, string barrelID, int team)
    {
        clearBarrel();

        Quaternion rot = new Quaternion();
        rot.Set(pose[3], pose[4], pose[5], pose[6]);
        GameObject barrel = Instantiate(barrelPrefab, new Vector3(pose[0], pose[1], pose[2]), rot);
        Weapon_Barrel myBarrel = barrel.GetComponent<Weapon_Barrel>();
        myBarrel.team = team;
        myBarrel.barrelID = barrelID;

        barrels.Add(myBarrel);
        // Detaching the barrel keeps it in place in the world instead of moving with the car.
        barrel.transform.parent = null;
        myBarrel.myPlayer = gameObject.GetComponent<Car_Sync>();

        // Gas barrels are not added to barrelSpawnedList, so the three-barrel cap and feature_use
        // count only ordinary ones.
        if (isGas)
            barrelGas = myBarrel;
        else
            barrelSpawnedList.Add(barrel);
    }

    public void clearBarrel(Weapon_Barrel barrel = null)
    {
        for(int i = 0; i < barrelSpawnedList.Count; i++)
        {
            if (barrelSpawnedList[i] == null)
                barrelSpawnedList.RemoveAt(i);
        }
                    
        // With no argument, the oldest barrel is destroyed once three remain. For example, 3
        // placed becomes 2, and the new spawn brings the count back to 3.
        if(barrel == null)
        {
            if (barrelSpawnedList.Count < 3)
                return;

            Destroy(barrelSpawnedList[0]);
            barrelSpawnedList.RemoveAt(0);
        }
        else
        {
            // With a barrel given, its entry is removed by GameObject reference without destroying
            // it; the barrel destroys itself in bang.
            for (int i = 0; i < barrelSpawnedList.Count; i++)
                if (barrelSpawnedList[i] == barrel.gameObject)
                {
                    barrelSpawnedList.RemoveAt(i);                   
                }            
        }
    }

    /// <summary>
    /// Cancels a pending spawn and resets the animators; the reload timer state is left as it was.
    /// </summary>
    public void cancelFire()
    {
        if (barrelAnim)
        {
            barrelAnim.playbackTime = 0;
            barrelAnim.speed = 0;
        }

        if (barrelBrakeAnim)
        {
            barrelBrakeAnim.playbackTime = 0;
            barrelBrakeAnim.speed = 0;
        }

        timerSpawn = 1;
        isTimerSpawn = false;
        reloadBarrel();
    }

    /// <summary>
    /// isTimerMessage starts the countdown in Update that hides the text after timerMesage_max
    /// seconds; isManyPlayers selects the plural wording.
    /// </summary>
    public void viewMessage(string username, bool isManyPlayers = false)
    {
        isTimerMessage = true;
        ModeScene.instance.bangBarrel.gameObject.SetActive(true);

        if(isManyPlayers == false)
            ModeScene.instance.bangBarrel.text = "Игрок " + username + " подорвался на вашей бомбе!";
        else
            ModeScene.instance.bangBarrel.text = "Игроки " + username + " подорвались на вашей бомбе!";
    }
}
