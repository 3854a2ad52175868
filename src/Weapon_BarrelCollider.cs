using UnityEngine;

/// <summary>
/// Child trigger of a barrel that stops its fall on the first contact that is neither a car nor a
/// capture point.
/// </summary>
public class Weapon_BarrelCollider : MonoBehaviour
{

    public Weapon_Barrel barrel;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.GetComponent<Car_Sync>() != null)        
            return;

        if(other.transform.root.GetComponent<PointCapture>() != null)
            return;

        barrel.isMove = false;

        // Removes only this trigger, so the barrel stops once and stays where it landed.
        Destroy(gameObject);
    }
}
