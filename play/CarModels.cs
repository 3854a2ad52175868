// The car and weapon models as the project's assets hold them: Car_1…Car_5 (Service_DataPrefabs.cars, and
// Resources for PhotonNetwork.Instantiate under the same ids), Weapon_1…Weapon_5 (Service_DataPrefabs.weapons),
// the floating damage text and the effects the cars instantiate (explosion, bomb barrel, smoke cloud).
//
// Car_n (tag Car, layer 8): BoxCollider, Rigidbody, PhotonView, RCC_CarControllerV3, RCC_PhotonNetwork,
//   Car_Setup, Car_Health, AI_Car, Car_Sync, the ability components;
//   forHide/body (SkinnedMeshRenderer, the skin), FrontLeftWheel…/FrontLeftWheelCollider…, healthInfo/health/sprite,
//   name (TextMeshPro), healParticle, Weapon_Place_1…n, and the ability's parts (tesla/tesla_1, beams/beam_1…5,
//   barrelSpawnPoint, barrel, barrelBrake, healZone, healBurst, bumper).
// Weapon_n: weapon (F3DTurret, F3DFXController, F3DPlayerTurretController)/turretPosNorm, weapon/1/2 (the mount)/weapon_look.
using Forge3D;
using TMPro;
using UnityEngine;

public static partial class Prefabs
{
	// Default and Player: what the guns, the aim rays and the bots' obstacle checks see.
	const int WorldAndCars = 1 | 1 << 8;

	// id, AI_Car.carType (the catalogue's), weapon places (the catalogue's slots with weapon_n != ""; a bot's
	// AI_Car.init sets up every place, so each must get a weapon), ability.
	static readonly (string id, string carType, int places, string ability)[] carTable =
	{
		("Car_1", "storm", 3, "tesla"),
		("Car_2", "storm", 3, "bomb"),
		("Car_3", "tank", 4, "taran"),
		("Car_4", "medic", 2, "heal"),
		("Car_5", "storm", 3, "gas"),
	};

	// id, effects type, auto-fire distance (the catalogue's distance).
	static readonly (string id, WeaponType type, float distance)[] weaponTable =
	{
		("Weapon_1", WeaponType.MachineGun, 60f),
		("Weapon_2", WeaponType.ShotGun, 30f),
		("Weapon_3", WeaponType.Rocket, 80f),
		("Weapon_4", WeaponType.Gaubica, 100f),
		("Weapon_5", WeaponType.MachineGun, 60f),
	};

	static partial void CarModels(Service_DataPrefabs data)
	{
		GameObject bang = EngineHost.Prefab("Bang");
		bang.AddComponent<ParticleSystem>();
		bang.AddComponent<Weapon_Explosion>().timer = 3f;

		data.damageText = EngineHost.Prefab("DamageText");
		TextMeshPro text = data.damageText.AddComponent<TextMeshPro>();
		data.damageText.AddComponent<UI_DamageText>().textMeshPro = text;

		// The bomb: it sinks until its foot trigger meets the ground; an enemy car in its trigger sets it off.
		GameObject barrel = EngineHost.Prefab("Barrel");
		barrel.tag = "Barrel";
		Weapon_Barrel wb = barrel.AddComponent<Weapon_Barrel>();
		wb.barrelType = BarrelType.Barrel;
		wb.damage = 300;
		wb.radius = 8f;
		wb.bangPrefab = bang;
		Trigger(barrel, 1.5f);
		GameObject foot = Place(barrel, "foot", new Vector3(0f, -0.5f, 0f));
		Trigger(foot, 0.3f);
		foot.AddComponent<Weapon_BarrelCollider>().barrel = wb;

		GameObject smoke = EngineHost.Prefab("Smoke");
		smoke.AddComponent<ParticleSystem>();
		Weapon_DamageZone zone = smoke.AddComponent<Weapon_DamageZone>();
		zone.damage = 40;
		zone.distance = 12f;

		data.weapons = new GameObject[weaponTable.Length];
		for (int i = 0; i < weaponTable.Length; i++)
			data.weapons[i] = Weapon(weaponTable[i].id, weaponTable[i].type, weaponTable[i].distance);
		data.cars = new GameObject[carTable.Length];
		for (int i = 0; i < carTable.Length; i++)
			PhotonNetwork.PrefabCache[carTable[i].id] = data.cars[i] = Car(carTable[i].id, carTable[i].carType, carTable[i].places, carTable[i].ability, bang, barrel, smoke);
	}

