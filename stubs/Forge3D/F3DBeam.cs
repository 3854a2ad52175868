// Stand-in for the effects pack's beam, with the game's myParent (the car that casts it). While
// active it hits, every damageRate seconds, the first enemy car its ray reaches within
// MaxBeamLength: Car_Health.setDamage(damage, myParent's car, WeaponType.Ability).
using UnityEngine;

namespace Forge3D
{
	public class F3DBeam : MonoBehaviour
	{
		public Transform myParent;
		public int damage = 50;
		public float damageRate = 0.5f;
		public float MaxBeamLength = 30f;

		float timer;

		void OnEnable()
		{
			timer = 0f;
		}

		void Update()
		{
			timer -= Time.deltaTime;
			if (timer > 0f)
				return;
			timer = damageRate;
			if (myParent == null)
				return;
			RaycastHit hit;
			if (F3DFXController.Cast(new Ray(transform.position, transform.forward), MaxBeamLength, -1, myParent.root, out hit))
				F3DFXController.damageCar(hit, damage, myParent.gameObject, WeaponType.Ability);
		}
	}
}
