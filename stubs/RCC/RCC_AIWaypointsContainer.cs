// Stand-in for the vehicle-physics asset RCC: a path for the AI driver. Its waypoints are its
// child transforms, in order (read by RCC_AICarController).
using UnityEngine;

public class RCC_AIWaypointsContainer : MonoBehaviour
{
}
