// Stand-in for the effects pack's turret, with the game's public targetPos. Each frame it turns
// its Mount toward the target it was given, at a fixed rate, within HeadingLimit and
// ElevationLimit (degrees, min and max) measured from its own transform.
using UnityEngine;

namespace Forge3D
{
	public class F3DTurret : MonoBehaviour
	{
		public GameObject Mount;
		public Vector2 HeadingLimit = new Vector2(-180f, 180f);
		public Vector2 ElevationLimit = new Vector2(-30f, 60f);
		public Vector3 targetPos;

		// The pack's barrel animations, only held here.
		public bool isAnimationPlaying;
		public bool isAnimationLoop;

		const float turnSpeed = 180f;	// degrees per second

		public void SetNewTarget(Vector3 target)
		{
			targetPos = target;
		}

		public float GetAngleToTarget()
		{
			Transform mount = Mount != null ? Mount.transform : transform;
			return Vector3.Angle(mount.forward, targetPos - mount.position);
		}

		public void PlayAnimation()
		{
			isAnimationPlaying = true;
			isAnimationLoop = false;
		}

		public void PlayAnimationLoop()
		{
			isAnimationPlaying = true;
			isAnimationLoop = true;
		}

		public void StopAnimation()
		{
			isAnimationPlaying = false;
			isAnimationLoop = false;
		}

		void Update()
		{
			if (Mount == null)
				return;
			Transform mount = Mount.transform;
			Vector3 dir = Quaternion.Inverse(transform.rotation) * (targetPos - mount.position);
			if (dir.sqrMagnitude < 0.0001f)
				return;

			float heading = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
			float elevation = Mathf.Atan2(dir.y, Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z)) * Mathf.Rad2Deg;
			heading = Mathf.Clamp(heading, HeadingLimit.x, HeadingLimit.y);
			elevation = Mathf.Clamp(elevation, ElevationLimit.x, ElevationLimit.y);

			Quaternion wanted = transform.rotation * Quaternion.Euler(-elevation, heading, 0f);
			float angle = Quaternion.Angle(mount.rotation, wanted);
			float step = turnSpeed * Time.deltaTime;
			mount.rotation = angle <= step ? wanted : Quaternion.Slerp(mount.rotation, wanted, step / angle);
		}
	}
}
