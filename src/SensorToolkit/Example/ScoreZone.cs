/*
 * Each frame, the pickup sensor is asked for its nearest Holdable; if there is one, the optional
 * score effect is spawned at that object's pose and the object is destroyed.
 */
using UnityEngine;

namespace SensorToolkit.Example
{
    public class ScoreZone : MonoBehaviour
    {

        public Sensor PickupSensor;
        public GameObject ScoreEffect;

        void Update()
        {
            // Only the nearest holdable is taken per frame, so several in the zone are removed
            // over successive frames.
            Holdable holdable = PickupSensor.GetNearestByComponent<Holdable>();
            if (holdable != null)
            {
                if(ScoreEffect != null)
                {
                    Instantiate(ScoreEffect, holdable.transform.position, holdable.transform.rotation);
                }
                Destroy(holdable.gameObject);
            }
        }
    }
}
