/*
 * Spins the object about its local X axis. The speed eases toward a random target that is
 * re-rolled after a random delay.
 */
using UnityEngine;

namespace Forge3D
{
    public class F3DWarpTunnel : MonoBehaviour
    {
        public float MaxRotationSpeed;
        public float AdaptationFactor;
        float speed;
        float newSpeed;

        private void Start()
        {
            speed = 0;
            OnDirectionChange();
        }

        private void OnDirectionChange()
        {
            newSpeed = Random.Range(-MaxRotationSpeed, MaxRotationSpeed);
            // Integer Random.Range gives a delay of 1 to 4. Each callback schedules the next, so
            // the re-rolls repeat for the object's lifetime.
            F3DTime.time.AddTimer(Random.Range(1, 5), 1, OnDirectionChange);
        }

        private void Update()
        {
            speed = Mathf.Lerp(speed, newSpeed, Time.deltaTime * AdaptationFactor);
            transform.rotation = Quaternion.Lerp(transform.rotation, transform.rotation * Quaternion.Euler(speed, 0, 0), Time.deltaTime);
        }
    }
}