	static GameObject Weapon(string id, WeaponType type, float distance)
	{
		GameObject root = EngineHost.Prefab(id);
		GameObject w = Place(root, "weapon", new Vector3(0f, 0.2f, 0f));
		Place(w, "turretPosNorm", new Vector3(0f, 0f, 10f));
		GameObject mount = Place(Wiring.Child(w, "1"), "2", new Vector3(0f, 0.3f, 0f));
		F3DTurret turret = w.AddComponent<F3DTurret>();
		turret.Mount = mount;
		F3DFXController fx = w.AddComponent<F3DFXController>();
		fx.weaponType = type;
		F3DPlayerTurretController tc = w.AddComponent<F3DPlayerTurretController>();
		tc.turret = turret;
		tc.fxController = fx;
		tc.layerMask = tc.layerMask_WeaponLook = tc.layerMaskLook = tc.layerMask_Obstacle = WorldAndCars;
		tc.autoFireDist_Max = distance;
		tc.isAutoFire = true;
		Wiring.Child<Weapon_LookAt>(mount, "weapon_look").turret = tc;
		Serialized(root);
		return root;
	}

	static GameObject Car(string id, string carType, int places, string ability, GameObject bang, GameObject barrel, GameObject smoke)
	{
		GameObject car = EngineHost.Prefab(id);
		car.tag = "Car";
		car.layer = 8;
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.75f, 0f);
		box.size = new Vector3(2f, 1.5f, 4.2f);
		car.AddComponent<Rigidbody>().mass = 1500f;
		car.AddComponent<PhotonView>();
		RCC_CarControllerV3 rcc = car.AddComponent<RCC_CarControllerV3>();
		car.AddComponent<RCC_PhotonNetwork>();
		Car_Setup setup = car.AddComponent<Car_Setup>();
		Car_Health health = car.AddComponent<Car_Health>();
		// AI_Car before Car_Sync: Car_Sync's Update, which holds the car kinematic in the lobby, has the last word.
		car.AddComponent<AI_Car>().carType = carType;
		Car_Sync sync = car.AddComponent<Car_Sync>();

		GameObject forHide = Wiring.Child(car, "forHide");
		SkinnedMeshRenderer body = Wiring.Child<SkinnedMeshRenderer>(forHide, "body");
		body.sharedMaterial = new Material { name = id };

