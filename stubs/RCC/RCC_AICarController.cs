// Stand-in for the vehicle-physics asset RCC: its AI driver. It drives the inputs of the car's
// RCC_CarControllerV3 toward the next waypoint of its container (the container's children, in
// order, looping), passes a waypoint within nextWaypointPassRadius and slows down for sharp turns.
using UnityEngine;

public class RCC_AICarController : MonoBehaviour
{
	public RCC_AIWaypointsContainer waypointsContainer;
	public int currentWaypoint;
	public float nextWaypointPassRadius = 5f;
	public bool limitSpeed;
	public float maximumSpeed = 100f;
	public LayerMask obstacleLayers;

	RCC_CarControllerV3 car;

	void Update()
	{
		if (car == null)
			car = GetComponent<RCC_CarControllerV3>();
		if (car == null)
			return;

		if (waypointsContainer == null || waypointsContainer.transform.childCount == 0)
		{
			car.gasInput = 0f;
			car.steerInput = 0f;
			car.brakeInput = 1f;
			return;
		}

		Transform points = waypointsContainer.transform;
		if (currentWaypoint < 0 || currentWaypoint >= points.childCount)
			currentWaypoint = 0;

		Vector3 toPoint = points.GetChild(currentWaypoint).position - transform.position;
		toPoint.y = 0f;
		if (toPoint.magnitude < nextWaypointPassRadius)
		{
			currentWaypoint = (currentWaypoint + 1) % points.childCount;
			toPoint = points.GetChild(currentWaypoint).position - transform.position;
			toPoint.y = 0f;
		}

		// Signed angle on the ground plane from the car's heading to the waypoint (right is positive).
		Vector3 forward = transform.forward;
		float angle = (Mathf.Atan2(toPoint.x, toPoint.z) - Mathf.Atan2(forward.x, forward.z)) * Mathf.Rad2Deg;
		while (angle > 180f) angle -= 360f;
		while (angle < -180f) angle += 360f;

		float topSpeed = limitSpeed ? Mathf.Min(maximumSpeed, car.maxspeed) : car.maxspeed;
		float wantedSpeed = topSpeed * Mathf.Clamp(1f - Mathf.Abs(angle) / 90f, 0.2f, 1f);

		car.steerInput = Mathf.Clamp(angle / 30f, -1f, 1f);
		car.gasInput = car.speed < wantedSpeed ? 1f : 0f;
		car.brakeInput = car.speed > wantedSpeed + 5f ? 1f : 0f;
	}
}
