/*
 * Drives one dropped barrel from its placement to its explosion. While isMove is set, the barrel
 * slides downward every frame. A Barrel-type barrel reports contact with a locally controlled
 * enemy car through that car's bangBarrel. A Gas-type barrel raises a Photon event when its
 * countdown ends or when the owner calls startGasBang. The bang overloads finish the job: they
 * spawn the effect, find cars by view ID in ModeController.instance.carsGO, apply damage, let the
 * owner's Weapon_BarrelController drop the barrel and show a hit message, and destroy the barrel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon_Barrel : MonoBehaviour
{
    /// <summary>
    /// Chooses the branch in bang(int, int): Barrel shakes the camera and uses the setDamage
    /// overload that takes an attacker object, while Gas uses the flag-and-view-ID overload.
    /// </summary>
    public BarrelType barrelType;
    public int team;
    /// <summary>
    /// Assigned by Weapon_BarrelController.spawnBarrelRPC as the owner's view ID, "_" and a spawn
    /// count, for example "1001_2"; it is the key sent over the network.
    /// </summary>
    public string barrelID;
    /// <summary>
    /// Owning car. It may be null, in which case the owner view ID is sent as -1 and the owner-side
    /// cleanup in both bang overloads is skipped.
    /// </summary>
    public Car_Sync myPlayer;
    public GameObject bangPrefab;

    public int damage;
    public Transform point_down, point_up, point_left, point_right;

    /// <summary>
    /// Countdown that runs only while isTimer is set; reaching zero raises the gas event once.
    /// </summary>
    public bool isTimer;
    public float timer;

    /// <summary>
    /// Radius of the OverlapSphere in the area overload bang(int).
    /// </summary>
    public float radius;

    public float explosionForce = 3000000.0f;
    public float explosionRadius = 10.0f;

    /// <summary>
    /// Cleared by Weapon_BarrelCollider when it touches anything other than a car or a capture
    /// point, which stops the fall.
    /// </summary>
    public bool isMove = true;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isTimer)
        {
            if (timer > 0)
                timer -= Time.deltaTime;
            else
            {
                // isTimer is cleared before the event is raised, so later frames do not raise it
                // again.
                timer = 0;
                isTimer = false;  
                startGasBang();
            }
        }

        if (!isMove)
            return;
        // Falls at 5 units per second; at 60 fps that is about 0.083 units per frame.
        transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime *5f, transform.position.z);
    }

    void OnTriggerEnter(Collider other)
    {
        // Contact counts only if the collider's root has a Car_Sync controlled on this client, on
        // another team, and this barrel is Barrel type, so only the touching car's own client
        // reports the hit.
        if (other.gameObject)
            if (other.transform.root.gameObject.GetComponent<Car_Sync>())
                if (other.transform.root.gameObject.GetComponent<Car_Sync>().photonView.isMine)
                    if (team != other.transform.root.gameObject.GetComponent<Car_Sync>().team)
                        if (barrelType == BarrelType.Barrel)
                        {
                            int ownerViewID = -1;
                            if (myPlayer != null)
                                ownerViewID = myPlayer.photonView.viewID;
                            // Passes the barrel ID, the touching car's view ID as the hit player,
                            // and the owner's view ID (or -1) to that car's bangBarrel.
                            other.transform.root.gameObject.GetComponent<Car_Sync>().bangBarrel(barrelID, other.transform.root.gameObject.GetComponent<Car_Sync>().photonView.viewID, ownerViewID);
                        }
    }

    /// <summary>
    /// Does not explode locally; it only raises the event, and any explosion happens wherever the
    /// event is handled.
    /// </summary>
    public void startGasBang()
    {
        Debug.Log("startGasBang!");
        int ownerViewID = -1;
        if (myPlayer != null)
            ownerViewID = myPlayer.photonView.viewID;
        // Payload order is barrel ID first, then the owner view ID as a string, for example {
        // "1001_2", "1001" }.
        string[] content = new string[] { barrelID, ownerViewID.ToString() };
        PhotonNetwork.RaiseEvent(ModeController.instance.eventCode_bangGasBarrel, content, true, ModeController.instance.eventOptions_cached);
    }

    /// <summary>
    /// bangPlayerID is the hit car's view ID and enemyPlayerID is the bomber's; both are matched
    /// against each car's Car_Health photonView.
    /// </summary>
    public void bang(int bangPlayerID, int enemyPlayerID)
    {
        Instantiate(bangPrefab, transform.position, Quaternion.identity);

        GameObject[] cars = ModeController.instance.carsGO;
        GameObject hitCar = null;
        GameObject bomberCar = null;
        // A single pass finds both cars; an ID of -1 or an ID not in the list leaves that
        // reference null.
        for (int i = 0; i < cars.Length; i++)
            if(cars[i] != null)
            {
                if (cars[i].GetComponent<Car_Health>().photonView.viewID == enemyPlayerID)
                    bomberCar = cars[i];
                if (cars[i].GetComponent<Car_Health>().photonView.viewID == bangPlayerID)
                    hitCar = cars[i];

            }       

        if(barrelType == BarrelType.Barrel)
        {
            Cam_Shake.instance.Shake(true);
            // hitCar is null if no listed car has bangPlayerID; then no car is damaged.
            if (hitCar != null)
                hitCar.GetComponent<Car_Health>().setDamage(damage, bomberCar, WeaponType.Ability);
        }

        if(barrelType == BarrelType.Gas)
        {
            if (hitCar != null)
                hitCar.GetComponent<Car_Health>().setDamage(true, damage, enemyPlayerID);
        }

        // Only the owner's own client, and only for a non-bot owner, removes the barrel from the
        // controller list and shows the hit message.
        if(myPlayer != null)
            if(myPlayer.photonView.isMine)
                if(myPlayer.GetComponent<Car_Setup>().isBot == false)
                {
                    myPlayer.GetComponent<Weapon_BarrelController>().clearBarrel(this);
                    if (hitCar != null)
                        myPlayer.GetComponent<Weapon_BarrelController>().viewMessage("" + hitCar.GetComponent<Car_Sync>().username);
                }
                        
        // The barrel is destroyed whether or not any car was found.
        Destroy(gameObject);
    }

    /// <summary>
    /// Area overload: damages every car within radius whose team differs from myPlayer's, crediting
    /// enemyPlayerID as the attacker.
    /// </summary>
    public void bang(int enemyPlayerID)
    {
        // Collects colliders within radius of the barrel; a car can appear several times through
        // its child colliders.
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        List<int> col = new List<int>();
        List<string> hitUsernames = new List<string>();
        for (int i = 0; i < colliders.Length; i++)
        {
            // A car with several colliders in the sphere adds its view ID once, so it is damaged
            // once.
            if(colliders[i].transform.root.GetComponent<Car_Sync>() != null)
                if(colliders[i].transform.root.GetComponent<Car_Sync>().team != myPlayer.team
                    && !col.Contains(colliders[i].transform.root.GetComponent<Car_Sync>().photonView.viewID))
                    col.Add(colliders[i].transform.root.GetComponent<Car_Sync>().photonView.viewID);
        }

        int[] enemyColId = col.ToArray();

        Instantiate(bangPrefab, transform.position, Quaternion.identity);

        // A listed car whose view ID is in enemyColId gets its username recorded and is damaged
        // once.
        GameObject[] cars = ModeController.instance.carsGO;
        GameObject bomberCar = null;
        for (int i = 0; i < cars.Length; i++)
            if (cars[i] != null)
            {
                if (cars[i].GetComponent<Car_Health>().photonView.viewID == enemyPlayerID)
                    bomberCar = cars[i];
                
                for(int j = 0; j < enemyColId.Length; j++)
                    if (cars[i].GetComponent<Car_Health>().photonView.viewID == enemyColId[j])
                    {
                        hitUsernames.Add(cars[i].GetComponent<Car_Sync>().username); 
                        cars[i].GetComponent<Car_Health>().setDamage(true, damage, enemyPlayerID);
                    }
            }

        if (myPlayer != null)
            if (myPlayer.photonView.isMine)
                if (myPlayer.GetComponent<Car_Setup>().isBot == false)
                {
                    myPlayer.GetComponent<Weapon_BarrelController>().clearBarrel(this);

                    // Joins the names with commas and no trailing comma, for example ["A","B","C"]
                    // becomes "A,B,C"; joinedCount always equals i + 1.
                    string userNames = string.Empty;
                    int joinedCount = 0;
                    for (int i = 0; i < hitUsernames.Count; i++)
                    {
                        userNames += hitUsernames[i];
                        joinedCount ++;
                        if(joinedCount < hitUsernames.Count)
                            userNames +=",";                        
                    }
             
                    
                    // The message appears only when at least one car was hit, and uses the plural
                    // form when more than one was hit.
                    if(hitUsernames.Count > 0)
                        myPlayer.GetComponent<Weapon_BarrelController>().viewMessage(userNames, hitUsernames.Count > 1);
                }

        Destroy(gameObject);
    }
}
