/*
 * Runs a networked area heal with a reload. The G key, or toAction, lets the owning client start
 * the reload and send forceHeal to every client over Photon. Each client then heals the cars it
 * owns in the heal zone and plays the particle effect. Update mirrors the reload into Car_Sync's
 * feature fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Car_Heal : Photon.MonoBehaviour
{
    Car_Sync carSync;

    public bool isCan;

    public Weapon_HealZone healZone;

    public float radius;

    public ParticleSystem healParticle;
    ParticleSystem.MainModule healParticleMain;

    public bool isTimerReload;
    public float timerReload;
    public float timerReload_Max = 10;

    // Start is called before the first frame update
    void Start()
    {
        isCan = true;
        carSync = GetComponent<Car_Sync>();
        timerReload = timerReload_Max;
        healParticleMain = healParticle.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (!photonView)
        {
            return;
        }
        // Four seconds after a heal, curr is 4, max is 10 and use is 6, so use counts down to zero
        // as the reload fills.
        carSync.feature_curr = timerReload;
        carSync.feature_max = timerReload_Max;
        carSync.feature_use = timerReload_Max - timerReload;
        // Bots never read the key and must call toAction directly.
        if (Input.GetKeyDown(KeyCode.G) && carSync.carSetup.isBot == false)
            toAction();
        if (isTimerReload)
        {
            if (timerReload < timerReload_Max)
            {
                timerReload += Time.deltaTime;
            }
            else
            {
                timerReload = timerReload_Max;
                isCan = true;
                isTimerReload = false;
            }
        }
    }

    [PunRPC]
    public void forceHeal()
    {
        // Every client runs this RPC, but each one heals only the cars it owns, so no car is
        // healed more than once.
        for (int i = 0; i < healZone.playersInZone.Count; i++)
        {
            if (healZone.playersInZone[i].photonView.isMine)
                healZone.playersInZone[i].setHealForce();
        }
        // The zone list is cleared after the heal, so a car has to re-enter the zone to be healed
        // again.
        healZone.playersInZone = new List<Car_Health>();

        healParticle.gameObject.SetActive(true);
        healParticle.time = 0f;
        healParticle.Play();
        // The effect turns red when the healing car's team differs from the local player's team.
        if (ModeController.instance && ModeController.instance.myCarSync && carSync.team != ModeController.instance.myCarSync.team)
        {
            healParticleMain.startColor = Color.red;
        }
    }

    /// <summary>
    /// Makes the heal ready again at once and stops any reload in progress.
    /// </summary>
    public void disable()
    {
        timerReload = timerReload_Max;
        isCan = true;
        isTimerReload = false;
    }

    public void toAction()
    {
        if (photonView.isMine)
        {
            if (isCan)
            {
                isCan = false;
                timerReload = 0;
                isTimerReload = true;
                // The RPC goes to all clients, the sender included, so the local heal also happens
                // through forceHeal.
                PhotonNetwork.RPC(photonView, "forceHeal", PhotonTargets.All, false);
            }
        }
    }
}
