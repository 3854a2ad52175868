using UnityEngine;

/// <summary>
/// Tank ability: raises the car's top speed (RCC maxspeed) by speedBoost for timerAction_Max
/// seconds, then puts speed_default back. The owner alone uses it, once per reload.
/// </summary>
public class Car_Velocity : Photon.MonoBehaviour
{
    Car_Sync carSync;
    RCC_CarControllerV3 carController;

    public bool isCan;

    // Set from RCC maxspeed by Car_Setup.init
    public float speed_default;
    public float speedBoost = 1.5f;

    public bool isTimerAction;
    public float timerAction;
    public float timerAction_Max = 5;

    public bool isTimerReload;
    public float timerReload;
    public float timerReload_Max = 10;

    void Start()
    {
        isCan = true;
        carSync = GetComponent<Car_Sync>();
        carController = GetComponent<RCC_CarControllerV3>();
        timerReload = timerReload_Max;
    }

    void Update()
    {
        if (!photonView)
        {
            return;
        }
        carSync.feature_curr = timerReload;
        carSync.feature_max = timerReload_Max;
        carSync.feature_use = timerReload_Max - timerReload;
        // Bots use the ability through AI_Car, not the keyboard.
        if (Input.GetKeyDown(KeyCode.G) && carSync.carSetup.isBot == false)
            toAction();
        if (isTimerAction)
        {
            if (timerAction < timerAction_Max)
            {
                timerAction += Time.deltaTime;
            }
            else
            {
                isTimerAction = false;
                carController.maxspeed = speed_default;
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
                timerReload = timerReload_Max;
                isCan = true;
                isTimerReload = false;
            }
        }
    }

    /// <summary>
    /// Ends a running boost and makes the ability ready again (the car died or was hidden).
    /// </summary>
    public void disable()
    {
        if (isTimerAction)
        {
            carController.maxspeed = speed_default;
        }
        isTimerAction = false;
        timerAction = 0;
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
                timerAction = 0;
                isTimerAction = true;
                carController.maxspeed = speed_default * speedBoost;
            }
        }
    }
}
