// Stand-in for the vehicle-physics asset RCC: its camera rig. After the frame's moves it places
// itself behind and above playerCar, looking along the car's heading slightly down, so that the
// screen centre passes over the car's roof toward what is in front of it.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
	public enum CameraMode { TPS, ORBIT }

	public CameraMode cameraMode;
	public Transform playerCar;

	const float distance = 6f;
	const float height = 2.5f;

	public Transform _playerCar
	{
		get { return playerCar; }
		set { playerCar = value; }
	}

	public void SetPlayerCar(GameObject player)
	{
		playerCar = player != null ? player.transform : null;
	}

	void LateUpdate()
	{
		if (playerCar == null)
			return;
		Vector3 heading = playerCar.forward;
		heading.y = 0f;
		heading = heading.sqrMagnitude > 0f ? heading.normalized : Vector3.forward;
		Vector3 position = playerCar.position - heading * distance + Vector3.up * height;
		Vector3 lookPoint = playerCar.position + heading * 20f + Vector3.up * 0.8f;
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(lookPoint - position);
	}
}
