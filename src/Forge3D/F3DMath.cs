/*
 * Static vector helpers for plane projection and signed angles. The component itself holds no
 * state.
 */
using UnityEngine;

namespace Forge3D
{
    public class F3DMath : MonoBehaviour
    {
        public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
        {
            // Removes the part of vector that lies along planeNormal, which needs unit length for
            // an exact result.
            return vector - (Vector3.Dot(vector, planeNormal) * planeNormal);
        }

        public static float SignedVectorAngle(Vector3 referenceVector, Vector3 otherVector, Vector3 normal)
        {
            Vector3 perpVector = Vector3.Cross(normal, referenceVector);
            float angle = Vector3.Angle(referenceVector, otherVector);
            // The sign depends on which side of the normal-reference plane otherVector lies on. A
            // zero dot product makes the angle 0.
            angle *= Mathf.Sign(Vector3.Dot(perpVector, otherVector));
            return angle;
        }

    }
}
