using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// RCC Photon demo manager. Handles vehicle spawning, scene transition etc.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Photon/Demo Manager")]
public class RCC_PhotonDemo : MonoBehaviour
{

    public RCC_CarControllerV3[] selectableVehicles;    //  Selectable Photon player cars array.
    public int selectedCarIndex = 0;       //  Currently selected car index.

    public int selectedBehaviorIndex = 0;

    public Transform spawnPoint;    //  Spawn point.

    /// <summary>
    /// Raises the spawn selection event.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SelectVehicle(int index)
    {
        // Not range-checked here; an index outside selectableVehicles throws when Spawn runs.
        selectedCarIndex = index;
    }

    /// <summary>
    /// Raises the spawn button event.
    /// </summary>
    public void Spawn()
    {

        // FindObjectsOfType returns an empty array rather than null when nothing is found.
        RCC_CarControllerV3[] cars = FindObjectsOfType<RCC_CarControllerV3>();

        // Spawning at that point if any car available already.
        Vector3 spawnPos = new Vector3();
        Quaternion spawnRot = new Quaternion();

        // If there's any vehicle, spawn prefab near of existing vehicle.
        if (cars != null && cars.Length > 0)
        {


            foreach (RCC_CarControllerV3 car in cars)
            {

                if (car.canControl)
                {

                    // Only the first controllable car found supplies the spawn pose.
                    spawnPos = car.transform.position;
                    spawnRot = car.transform.rotation;
                    break;

                }

            }

        }

        // If no vehicle available, spawn at zero point.
        if (spawnPos == Vector3.zero)
        {

            // Also taken when that car sits exactly at the origin, because zero doubles as "no car
            // found".
            spawnPos = spawnPoint.position;
            spawnRot = spawnPoint.rotation;

        }

        // Removing hill effect.
        spawnRot.x = 0;
        spawnRot.z = 0;

        // Every controllable car is destroyed over the network before the new one is created, so
        // only one stays under local control.
        for (int i = 0; i < cars.Length; i++)
        {

            if (cars[i].canControl)
                PhotonNetwork.Destroy(cars[i].gameObject);

        }

        // Spawning vehicle.
        GameObject vehiclePhoton = PhotonNetwork.Instantiate("PhotonVehicles/" + selectableVehicles[selectedCarIndex].gameObject.name, spawnPos + Vector3.up, spawnRot, 0);
        // The new car is spawned one unit above the pose. Marking it controllable makes the next
        // Spawn reuse its pose and destroy it.
        vehiclePhoton.GetComponent<RCC_CarControllerV3>().canControl = true;
        

        // Shifting camera to just spawned vehicle.
        if (FindObjectOfType<RCC_Camera>())
            FindObjectOfType<RCC_Camera>().SetPlayerCar(vehiclePhoton);

    }

    public void SelectBehavior(int index)
    {

        selectedBehaviorIndex = index;

    }

    public void InitBehavior()
    {

        // Indices 0 to 5 map to the behaviors in this order. Any other index changes nothing and
        // does not restart.
        switch (selectedBehaviorIndex)
        {

            case 0:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.Simulator;
                RestartScene();
                break;

            case 1:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.Racing;
                RestartScene();
                break;

            case 2:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.SemiArcade;
                RestartScene();
                break;

            case 3:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.Drift;
                RestartScene();
                break;

            case 4:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.Fun;
                RestartScene();
                break;

            case 5:
                RCC_Settings.Instance.behaviorType = RCC_Settings.BehaviorType.Custom;
                RestartScene();
                break;
        }

    }

    public void RestartScene()
    {

        // Reloads the active scene by build index so the chosen behavior applies from a fresh
        // load.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    /// <summary>
    /// Raises the quit event.
    /// </summary>
    public void Quit()
    {

        Application.Quit();

    }

}
