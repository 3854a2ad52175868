/*
 * Each frame, mouse presses are forwarded to the turrets' animation calls, and the turrets are
 * aimed at the point hit by a ray along the main camera's forward axis. The last hit point is
 * drawn as a gizmo.
 */
using UnityEngine;

namespace Forge3D
{
    public class F3DPlayerController : MonoBehaviour
    {
        public F3DTurret[] Turret;
        public bool DebugDrawTarget = true;
        Vector3 targetPos;

        void Start()
        {

        }

        void Update()
        {
            for (int i = 0; i < Turret.Length; i++)
            {
                if (Turret[i])
                {
                    if (Input.GetMouseButtonDown(0))	//Fire
                    {
                        Turret[i].PlayAnimation();
                    }
                    else if (Input.GetMouseButtonDown(1))	//AltFire
                    {
                        Turret[i].PlayAnimationLoop();
                    }
                    else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                    {
                        Turret[i].StopAnimation();
                    }
                    // The raycast is repeated for each turret. On a miss, every turret handled
                    // this frame is aimed at the world origin.
                    Turret[i].SetNewTarget(GetNewTargetPos());
                }
                else
                {
                    // A null slot ends the loop, so turrets after it get no input and no target
                    // this frame.
                    break;
                }
            }
        }

        private Vector3 GetNewTargetPos()
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
            {
                targetPos = hit.point;
                return targetPos;
            }
            return Vector3.zero;
        }

        void OnDrawGizmos()
        {
            // Vector3.zero doubles as "no hit yet". targetPos keeps the last hit because misses do
            // not clear it.
            if (DebugDrawTarget && targetPos != Vector3.zero)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(targetPos, 0.5f);
            }
        }
    }
}