		string[] wheel = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
		Transform[] wheels = new Transform[4];
		rcc.allWheelColliders = new RCC_WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.4f, i < 2 ? 1.4f : -1.4f);
			wheels[i] = Place(car, wheel[i] + "Wheel", at).transform;
			rcc.allWheelColliders[i] = Place(car, wheel[i] + "WheelCollider", at).AddComponent<RCC_WheelCollider>();
		}
		rcc.FrontLeftWheelTransform = wheels[0];
		rcc.FrontRightWheelTransform = wheels[1];
		rcc.RearLeftWheelTransform = wheels[2];
		rcc.RearRightWheelTransform = wheels[3];

		Car_HealthInfo info = Place(car, "healthInfo", new Vector3(0f, 2.6f, 0f)).AddComponent<Car_HealthInfo>();
		info.health = Wiring.Child(info.gameObject, "health").transform;
		info.sprite = Wiring.Child<SpriteRenderer>(info.health.gameObject, "sprite");

		setup.textMeshPro = Place(car, "name", new Vector3(0f, 3.1f, 0f)).AddComponent<TextMeshPro>();
		setup.meshesForSkin = new[] { body };
		setup.obstacleLayers = WorldAndCars;
		setup.carSync = sync;
		sync.carSetup = setup;
		sync.healthInfo = info;
		health.carController = rcc;
		health.carSync = sync;
		health.bangPrefab = bang;
		health.forHide = forHide.transform;
		health.healthInfo = info;
		health.healParticle = Wiring.Child<ParticleSystem>(car, "healParticle");

		// Slot order = child order (Car_Setup.init reads GetComponentsInChildren); names unique for the stream.
		for (int i = 0; i < places; i++)
		{
			Weapon_Place place = Place(car, "Weapon_Place_" + (i + 1), new Vector3(i % 2 == 0 ? -0.55f : 0.55f, 1.5f, i < 2 ? 0.7f : -0.9f)).AddComponent<Weapon_Place>();
			place.HeadingLimit = new Vector2(-180f, 180f);
			place.ElevationLimit = new Vector2(-10f, 45f);
		}

		switch (ability)
		{
			case "tesla":
				Weapon_Tesla tesla = car.AddComponent<Weapon_Tesla>();
				tesla.radius = 20f;
				// The arcs on the car (shown while charging) point up; the beams turn to the enemies.
				GameObject arcs = Place(car, "tesla", new Vector3(0f, 1.8f, 0f));
				arcs.SetActive(false);
				GameObject arc = Wiring.Child(arcs, "tesla_1");
				arc.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
				arc.AddComponent<F3DBeam>();
				tesla.teslaOnCar = new[] { arc };
				GameObject beams = Place(car, "beams", new Vector3(0f, 1.5f, 0f));
				tesla.beams = new F3DBeam[5];
				for (int i = 0; i < tesla.beams.Length; i++)
				{
					GameObject beam = Wiring.Child(beams, "beam_" + (i + 1));
					beam.SetActive(false);
					tesla.beams[i] = beam.AddComponent<F3DBeam>();
				}
				break;
			case "bomb":
				Weapon_BarrelController bomber = car.AddComponent<Weapon_BarrelController>();
				bomber.barrelPrefab = barrel;
				bomber.barrelSpawnPoint = Place(car, "barrelSpawnPoint", new Vector3(0f, 0.6f, -3.2f)).transform;
				bomber.barrelAnim = Place(car, "barrel", new Vector3(0f, 1.2f, -1.6f)).AddComponent<Animator>();
				bomber.barrelBrakeAnim = Place(car, "barrelBrake", new Vector3(0f, 1f, -2f)).AddComponent<Animator>();
				break;
			case "taran":
				car.AddComponent<Car_Velocity>();
				Place(car, "bumper", new Vector3(0f, 0.6f, 2.3f)).AddComponent<Weapon_Bumper>();
				break;
			case "heal":
				Car_Heal heal = car.AddComponent<Car_Heal>();
				heal.radius = 15f;
				heal.healZone = Wiring.Child<Weapon_HealZone>(car, "healZone");
				heal.healZone.myPlayer = sync;
				heal.healZone.heal = 50;
				heal.healParticle = Wiring.Child<ParticleSystem>(car, "healBurst");
				heal.healParticle.gameObject.SetActive(false);
				break;
			case "gas":
				car.AddComponent<Weapon_SmokeController>().smokePrefab = smoke;
				break;
		}
		Serialized(car);
		return car;
	}

	static GameObject Place(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = Wiring.Child(parent, name);
		go.transform.localPosition = localPosition;
		return go;
	}

	static void Trigger(GameObject go, float radius)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = radius;
	}

	// As Unity's serializer leaves them: the lists and arrays of the scripts are empty, not null.
	static void Serialized(GameObject root)
	{
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			Wiring.Fill(mb, false);
	}
}
