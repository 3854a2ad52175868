/*
 * Runs a networked smoke ability with reload, spawn-delay and lifetime timers. On the owner,
 * toAction sends fireSmoke to all clients, and each starts a one-second spawn delay and the
 * reload. When the delay runs out, only the owner calls spawnSmoke, which sends its position
 * through spawnSmokeRPC so every client instantiates the cloud there. Update publishes the timers
 * into Car_Sync's feature fields, and pressing G triggers toAction for cars that are not bots.
 */
using UnityEngine;

public class Weapon_SmokeController : Photon.MonoBehaviour
{
    public float timerReload_Max = 10;
    public float timerMaxDestroy = 14;

    public GameObject smokePrefab;
    public GameObject smokeSpawned;

    public float timerSpawn;
    public bool isTimerSpawn;

    public bool isTimerReload;
    public float timerReload;

    bool isTimerDestroy;
    public float timerDestroy;

    Car_Sync carSync;

    // Use this for initialization
    void Start()
    {
        timerReload = timerReload_Max;
        carSync = GetComponent<Car_Sync>();
    }

    // Update is called once per frame
    void Update()
    {
        carSync.feature_curr = timerReload;
        carSync.feature_max = timerReload_Max;
        // Shows the cloud time left: four seconds after a spawn it is 14 - 4 = 10, and before any
        // spawn it reads 14.
        carSync.feature_use = timerMaxDestroy - timerDestroy;

        if (isTimerDestroy)
        {
            if (timerDestroy < timerMaxDestroy)
            {
                timerDestroy += Time.deltaTime;
            }
            else
            {
                // Once the lifetime is reached, Destroy is called on the current cloud;
                // spawnSmokeRPC resets timerDestroy for the next cloud.
                Destroy(smokeSpawned);
            }
        }

        if (isTimerSpawn)
        {
            if (timerSpawn > 0)
            {
                timerSpawn -= Time.deltaTime;
            }
            else
            {
                isTimerSpawn = false;
                // spawnSmoke broadcasts to all clients, so letting only the owner call it yields
                // one cloud per client instead of one per client per client.
                if (photonView.isMine)
                    spawnSmoke();
            }
        }

        if (isTimerReload)
        {
            if (timerReload < timerReload_Max)
            {
                timerReload += Time.deltaTime;
            }
            else
            {
                isTimerReload = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.G) && !carSync.carSetup.isBot)
        {
            toAction();
        }
    }

    [PunRPC]
    public void fireSmoke(bool isRemote)
    {
        // toAction always sends true. The owner drops a call marked not remote, and also one that
        // arrives while its reload runs, so a repeat cannot restart its timers; other clients
        // accept either.
        if (!isRemote && photonView.isMine) return;
        if (isRemote && photonView.isMine && isTimerReload) return;

        // One second passes before the cloud appears, and the reload restarts from zero toward
        // timerReload_Max (10 by default).
        timerSpawn = 1;

        isTimerSpawn = true;

        timerReload = 0;

        isTimerReload = true;
    }

    public void spawnSmoke()
    {
        // The position travels as a plain float array in the RPC.
        float[] position = { transform.position.x, transform.position.y, transform.position.z };
        PhotonNetwork.RPC(photonView, "spawnSmokeRPC", PhotonTargets.All, false, new System.Object[] { position });
    }

    [PunRPC]
    public void spawnSmokeRPC(float[] position)
    {
        // Malformed payloads with fewer than three values are ignored.
        if (position == null || position.Length < 3) return;

        timerDestroy = 0; isTimerDestroy = true;
        smokeSpawned = Instantiate(smokePrefab, new Vector3(position[0], position[1], position[2]), Quaternion.identity);
        // Each cloud goes after its own timerMaxDestroy, also when a newer one takes smokeSpawned.
        Destroy(smokeSpawned, timerMaxDestroy);
        smokeSpawned.transform.parent = null;
        // The smoke prefab must carry Weapon_DamageZone, whose owner is set to this car.
        smokeSpawned.GetComponent<Weapon_DamageZone>().myPlayer = gameObject.GetComponent<Car_Sync>();
    }

    public void toAction()
    {
        // Only the owner can fire, and only when not reloading.
        if (photonView.isMine && !isTimerReload)
        {
            PhotonNetwork.RPC(photonView, "fireSmoke", PhotonTargets.All, false, new System.Object[] { true });
        }
    }
}
