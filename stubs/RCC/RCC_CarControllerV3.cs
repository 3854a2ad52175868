// Stand-in for the vehicle-physics asset RCC: its car controller. No wheel physics here: each frame the
// car is moved along its forward from its inputs (gas up to maxspeed km/h, brake slows, steer turns),
// and its Rigidbody's velocity is set to match. Velocity that forces added to the Rigidbody since
// (a ram's push, a blast) moves the car too and is lost to the tyres' grip. A human car reads the
// keys/axes of Input.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public enum IndicatorsOn { Off, Right, Left, All }

	public bool canControl = true;
	public bool AIController;
	// The game's own addition: brakes the car when it rolls slowly with no gas.
	public bool isAutoBrake;
	public bool engineRunning = true;

	public float speed;				// km/h
	public float maxspeed = 100f;	// km/h

	public float gasInput;
	public float brakeInput;
	public float steerInput;
	public float handbrakeInput;
	public float boostInput;
	public float clutchInput;
	public float idleInput;
	public float fuelInput = 1f;
	public int currentGear;
	public int direction = 1;
	public bool changingGear;
	public bool semiAutomaticGear;
	public bool lowBeamHeadLightsOn;
	public bool highBeamHeadLightsOn;
	public IndicatorsOn indicatorsOn;

	public Transform FrontLeftWheelTransform;
	public Transform FrontRightWheelTransform;
	public Transform RearLeftWheelTransform;
	public Transform RearRightWheelTransform;
	public RCC_WheelCollider[] allWheelColliders = new RCC_WheelCollider[0];

	// The game's own addition: engine sound on or off (no sound is played here).
	bool soundEnabled = true;

	const float secondsToMaxSpeed = 4f;	// full gas from standstill
	const float brakeRate = 60f;		// km/h per second at full brake
	const float rollRate = 5f;			// km/h per second lost with no gas
	const float autoBrakeRate = 30f;
	const float minTurnRadius = 5f;		// metres
	const float maxYawRate = 120f;		// degrees per second
	const float grip = 8f;				// m/s² that stop a pushed car

	Vector3 pushed;		// velocity from forces, on the ground plane
	Vector3 lastSet;	// the Rigidbody's velocity as this controller left it

	public void StartEngine()
	{
		engineRunning = true;
	}

	public void setEnableSound(bool enable)
	{
		soundEnabled = enable;
	}

	void Update()
	{
		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null && rb.isKinematic)
		{
			speed = 0f;
			pushed = lastSet = Vector3.zero;
			return;
		}
		if (rb != null)
		{
			pushed += rb.velocity - lastSet;
			pushed.y = 0f;
		}

		if (!canControl)
		{
			gasInput = 0f;
			steerInput = 0f;
		}
		else if (!isAIDriven())
		{
			readPlayerInput();
		}

		float dt = Time.deltaTime;
		float gas = engineRunning ? Mathf.Clamp01(gasInput) : 0f;
		float brake = Mathf.Clamp01(Mathf.Max(brakeInput, handbrakeInput));
		if (!canControl)
			brake = 1f;

		speed += gas * maxspeed / secondsToMaxSpeed * dt;
		speed -= brake * brakeRate * dt;
		if (gas <= 0f)
			speed -= (isAutoBrake ? autoBrakeRate : rollRate) * dt;
		speed = Mathf.Clamp(speed, 0f, Mathf.Max(0f, maxspeed));

		float metresPerSecond = speed / 3.6f;
		float yawRate = Mathf.Min(maxYawRate, metresPerSecond / minTurnRadius * Mathf.Rad2Deg);
		float yaw = Mathf.Clamp(steerInput, -1f, 1f) * yawRate * dt;
		if (yaw != 0f)
			transform.rotation = Quaternion.Euler(0f, yaw, 0f) * transform.rotation;

		Vector3 forward = transform.forward;
		forward.y = 0f;
		forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.zero;
		Vector3 velocity = forward * metresPerSecond;
		if (metresPerSecond > 0f || pushed != Vector3.zero)
			transform.position = transform.position + (velocity + pushed) * dt;
		pushed = Vector3.MoveTowards(pushed, Vector3.zero, grip * dt);
		if (rb != null)
			rb.velocity = lastSet = velocity + pushed;
	}

	bool isAIDriven()
	{
		if (AIController)
			return true;
		RCC_AICarController ai = GetComponent<RCC_AICarController>();
		return ai != null && ai.enabled;
	}

	// Axes "Vertical"/"Horizontal" or the arrow and WASD keys. The game's gas effect turns its
	// input multipliers negative, which inverts the controls.
	void readPlayerInput()
	{
		float v = Input.GetAxis("Vertical");
		float h = Input.GetAxis("Horizontal");
		if (v == 0f)
			v = key(KeyCode.UpArrow, KeyCode.W) - key(KeyCode.DownArrow, KeyCode.S);
		if (h == 0f)
			h = key(KeyCode.RightArrow, KeyCode.D) - key(KeyCode.LeftArrow, KeyCode.A);

		Service_PlayerData data = Service_PlayerData.instance;
		if (data != null)
		{
			if (data.k_inputVert < 0f) v = -v;
			if (data.k_inputHor < 0f) h = -h;
		}

		gasInput = Mathf.Clamp01(v);
		brakeInput = Mathf.Clamp01(-v);
		steerInput = Mathf.Clamp(h, -1f, 1f);
	}

	static float key(KeyCode a, KeyCode b)
	{
		return Input.GetKey(a) || Input.GetKey(b) ? 1f : 0f;
	}
}
