// Stand-in for the effects pack's weapon-effects controller, with the game's changes (setup with
// damage, rate and owner car, weaponType, isCanFire, resetSockets). While firing it shoots
// rateFire times a second along its turret's Mount: a gun's shot is a ray whose first car hit
// takes Car_Health.setDamage(damage, owner car, weaponType); a rocket is an F3DProjectile with a
// Weapon_Rocket, whose hit goes through Weapon_Rocket.check.
using UnityEngine;

namespace Forge3D
{
	public class F3DFXController : MonoBehaviour
	{
		public WeaponType weaponType;
		public bool isCanFire;
		public bool isFiring;
		public int damage;
		public float rateFire = 1f;	// shots per second
		public Car_Sync car;		// the owner
		public float range = 100f;

		float timer;

		public void setup(int damage_, float rateFire_, Car_Sync car_)
		{
			damage = damage_;
			rateFire = rateFire_;
			car = car_;
			isCanFire = true;
		}

		public void Fire()
		{
			isFiring = true;
		}

		public void Stop()
		{
			isFiring = false;
		}

		// After a respawn the next shot goes at once.
		public void resetSockets()
		{
			timer = 0f;
		}

		void Update()
		{
			if (timer > 0f)
				timer -= Time.deltaTime;
			if (!isFiring || !isCanFire || rateFire <= 0f)
				return;
			while (timer <= 0f)
			{
				shoot();
				timer += 1f / rateFire;
			}
		}

		void shoot()
		{
			F3DTurret turret = GetComponent<F3DTurret>();
			Transform muzzle = turret != null && turret.Mount != null ? turret.Mount.transform : transform;
			Transform ownRoot = car != null ? car.transform.root : transform.root;

			if (weaponType == WeaponType.Rocket)
			{
				GameObject go = new GameObject("rocket");
				go.transform.position = muzzle.position;
				go.transform.rotation = muzzle.rotation;
				F3DProjectile projectile = go.AddComponent<F3DProjectile>();
				projectile.damage = damage;
				projectile.myParent = car != null ? car.transform : null;
				projectile.myFX = this;
				Weapon_Rocket rocket = go.AddComponent<Weapon_Rocket>();
				rocket.myProjectile = projectile;
				rocket.myPlayer = car;
				return;
			}

			RaycastHit hit;
			if (Cast(new Ray(muzzle.position, muzzle.forward), range, hitMask(), ownRoot, out hit))
				damageCar(hit, damage, car != null ? car.gameObject : null, weaponType);
		}

		// The layers the turret's own barrel check looks at, or all layers without a turret controller.
		internal int hitMask()
		{
			F3DPlayerTurretController controller = GetComponent<F3DPlayerTurretController>();
			return controller != null ? (int)controller.layerMask : -1;
		}

		// The first solid collider along the ray that is not part of ownRoot: a hit on ownRoot is
		// passed through and the cast goes on from just behind it.
		internal static bool Cast(Ray ray, float distance, int mask, Transform ownRoot, out RaycastHit hit)
		{
			Vector3 dir = ray.direction.normalized;
			Vector3 origin = ray.origin;
			float travelled = 0f;
			for (int i = 0; i < 8; i++)
			{
				if (!Physics.Raycast(new Ray(origin, dir), out hit, distance - travelled, mask))
					return false;
				if (ownRoot == null || hit.collider.transform.root != ownRoot)
				{
					hit.distance += travelled;
					return true;
				}
				travelled += hit.distance + 0.01f;
				origin = origin + dir * (hit.distance + 0.01f);
			}
			hit = new RaycastHit();
			return false;
		}

		// Damages the car whose collider was hit, unless it is on the attacker's team.
		internal static void damageCar(RaycastHit hit, int damage, GameObject attacker, WeaponType type)
		{
			Car_Health health = hit.collider.transform.root.GetComponent<Car_Health>();
			if (health == null)
				return;
			Car_Sync victim = health.GetComponent<Car_Sync>();
			Car_Sync own = attacker != null ? attacker.GetComponent<Car_Sync>() : null;
			if (victim != null && own != null && victim.team == own.team)
				return;
			health.setDamage(damage, attacker, type);
		}
	}
}
