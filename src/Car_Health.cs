/*
 * Tracks a networked car's hit points and turns them into damage, healing, death and respawn
 * across Photon clients. Hits from weapons go through setDamage into setShootDamageRPC, and heal
 * and toxic zones feed setHeal and setDamage, whose one-second ticks in Update send setHealRPC and
 * setDamageRPC. Only the owning client changes health, then broadcasts the bang RPC when health
 * reaches zero. bang hides the car everywhere, updates kill statistics and HUD, and starts a
 * three-second timer whose end makes the owner send respawn. respawn shows the car again and calls
 * repair, which restores health_max from health_max_temp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Car_Health : Photon.MonoBehaviour
{
    public RCC_CarControllerV3 carController;
    public RCC_AICarController carAIController;

    public float health_max;
    /// <summary>
    /// Base maximum saved before a heal force doubles health_max; repair and the end of a heal
    /// force copy it back.
    /// </summary>
    public float health_max_temp;
    public float health_curr;
    /// <summary>
    /// Ratio health_curr / health_max, refreshed only by updatePercent and drawn as the x scale of
    /// the health bar.
    /// </summary>
    public float health_percent;

    public GameObject bangPrefab;
    /// <summary>
    /// Seconds until the owner sends respawn after a death; set to 3 by bang.
    /// </summary>
    public float bangTimer;
    /// <summary>
    /// While true the car counts as exploded, and every damage and heal entry point ignores input.
    /// </summary>
    public bool isBangTimer = false;

    /// <summary>
    /// Spawn point used by the R key, respawn, respawnLocal and bot deaths; remote copies receive
    /// theirs from setStartPosRPC.
    /// </summary>
    public Transform startPos;

    /// <summary>
    /// Children of this transform are the visual parts hidden by setView and shown again by
    /// respawn.
    /// </summary>
    public Transform forHide;

    public Car_Sync carSync;

    Car_Setup carSetup;

    public bool isDead = false;

    public Car_HealthInfo healthInfo;

    public bool isTimerGas;
    /// <summary>
    /// Seconds left of the toxic control inversion; Update restores inputs to 1 when it runs out.
    /// </summary>
    public float timerGas;

    Transform myTransform;

    public ParticleSystem healParticle;
    private ParticleSystem.MainModule healParticleMain;

    UI_DamageText damageText;
    bool isTimerDamageText;
    /// <summary>
    /// Throttle window (0.2 s) during which hits reuse the last damage popup instead of spawning
    /// another.
    /// </summary>
    float timerDamageText;

    public bool isHealForceTimer;
    public float healForceTimer;
    /// <summary>
    /// Damage taken since the current heal force began, subtracted from the shrinking maximum so
    /// those hits stay counted.
    /// </summary>
    public float damageInForceTime;

	public bool isHealTimer;
	public float healTimer;
	/// <summary>
	/// Amount sent each tick while isHealTimer is set; healPlayerID names the healer so self heals
	/// can be told apart.
	/// </summary>
	public int healPoint;
	public int healPlayerID;

    public bool isDamageTimer;
	public float damageTimer;
	/// <summary>
	/// Amount sent each tick while isDamageTimer is set; damagePlayerID names the zone's owner.
	/// </summary>
	public int damagePoint;
	public int damagePlayerID;

    void Start() {
        myTransform = transform;
        carSync = GetComponent<Car_Sync>();
        carSetup = GetComponent<Car_Setup>();

        // Captures the starting maximum so later heal forces and repairs have a base value.
        health_max_temp = health_max;

        // Clears the heal and toxic HUD overlays left from an earlier car.
        if (bl_HudDamageManager.instance) {
            bl_HudDamageManager.instance.AlphaHeal = 0;
            bl_HudDamageManager.instance.NextDelayHeal = Time.time + 0.1f;

            bl_HudDamageManager.instance.AlphaToxic = 0;
            bl_HudDamageManager.instance.NextDelayToxic = Time.time + 0.1f;
        }

        // Resets the toxic effect: inputs back to normal direction and the toxin camera stopped.
        timerGas = 5;
        isTimerGas = false;
        Service_PlayerData.instance.k_inputHor = 1;
		Service_PlayerData.instance.k_inputVert = 1;
		Service_PlayerData.instance.k_inputCamera = 1;
        if (CameraVar.instance) {
            CameraVar.instance.StopToxin();
        }

        updatePercent();

        // The garage scene shows no health bar over the car.
        if (SceneManager.GetActiveScene().name == "test_garage") {
            healthInfo.gameObject.SetActive(false);
        }

        healParticle.gameObject.SetActive(false);
        // The main module is cached so its start colour can be set to red for cars on another
        // team.
        healParticleMain = healParticle.main;
    }

    void Update() {
        if (photonView == null) return;
        // Debug reset: R teleports only the locally owned car back to its spawn point.
        if (Input.GetKeyDown(KeyCode.R)) {
            if (photonView.isMine) {
                myTransform.position = startPos.position;
            }
        }

        // Counts down the popup throttle; once it ends the next hit creates a new damage text.
        if (isTimerDamageText) {
            if (timerDamageText > 0) {
                timerDamageText -= Time.deltaTime;
            } else {
                timerDamageText = 0.2f;
                isTimerDamageText = false;
            }
        }

        // Toxic effect countdown, started by setDamage with isEnter true; at zero it undoes the
        // inverted controls.
        if (isTimerGas) {
            if (timerGas > 0) {
                timerGas -= Time.deltaTime;
            } else {
                timerGas = 5;
                isTimerGas = false;
                Service_PlayerData.instance.k_inputHor = 1;
                Service_PlayerData.instance.k_inputVert = 1;
                Service_PlayerData.instance.k_inputCamera = 1;
                CameraVar.instance.StopToxin();
            }
        }

        // Death countdown; every client ticks it but only the owner sends respawn, so it goes out
        // once.
        if (isBangTimer) {
            if (bangTimer > 0) {
                bangTimer -= Time.deltaTime;
            } else {
                isBangTimer = false;
                if (photonView.isMine) {
                    PhotonNetwork.RPC(photonView, "respawn", PhotonTargets.All, false);
                }
            }
        }

        // Heal zone tick: one buffered setHealRPC per second while isHealTimer stays set.
        if (photonView.isMine && isHealTimer) {
            if (healTimer > 0) {
                healTimer -= Time.deltaTime;
            } else {
                healTimer = 1f;
                PhotonNetwork.RPC(photonView, "setHealRPC", PhotonTargets.AllBuffered, false, healPoint, healPlayerID);
            }
        }

        // Toxic zone tick: one buffered setDamageRPC per second, tagged as Ability damage.
        if (photonView.isMine && isDamageTimer) {
            if (damageTimer > 0) {
                damageTimer -= Time.deltaTime;
            } else {
                damageTimer = 1f;

                PhotonNetwork.RPC(photonView, "setDamageRPC", PhotonTargets.AllBuffered, false, damagePoint, damagePlayerID, (int)WeaponType.Ability);
            }
        }

        // Heal force decay over 10 s. With health_max_temp 100 the maximum falls from 200; at 5 s
        // left it is 150, and with 30 damage taken health_curr becomes 120. Once health drops to
        // the base maximum this scaling stops.
        if (photonView.isMine && isHealForceTimer) {
            if (healForceTimer > 0) {
                healForceTimer -= Time.deltaTime;

                if (health_curr > health_max_temp) {
                    health_max = health_max_temp + (health_max_temp*healForceTimer/10.0f);
                    health_curr = health_max - damageInForceTime;
                }
            } else {
                // Clamps any bonus health away and restores the base maximum at the end.
                if (health_curr > health_max_temp) {
                    health_curr = health_max_temp;
                }
                health_max = health_max_temp;
                healForceTimer = 10;
                isHealForceTimer = false;
                healParticle.gameObject.SetActive(isHealForceTimer);

                // Hides the heal overlay only when this is the local player's car.
                if (ModeController.instance && ModeController.instance.myCar == gameObject) {
                    bl_HudDamageManager.instance.AlphaHeal = 0;
                    bl_HudDamageManager.instance.NextDelayHeal = Time.time + 0.1f;
                }
            }
        }
    }
	/// <summary>
	/// Entry point for weapon hits on this car. Runs on the shooter's side: it credits the
	/// shooter's stats, shows the popup and hit crosshair for a locally owned shooter, and then
	/// lets the target's owner apply the damage through setShootDamageRPC.
	/// </summary>
	public void setDamage (int damage, GameObject enemyPlayer, WeaponType weaponType) {
        if (isBangTimer) return;
        // weaponType    MachineGun = 0,    ShotGun = 1,    Rocket = 2,    Gaubica = 3,    Ability = 4,
		if (enemyPlayer != null) {
            PhotonView photonViewPlayer = enemyPlayer.GetComponent<PhotonView>();

            // The damage stat is added on every client that runs this, before the ownership check.
            enemyPlayer.GetComponent<Car_Sync>().addStat(damage, 0, 0);
            
			if (photonViewPlayer.isMine) {
                
                // Only the first hit in a 0.2 s window spawns a popup; later hits in the window
                // update the existing one.
                if (!isTimerDamageText) {
                    isTimerDamageText = true;
                    timerDamageText = 0.2f;
                    damageText = Instantiate(Service_DataPrefabs.instance.damageText, myTransform.position, myTransform.rotation).GetComponent<UI_DamageText>();
                    damageText.transform.position = myTransform.position;
                    damageText.transform.rotation = myTransform.rotation;
                }
                damageText.setup(damage);

                if (enemyPlayer == ModeController.instance.myCar) {
                    UI_Crosshair.instance.setState(1);
                }

                // Sent to all clients, but setShootDamageRPC ignores it everywhere except on the
                // target's owner.
                PhotonNetwork.RPC(photonView, "setShootDamageRPC", PhotonTargets.All, false, damage, photonViewPlayer.viewID, photonView.viewID, (int)weaponType);
			}
		} else {
            // Damage with no shooter object goes out with attacker id -1, so no indicator or
            // killer is found for it.
            PhotonNetwork.RPC(photonView, "setShootDamageRPC", PhotonTargets.All, false, damage, -1, photonView.viewID, (int)weaponType);
        }
	}

    [PunRPC]
    public void setShootDamageRPC (int damage, int enemyPlayerID, int playerID, int weaponType) {
        if (!photonView.isMine) return;

        if (this.isDead) return;
        

        GameObject enemyCar = null;
        // Finds the attacker among known players and drops destroyed entries; i-- keeps the
        // element that slides into the removed slot from being skipped.
        for(int i = 0; i < carSync.players.Count; i++) {
            if (carSync.players[i] != null && 
                carSync.players[i].GetComponent<PhotonView>() &&
                carSync.players[i].GetComponent<PhotonView>().viewID == enemyPlayerID) {
                enemyCar = carSync.players[i];
            }
            if (carSync.players[i] == null) {
                carSync.players.Remove(carSync.players[i]);
                i--;
            }
        }

        if (photonView.viewID == playerID) {
            health_curr -= damage;
            // Also counted here so an active heal force keeps the damage when it shrinks the
            // maximum.
            damageInForceTime += damage;
            // Camera shake and damage effect only for player cars, not bots.
            if (!carSetup.isBot) { 
                Cam_Shake.instance.Shake(false);
                CameraVar.instance.setBroke();
            }

            // isDead blocks further hits until repair, so bang is sent only once per death.
            if (health_curr <= 0) {
                this.isDead = true;
                health_curr = 0;
                PhotonNetwork.RPC(photonView, "bang", PhotonTargets.All, false, enemyPlayerID, photonView.viewID, weaponType);
            }
            updatePercent();

            // Damage flash and direction indicator only when this car is the local player's car.
            if (ModeController.instance.myCar != null && ModeController.instance.myCar.GetComponent<PhotonView>().viewID == playerID) {
                bl_HudDamageManager.instance.OnDamageFunc();
                if (enemyCar != null) bl_IndicatorUtils.SetIndicator(enemyCar);
            }
        }
    }

    /// <summary>
    /// Heal force ability: doubles the maximum and fills health to it for 10 s. It does nothing off
    /// the owner, while dead, while already active, or outside battle when a ModeController exists.
    /// </summary>
    public void setHealForce () {
        Debug.Log("setHealForce");
        if (!photonView.isMine || isBangTimer || isHealForceTimer || (ModeController.instance && !ModeController.instance.isBattle)) return;
        if (ModeController.instance && ModeController.instance.myCar == gameObject) {
            bl_HudDamageManager.instance.AlphaHeal = 1;
            // A very distant delay keeps the heal overlay visible until Update clears it.
            bl_HudDamageManager.instance.NextDelayHeal = Time.time + 1000000.0f;
        }
        damageInForceTime = 0;
        healForceTimer = 10;
        // Stores the current maximum before doubling; Update and repair restore this value.
        health_max_temp = health_max;
        health_max *= 2;
        health_curr = health_max;

        updatePercent();
        isHealForceTimer = true;
        healParticle.gameObject.SetActive(isHealForceTimer);
        // Red particles mark heal effects on cars of a different team from the local car.
        if (ModeController.instance && ModeController.instance.myCarSync && carSync.team != ModeController.instance.myCarSync.team) {
            healParticleMain.startColor = Color.red;
        }
    }

    /// <summary>
    /// Called on entering (isEnter true) or leaving a heal zone. It stores the amount and healer
    /// for the Update tick, which sends setHealRPC.
    /// </summary>
    public void setHeal (bool isEnter, int healPoint_, int healPlayerID_) {
        if (!photonView.isMine || isBangTimer) return;

        healPoint = healPoint_;
        healPlayerID = healPlayerID_;

        // The tick restarts at one second only when the heal overlay is hidden, so re-entering
        // while it still shows keeps the running countdown.
        if (bl_HudDamageManager.instance && bl_HudDamageManager.instance.AlphaHeal == 0) healTimer = 1f;

		isHealTimer = isEnter;
        // A car already at full health never starts the heal tick.
        if (health_curr == health_max) isHealTimer = false;
        healParticle.gameObject.SetActive(isHealTimer);
        if (ModeController.instance.myCarSync && carSync.team != ModeController.instance.myCarSync.team) {
            healParticleMain.startColor = Color.red;
        }

        updatePercent();
        if (ModeController.instance.myCar == gameObject) {
            // Inside the zone the overlay stays on; after leaving it fades one second later. Both
            // happen only when the car is hurt.
            if (isEnter && health_curr < health_max) {
                bl_HudDamageManager.instance.AlphaHeal = 1;
                bl_HudDamageManager.instance.NextDelayHeal = Time.time + 1000000.0f;
            }
            if (!isEnter && health_curr < health_max) {
                bl_HudDamageManager.instance.AlphaHeal = 1;
                bl_HudDamageManager.instance.NextDelayHeal = Time.time + 1f;
            }
        }
    }

    [PunRPC]
	public void setHealRPC (int healPoint_, int healPlayerID_) {
        if (!photonView.isMine || isBangTimer) return;

        if (healPlayerID_ == photonView.viewID) {
            ModeController.instance.myStatHeal += healPoint_;
            return;
        }

        if (health_curr < health_max) {
            // Clamped to the maximum: 90 + 20 with maximum 100 gives 100, which then stops the
            // tick.
            health_curr = Mathf.Min(health_curr + healPoint_, health_max);
        } else {
            health_curr = health_max;
        }

        if (health_curr == health_max) isHealTimer = false;
        healParticle.gameObject.SetActive(isHealTimer);
        if (ModeController.instance.myCarSync && carSync.team != ModeController.instance.myCarSync.team) {
            healParticleMain.startColor = Color.red;
        }

        updatePercent();

        // Overlay fades one second after reaching full health.
        if (ModeController.instance.myCar == gameObject && health_curr == health_max) {
            bl_HudDamageManager.instance.AlphaHeal = 1;
            bl_HudDamageManager.instance.NextDelayHeal = Time.time + 1.0f;
        }
	}

    /// <summary>
    /// Called on entering or leaving a toxic zone. It stores the per-tick damage for Update and,
    /// for the local player's car, inverts steering, throttle and camera input for 5 s.
    /// </summary>
    public void setDamage (bool isEnter, int damagePoint_, int damagePlayerID_) {
        if (!photonView.isMine || isBangTimer) return;

        damagePoint = damagePoint_;
        damagePlayerID = damagePlayerID_;

		isDamageTimer = isEnter;
        // A car with zero health starts no damage tick.
        if (health_curr == 0) isDamageTimer = false;

        if (ModeController.instance.myCar == gameObject) {
            // The tick restarts at one second only when the toxic overlay is hidden.
            if (bl_HudDamageManager.instance.AlphaToxic == 0) damageTimer = 1f;
            if (isEnter && health_curr > 0) {
                bl_HudDamageManager.instance.AlphaToxic = 1;
                bl_HudDamageManager.instance.NextDelayToxic = Time.time + 5;

                timerGas = 5;
                isTimerGas = true;
                // Values of -1 invert the player's input until the gas timer in Update sets them
                // back to 1.
                Service_PlayerData.instance.k_inputHor = -1;
		        Service_PlayerData.instance.k_inputVert = -1;
		        Service_PlayerData.instance.k_inputCamera = -1;
                CameraVar.instance.StartToxin();
            }
            if (!isEnter && health_curr > 0) {
                bl_HudDamageManager.instance.AlphaToxic = 1;
                bl_HudDamageManager.instance.NextDelayToxic = Time.time + 1;
            }
        }
    }

    [PunRPC]
    public void setDamageRPC (int damagePoint_, int damagePlayerID_, int weaponType) {
        if (!photonView.isMine || isBangTimer) return;
        if (isDead) return;
        if (damagePlayerID_ == photonView.viewID && !carSetup.isBot) {
            ModeController.instance.myStatDamage += damagePoint_;
            return;
        }
        

        // Damage applies only while health is above zero; the check below then catches health at
        // or below zero.
        if (health_curr > 0) {
            health_curr -= damagePoint_;
            if (!carSetup.isBot) { 
                Cam_Shake.instance.Shake(false);
                CameraVar.instance.setBroke();
            }
        }
        if (health_curr <= 0) {
            // Same death path as setShootDamageRPC: isDead blocks repeats and bang goes to all
            // clients.
            this.isDead = true;
            health_curr = 0;
            PhotonNetwork.RPC(photonView, "bang", PhotonTargets.All, false, damagePlayerID_, photonView.viewID, weaponType);
        }
        updatePercent();

        // At zero health the tick stops and the overlay fades after one second.
        if (health_curr == 0) {
            isDamageTimer = false;
            if (ModeController.instance.myCar == gameObject) {
                bl_HudDamageManager.instance.AlphaToxic = 1;
                bl_HudDamageManager.instance.NextDelayToxic = Time.time + 1;
            }
        }
    }

    /// <summary>
    /// Restores full base health, cancelling any heal force bonus; health fields reset on every
    /// client, but the bar refreshes only on the owner.
    /// </summary>
    public void repair() {
        isDead = false;
        health_max = health_max_temp;
        health_curr = health_max;
        if (!photonView.isMine) return;
        updatePercent();
    }

    /// <summary>
    /// Example: 75 of 100 gives 0.75, and the bar's x scale becomes 0.75 while y and z stay 1.
    /// </summary>
    public void updatePercent() {
        health_percent = health_curr / health_max;
        hpScale_cache.x = health_percent;
        healthInfo.health.localScale = hpScale_cache;
    }
    /// <summary>
    /// Reused vector so the bar scale can be set without allocating each time.
    /// </summary>
    Vector3 hpScale_cache = Vector3.one;
    [PunRPC]
    void bang(int enemyPlayerID, int killPlayerID, int weaponType) {
        // weaponType    MachineGun = 0,    ShotGun = 1,    Rocket = 2,    Gaubica = 3,    Ability = 4,
        GameObject explosion = Instantiate(bangPrefab);
        explosion.transform.position = myTransform.position + new Vector3(0f, 1.5f, 0f);
        explosion.transform.rotation = myTransform.rotation;

        string enemyName = string.Empty;
        int playerID = -1;
        // -1 when the local player has no car, so neither the killer nor the victim comparisons
        // match.
        if (ModeController.instance.myCar != null) playerID = ModeController.instance.myCar.GetComponent<PhotonView>().viewID;

            foreach(GameObject c in ModeController.instance.carsGO) {
                if (c != null && c.GetComponent<PhotonView>()) {
                    // The local car was destroyed: remembers the attacker's name, weapons and car
                    // id for the death screen.
                    if (c.GetComponent<PhotonView>().viewID == enemyPlayerID && playerID == killPlayerID) {
                        ModeController.instance.myKillerInfo = new Car_Info();
                        Car_Info carInfo = c.GetComponent<Car_Setup>().carInfo;
                        ModeController.instance.myKillerInfo.displayName = carInfo.displayName;
                        ModeController.instance.myKillerInfo.weapons = carInfo.weapons;
                        ModeController.instance.myKillerInfo.carID = carInfo.carID;
                    }
                    // The local car made the kill: takes the victim's name for the kill notice.
                    if (c.GetComponent<PhotonView>().viewID == killPlayerID && playerID == enemyPlayerID) {
                        enemyName = c.GetComponent<Car_Setup>().displayName;
                    }
                    if (c.GetComponent<PhotonView>().viewID == enemyPlayerID) {
                        // Attacker gets the victim's full maximum health as damage plus one kill;
                        // the victim below gets one death.
                        c.GetComponent<Car_Sync>().addStat(Mathf.RoundToInt(this.health_max), 1, 0);
                        // Per-weapon kill counters count only for the attacker's owner and only
                        // for a player car.
                        if (c.GetComponent<PhotonView>().isMine && !c.GetComponent<Car_Setup>().isBot) {
                            switch (weaponType) {
                                case (int)WeaponType.MachineGun:
                                    ModeController.instance.myStatKill_MachineGun++;
                                    break;
                                case (int)WeaponType.ShotGun:
                                    ModeController.instance.myStatKill_ShotGun++;
                                    break;
                                case (int)WeaponType.Rocket:
                                    ModeController.instance.myStatKill_Rocket++;
                                    break;
                                case (int)WeaponType.Gaubica:
                                    ModeController.instance.myStatKill_Gaubica++;
                                    break;
                                case (int)WeaponType.Ability:
                                    ModeController.instance.myStatKill_Ability++;
                                    break;
                            }
                        }
                    }
                    if (c.GetComponent<PhotonView>().viewID == killPlayerID) {
                        c.GetComponent<Car_Sync>().addStat(0, 0, 1);
                    }
                }
            }

        if (ModeController.instance.myCar != null && playerID == enemyPlayerID && enemyName != string.Empty) {
            UI_Crosshair.instance.setState(2);
            ModeScene.instance.viewKillPlayer(enemyName);
        }

        // Another client's or a bot's car: its owner respawns it after 3 s. The local player's car
        // instead shows the death window, vibrates, and points the camera at the explosion.
        if (ModeController.instance.myCar != null && killPlayerID != playerID) {
            bangTimer = 3;
            isBangTimer = true;
        } else if (ModeController.instance.myCar != null) {
            Vibration.Vibrate(200);
            openDeadWindow();
            ModeScene.instance.cam.playerCar = explosion.transform;
        }

        if (carSync) {
            for (int i = 0; i < carSync.turretController.Count; i++) {
                if (carSync.turretController[i] != null) {
                    carSync.turretController[i].fxController.Stop();
                }
            }
        }

        setView(false);

        // Bots return to their spawn; any car that is not the local one is then parked high above
        // a random spot until respawn.
        if (transform && startPos) {
            if (carSetup.isBot) {
                myTransform.position = startPos.position;
                myTransform.rotation = startPos.rotation;
            }

            if (ModeController.instance.myCar != null && killPlayerID != playerID) {
                myTransform.position = new Vector3(GetRandom(1000.0f), 10000.0f, GetRandom(1000.0f));
            }

            // Only the master client picks a new path for a bot.
            if (PhotonNetwork.isMasterClient && carSetup.isBot) {
                carSync.aiCar.setRandomPath(true);
            }
        }

        if (GetComponent<Weapon_BarrelController>()) {
            GetComponent<Weapon_BarrelController>().cancelFire();
        }

        if (carController == null) {
            carController = GetComponent<RCC_CarControllerV3>();
        }
        if (carAIController == null) {
            carAIController = GetComponent<RCC_AICarController>();
        }

        if (carController != null) {
            carController.setEnableSound(false);
        }

        if (!carSetup.isBot) {
            carSetup.clear();
        }
    }

    void openDeadWindow() {
        if (FireTouchMove.instance) FireTouchMove.instance.Dead();
        ModeController.instance.showGameUI(false);
        UI_Func_Controller.instance.openWindow("Dead", false, false);
    }

    [PunRPC]
    void respawn() {
        for (int i = 0; i < forHide.childCount; i++) {
            forHide.GetChild(i).gameObject.SetActive(true);
        }

        for (int i = 0; i < carController.allWheelColliders.Length; i++) {
            carController.allWheelColliders[i].gameObject.SetActive(true);
        }

        carController.FrontLeftWheelTransform.gameObject.SetActive(true);
        carController.FrontRightWheelTransform.gameObject.SetActive(true);
        carController.RearLeftWheelTransform.gameObject.SetActive(true);
        carController.RearRightWheelTransform.gameObject.SetActive(true);

        if (carSync) {
            for (int i = 0; i < carSync.turretController.Count; i++) {
                if (carSync.turretController[i] != null) {
                    carSync.turretController[i].fxController.resetSockets();
                }
            }
        }

        setView(true);

        // repair resets isDead, so the car can take damage again.
        repair();

        if (photonView.isMine) {
            myTransform.position = startPos.position;
            myTransform.rotation = startPos.rotation;
        }

        if (carController != null) {
            carController.setEnableSound(true);
        }
    }

    /// <summary>
    /// Moves the owned car to its spawn without any network call or health change.
    /// </summary>
    public void respawnLocal() {
        if (photonView.isMine) {
            myTransform.position = startPos.position;
            myTransform.rotation = startPos.rotation;
        }
    }

    /// <summary>
    /// Shows or hides the body, wheel colliders and wheel meshes. On the owner it also toggles
    /// driving control and makes the rigidbody kinematic while hidden, so the car stays in place.
    /// </summary>
    void setView (bool isView) {
        // When hiding a player car, its Tesla, velocity and heal abilities are switched off first.
        if (!isView && !carSetup.isBot) {
            if (GetComponent<Weapon_Tesla>()) GetComponent<Weapon_Tesla>().disable();
            if (GetComponent<Car_Velocity>()) GetComponent<Car_Velocity>().disable();
            if (GetComponent<Car_Heal>()) GetComponent<Car_Heal>().disable();
        }
        for (int i = 0; i < forHide.childCount; i++) {
            forHide.GetChild(i).gameObject.SetActive(isView);
        }

        for (int i = 0; i < carController.allWheelColliders.Length; i++) {
            carController.allWheelColliders[i].gameObject.SetActive(isView);
        }

        carController.FrontLeftWheelTransform.gameObject.SetActive(isView);
        carController.FrontRightWheelTransform.gameObject.SetActive(isView);
        carController.RearLeftWheelTransform.gameObject.SetActive(isView);
        carController.RearRightWheelTransform.gameObject.SetActive(isView);

        if (photonView.isMine) {
            if (carController == null) {
                carController = GetComponent<RCC_CarControllerV3>();
            }
            GetComponent<RCC_CarControllerV3>().canControl = isView;
            GetComponent<Rigidbody>().isKinematic = !isView;
        }
    }
    
    /// <summary>
    /// Owner sets its spawn and sends the position so other clients have one for respawn.
    /// </summary>
    public void setStartPos (Transform startPos_) {
        if (!photonView.isMine) return;
        startPos = startPos_;
        PhotonNetwork.RPC(photonView, "setStartPosRPC", PhotonTargets.All, false, startPos.position);
    }

    [PunRPC]
    void setStartPosRPC (Vector3 pos) {
        // A remote copy builds an empty transform at the received position only the first time;
        // later calls leave it unchanged.
        if (startPos == null) {
            startPos = new GameObject().transform;
            startPos.position = pos;
        }

    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

    }

    /// <summary>
    /// Returns (1 - sqrt(u)) * range for uniform u, which favours small values: u 0.25 gives 0.5 *
    /// range, u 0.81 gives 0.1 * range.
    /// </summary>
    float GetRandom(float range) //random distributed from (0.. range)
    {
        return (1f - Mathf.Sqrt(UnityEngine.Random.value)) * range;
    }

}
