// Stand-in for the vehicle-physics asset RCC: a wheel's collider. Only shown and hidden by the game;
// the car controller does not simulate wheels.
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour
{
}
