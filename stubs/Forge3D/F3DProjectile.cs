// Stand-in for the effects pack's projectile, with the game's fields (damage, myParent, myFX).
// It flies along its forward; at the first solid collider that is not its owner's car it explodes:
// through its Weapon_Rocket's check when it has one (splash damage), else on the car it hit.
// It vanishes after its controller's range.
using UnityEngine;

namespace Forge3D
{
	public class F3DProjectile : MonoBehaviour
	{
		public int damage;
		public Transform myParent;
		public F3DFXController myFX;

		const float speed = 60f;	// metres per second
		float travelled;

		void Update()
		{
			float step = speed * Time.deltaTime;
			Vector3 dir = transform.forward;
			Transform ownRoot = myParent != null ? myParent.root : null;
			int mask = myFX != null ? myFX.hitMask() : -1;
			RaycastHit hit;
			if (F3DFXController.Cast(new Ray(transform.position, dir), step, mask, ownRoot, out hit))
			{
				transform.position = hit.point;
				Weapon_Rocket rocket = GetComponent<Weapon_Rocket>();
				if (rocket != null)
					rocket.check();
				else
					F3DFXController.damageCar(hit, damage, myParent != null ? myParent.gameObject : null,
						myFX != null ? myFX.weaponType : WeaponType.Rocket);
				Destroy(gameObject);
				return;
			}
			transform.position = transform.position + dir * step;
			travelled += step;
			if (travelled >= (myFX != null ? myFX.range : 100f))
				Destroy(gameObject);
		}
	}
}
