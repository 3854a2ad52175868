/*
 * Each test builds the objects a component expects, either through helpers that create GameObjects
 * and components as the engine would or by loading a scene. It then sets their inspector fields,
 * advances EngineHost by frames or seconds and checks the visible result. Go, Add and MainCamera
 * create objects and the tagged camera, and Near compares vectors to within 0.001. Arena loads the
 * game's own Level_1. DemoScene registers a scene builder with EngineHost, and demoBuilds records
 * each time that builder runs. Input is driven through Input.SetKey and SetMouseButton, and random
 * draws are seeded where they matter.
 */
using System.Collections.Generic;
using Forge3D;
using SensorToolkit;
using SensorToolkit.Example;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

/// <summary>
/// The components off the menu and battle paths: built in the game's scene where it holds them,
/// otherwise as the engine would create them (objects, components, inspector values), then run for frames.
/// </summary>
public class ComponentTests : GameTest
{
	static GameObject Go(string name, Vector3 pos = default(Vector3), Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// SetParent with false keeps local values, so pos is local to the parent when one is given
		// and a world position otherwise.
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = pos;
		return go;
	}

	static T Add<T>(string name, Vector3 pos = default(Vector3), Transform parent = null) where T : Component
	{
		return Go(name, pos, parent).AddComponent<T>();
	}

	static Camera MainCamera(Vector3 pos)
	{
		Camera cam = Add<Camera>("Main Camera", pos);
		// Camera.main finds a camera by this tag, so components that turn to the main camera or
		// cast rays from it use this one.
		cam.tag = "MainCamera";
		return cam;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// The tolerance applies to the length of the difference, not to each axis.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	/// <summary>
	/// Logs its name with the frame of the call, so the UpdateController test can read how many
	/// frames lie between turns.
	/// </summary>
	class Tick : IUpdate
	{
		public string name;
		public List<string> log;
		public void myUpdate() { log.Add(name + "@" + Time.frameCount); }
	}

	[Fact]
	public void UpdateController_callsOneRegisteredObjectPerPassFramesApartUntilTheNextScene()
	{
		StartGame();
		UpdateController uc = UpdateController.instance;
		// The null entry between A and B still spends a turn. With these settings the log shows B
		// 6 frames after A, A again 15 frames after the first A, and B 21 frames after it.
		uc.frameBetween_Main = 2;
		uc.frameBetween_Objects = 1;
		List<string> log = new List<string>();
		uc.addObjForUpdate(new Tick { name = "A", log = log });
		uc.addObjForUpdate(null);	// a missing object still takes its turn
		uc.addObjForUpdate(new Tick { name = "B", log = log });

		EngineHost.Run(2f);

		// The first A's frame depends on when the passes begin, so the others are checked relative
		// to it.
		int a = int.Parse(log[0].Substring(2));
		Assert.Equal(new[] { "A@" + a, "B@" + (a + 6), "A@" + (a + 15), "B@" + (a + 21) }, log.GetRange(0, 4).ToArray());
		// A scene load keeps the same UpdateController but empties its object list.
		SceneManager.LoadScene("transition");
		Assert.Same(uc, UpdateController.instance);
		Assert.Empty(uc.objForUpdate);
	}

	[Fact]
	public void CombineChildren_joinsTheShownChildMeshesIntoOne()
	{
		Material mat = new Material(Shader.Find("Diffuse"));
		// The root is at x 10 and the three parts at (1,0,0), (0,2,0) and (0,0,3); part 1 is a
		// two-triangle quad and the rest single triangles.
		GameObject root = Go("Houses", new Vector3(10, 0, 0));
		MeshRenderer[] parts = new MeshRenderer[3];
		Vector3[] at = { new Vector3(1, 0, 0), new Vector3(0, 2, 0), new Vector3(0, 0, 3) };
		for (int i = 0; i < 3; i++)
		{
			GameObject part = Go("part" + i, at[i], root.transform);
			Mesh mesh = new Mesh();
			mesh.vertices = i == 1 ? new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one } : new[] { Vector3.zero, Vector3.right, Vector3.up };
			mesh.triangles = i == 1 ? new[] { 0, 1, 2, 2, 1, 3 } : new[] { 0, 1, 2 };
			part.AddComponent<MeshFilter>().sharedMesh = mesh;
			parts[i] = part.AddComponent<MeshRenderer>();
			parts[i].sharedMaterials = new[] { mat };
		}
		parts[2].enabled = false;	// a hidden part stays out
		root.AddComponent<CombineChildren>();

		EngineHost.Frame();

		// The joined mesh holds 3 + 4 vertices from the two shown parts, in root-local space. Part
		// 0's first vertex sits at (1,0,0), and part 1's last at (0,2,0) + (1,1,1) = (1,3,1). Part
		// 1's triangles 0,1,2,2,1,3 are shifted by 3.
		Mesh joined = root.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(7, joined.vertexCount);
		Near(new Vector3(1, 0, 0), joined.vertices[0]);
		Near(new Vector3(1, 3, 1), joined.vertices[6]);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 5, 4, 6 }, joined.triangles);
		// The source renderers are switched off, the root draws the joined mesh with the shared
		// material, and the children stay in place.
		Assert.False(parts[0].enabled || parts[1].enabled);
		Renderer own = root.GetComponent<Renderer>();
		Assert.True(own.enabled);
		Assert.Same(mat, own.sharedMaterial);
		Assert.Equal(3, root.transform.childCount);
	}

	[Fact]
	public void TimedObjectDestructor_destroysItsObjectAfterItsTimeAndCanLetChildrenGo()
	{
		GameObject prefab = EngineHost.Prefab("Explosion");
		// FromJsonOverwrite fills the private serialized fields as the inspector would: a 0.5 s
		// timeout and detaching of children.
		JsonUtility.FromJsonOverwrite("{\"m_TimeOut\":0.5,\"m_DetachChildren\":true}", prefab.AddComponent<TimedObjectDestructor>());
		Go("Smoke", Vector3.zero, prefab.transform);
		GameObject boom = Object.Instantiate(prefab);
		GameObject smoke = boom.transform.Find("Smoke").gameObject;

		// At 0.45 s the clone still lives; by 0.55 s it is destroyed, while its Smoke child
		// survives with no parent. Unity's bool conversion of an object is false once it is
		// destroyed.
		EngineHost.Run(0.45f);
		Assert.True(boom);
		EngineHost.Run(0.1f);
		Assert.False(boom);
		Assert.True(smoke);
		Assert.Null(smoke.transform.parent);
	}

	[Fact]
	public void MaterialFactory_makesOneMaterialPerShaderNameAndDisposesOfThem()
	{
		MaterialFactory factory = new MaterialFactory();
		Material bloom = factory.Get("Hidden/Post FX/Bloom");

		// Get caches by shader name: the same name returns the same material, and another name
		// gives a new one.
		Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
		Material fog = factory.Get("Hidden/Post FX/Fog");
		Assert.NotSame(bloom, fog);
		Assert.Equal("PostFX - Bloom", bloom.name);
		Assert.Same(Shader.Find("Hidden/Post FX/Fog"), fog.shader);

		// Dispose destroys the cached materials, which are gone after the frame, and Get
		// afterwards builds a new live one.
		factory.Dispose();
		EngineHost.Frame();
		Assert.False(bloom);
		Assert.False(fog);
		Assert.True(factory.Get("Hidden/Post FX/Bloom"));
	}

	[Fact]
	public void ScoreZone_scoresAndRemovesTheNearestHoldableEachFrame()
	{
		ScoreZone zone = Add<ScoreZone>("ScoreZone");
		zone.PickupSensor = zone.gameObject.AddComponent<Sensor>();
		zone.PickupSensor.SensorRange = 10f;
		zone.ScoreEffect = EngineHost.Prefab("Sparkle");
		zone.ScoreEffect.AddComponent<ParticleSystem>();
		// Items 3 and 2 from the zone lie within the sensor's range of 10, while the one at 20
		// does not.
		Vector3[] at = { new Vector3(0, 3, 0), new Vector3(2, 0, 0), new Vector3(20, 0, 0) };
		Holdable[] items = new Holdable[3];
		for (int i = 0; i < 3; i++)
		{
			items[i] = Add<Holdable>("Item" + i, at[i]);
			items[i].gameObject.AddComponent<SphereCollider>().radius = 0.5f;
		}

		// On the first frame the nearest item, item 1 at 2, is scored and removed, with the effect
		// spawned at its position.
		EngineHost.Frame();
		Assert.False(items[1]);
		Assert.True(items[0]);
		Near(at[1], Object.FindObjectOfType<ParticleSystem>().transform.position);

		// Within 0.2 s the next nearest, item 0, goes too, leaving two effects; item 2 is never
		// detected.
		EngineHost.Run(0.2f);
		Assert.False(items[0]);
		Assert.True(items[2]);	// out of the sensor's range
		Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
	}

	[Fact]
	public void SmallComponents_runAndShowTheirResult()
	{
		Random.InitState(7);
		MainCamera(new Vector3(0, 0, 10));
		// LookToCamera: a label turns to the main camera.
		Transform label = Add<LookToCamera>("Label").transform;
		// replTree: a copy of the fake tree at each tree, under the parent.
		replTree repl = Add<replTree>("Trees");
		repl.parent = Go("Forest");
		repl.fakeTree = EngineHost.Prefab("FakeTree");
		repl.trees = new[] { Go("t1", new Vector3(1, 0, 2)).transform, Go("t2", new Vector3(3, 0, 4)).transform };
		// CheckMat: materials on a disliked shader are switched.
		CheckMat check = Add<CheckMat>("CheckMat");
		Material bad = new Material(Shader.Find("Legacy/Diffuse")), good = new Material(Shader.Find("Standard"));
		check.mats = new[] { bad, good };
		check.noLikeshader1 = new[] { Shader.Find("Legacy/Diffuse") };
		check.shader = Shader.Find("Mobile/Diffuse");
		check.change = true;
		// ColorPickerBySliders: the colour of its three sliders.
		ColorPickerBySliders picker = Add<ColorPickerBySliders>("Picker");
		picker.redSlider = Add<Slider>("R");
		picker.greenSlider = Add<Slider>("G");
		picker.blueSlider = Add<Slider>("B");
		picker.redSlider.value = 1f;
		picker.greenSlider.value = 0.5f;
		// F3DWarpTunnel: spins on its timer service.
		Add<F3DTime>("F3DTime");
		F3DWarpTunnel tunnel = Add<F3DWarpTunnel>("Tunnel");
		tunnel.MaxRotationSpeed = 90f;
		tunnel.AdaptationFactor = 2f;
		// PingView: its instance.
		PingView ping = Add<PingView>("Ping");
		// ExampleWheelController: the up arrow spins the wheel backwards about x.
		GameObject wheel = Go("Wheel");
		Rigidbody body = wheel.AddComponent<Rigidbody>();
		wheel.AddComponent<ExampleWheelController>().acceleration = 50f;
		Input.SetKey(KeyCode.UpArrow, true);

		EngineHost.Run(3f);

		// The camera at z 10 lies straight ahead of the label at the origin, so the label's
		// forward becomes +z.
		Near(Vector3.forward, label.forward);
		Assert.Equal(2, repl.parent.transform.childCount);
		Near(new Vector3(3, 0, 4), repl.parent.transform.GetChild(1).position);
		Near(Vector3.up, repl.parent.transform.GetChild(1).forward); // turned -90 degrees about x
		Assert.Same(check.shader, bad.shader);
		Assert.Equal("Standard", good.shader.name);
		// The blue slider is left at 0, so blue is 0.
		Assert.Equal(new Color(1f, 0.5f, 0f), picker.color);
		Assert.True(Quaternion.Angle(Quaternion.identity, tunnel.transform.rotation) > 1f);
		Assert.Same(ping, PingView.instance);
		// The controller raises maxAngularVelocity to 100, above Unity's default of 7. The held up
		// arrow drives the angular velocity below -50 about x.
		Assert.Equal(100f, body.maxAngularVelocity);
		Assert.True(body.angularVelocity.x < -50f);
		// F3DMath: the angle's sign comes from the side of normal x reference.
		Assert.Equal(90f, F3DMath.SignedVectorAngle(Vector3.forward, Vector3.right, Vector3.up), 3);
		Assert.Equal(-90f, F3DMath.SignedVectorAngle(Vector3.forward, Vector3.left, Vector3.up), 3);
		// Projecting (1,2,3) onto the plane with normal up drops the y part, leaving (1,0,3).
		Near(new Vector3(1, 0, 3), F3DMath.ProjectVectorOnPlane(Vector3.up, new Vector3(1, 2, 3)));
	}

	[Fact]
	public void F3DPlayerController_drivesTurretsUpToTheFirstEmptySlotAtTheCameraTarget()
	{
		// The camera at (0,1,-10) looks along +z at a wall 2 thick centred at the origin, so the
		// ray ahead hits its near face at (0,1,-1).
		MainCamera(new Vector3(0, 1, -10));
		BoxCollider wall = Add<BoxCollider>("Wall", new Vector3(0, 0, 0));
		wall.size = new Vector3(10, 10, 2);
		F3DTurret first = Add<F3DTurret>("Turret1"), last = Add<F3DTurret>("Turret2");
		// The null middle slot ends the turret list, so last is never animated.
		Add<F3DPlayerController>("Player").Turret = new[] { first, null, last };

		// The left button starts a single-shot animation; the right button makes it loop.
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.True(first.isAnimationPlaying && !first.isAnimationLoop);
		Near(new Vector3(0, 1, -1), first.targetPos);
		Assert.False(last.isAnimationPlaying);

		Input.SetMouseButton(0, false);
		Input.SetMouseButton(1, true);	// a press wins over a release in the same frame
		EngineHost.Frame();
		Assert.True(first.isAnimationLoop);

		Input.SetMouseButton(1, false);
		// With the wall moved away, the ray hits nothing and the animation stops.
		wall.transform.position = new Vector3(50, 0, 0);
		EngineHost.Frame();
		Assert.False(first.isAnimationPlaying);
		Near(Vector3.zero, first.targetPos);	// a miss aims at the origin
		Near(Vector3.zero, last.targetPos);
	}

	[Fact]
	public void HealthBarCheck_destroysABarWhoseTextIsStillEmptyAfterThreeSeconds()
	{
		HealthBarCheck empty = Add<HealthBarCheck>("Bar1"), named = Add<HealthBarCheck>("Bar2");
		empty.textForCheck = Add<Text>("Name1", Vector3.zero, empty.transform);
		named.textForCheck = Add<Text>("Name2", Vector3.zero, named.transform);
		named.textForCheck.text = "Bot_3";

		// At 2.9 s both bars exist; by 3.1 s the bar with empty text is destroyed and the named
		// one is kept.
		EngineHost.Run(2.9f);
		Assert.True(empty);
		EngineHost.Run(0.2f);
		Assert.False(empty);
		Assert.True(named);
	}

	/// <summary>The battle arena, loaded from the garage as the game does: its main camera holds the effects.</summary>
	static void Arena()
	{
		StartGame();
		// Outside a frame the load happens at once; the Frame then runs the arena's components
		// once before a test reads their instances.
		SceneManager.LoadScene("Level_1");
		EngineHost.Frame();
	}

	[Fact]
	public void CameraVar_cracksFadeAfterTheirDelayAndToxinRestoresTheFog()
	{
		Arena();
		CameraVar var = CameraVar.instance;
		// The fog is set first, so StopToxin's restore can be checked against these values.
		var.fxPro.FogStrength = 0.2f;
		var.fxPro.FogTint = Color.red;

		var.setBroke();
		Assert.Equal(0.7f, var.camBroken.Bullet_1);
		Assert.False(var.isCanAddEffect);
		// The crack holds 0.7 for one second, and new effects are allowed again by then. It then
		// fades at 0.35 a second, 0.7 / 0.35 = 2 s, so it reaches 0 by 3.3 s.
		EngineHost.Run(0.9f);
		Assert.Equal(0.7f, var.camBroken.Bullet_1);	// full for one second
		Assert.True(var.isCanAddEffect);
		EngineHost.Run(2.4f);	// then 0.35 a second
		Assert.Equal(0f, var.camBroken.Bullet_1);
		Assert.False(var.broken_fade[0]);
		// Four more calls fill the remaining slots, the last of them Bullet_11, and broken_set
		// wraps to 0.
		for (int i = 1; i < 5; i++)
			var.setBroke();
		Assert.Equal(0.7f, var.camBroken.Bullet_11);
		Assert.Equal(0, var.broken_set);	// five slots, then round again

		// Two StartToxin calls still end at the fog from before the first one. The second call
		// therefore does not overwrite the saved fog with the toxic values.
		var.StartToxin();
		var.StartToxin();
		Assert.Equal(0.5f, var.fxPro.FogStrength);
		Assert.Equal(Color.green, var.fxPro.FogTint);
		Assert.True(var.fxPro.ChromaticAberration);
		var.StopToxin();
		Assert.Equal(0.2f, var.fxPro.FogStrength);
		Assert.Equal(Color.red, var.fxPro.FogTint);
		Assert.False(var.isToxic);
	}

	[Fact]
	public void Cam_Shake_shakesForItsTimeThenSettlesAndWaitsWhileToxic()
	{
		Random.InitState(3);
		Arena();
		Cam_Shake shake = Cam_Shake.instance;

		shake.Shake();
		shake.Shake(true);	// ignored while shaking
		EngineHost.Run(0.2f);
		// shakeFactor is 0.5 for the plain shake. The shake ends within 0.6 s, and the camera then
		// eases back towards rest.
		Assert.Equal(0.5f, shake.shakeFactor);
		Vector3 moved = shake.transform.localPosition;
		Assert.NotEqual(0f, moved.magnitude);
		EngineHost.Run(0.4f);
		Assert.False(shake.isShaking);
		EngineHost.Run(1f);
		Assert.True(shake.transform.localPosition.magnitude < moved.magnitude);

		CameraVar.instance.StartToxin();
		// While toxic, the strong shake is kept pending: after 2 s isShaking is true and
		// shakeTimer is still 1.
		shake.Shake(true);
		EngineHost.Run(2f);
		Assert.True(shake.isShaking);	// the shake waits for the toxin to end
		Assert.Equal(1f, shake.shakeTimer);
	}

	[Fact]
	public void Weapon_Send_collectsDamageForOneSecondFromTheFirstHit()
	{
		Weapon_Send send = Add<Weapon_Send>("Weapon");
		send.addEventDamage("player1", 10);
		// The window opens at the first hit and lasts 1 s. The hit at 0.5 s joins it, and by 1.2 s
		// both entries are gone.
		EngineHost.Run(0.5f);
		send.addEventDamage("player1", 5);
		Assert.Equal(2, send.allDamage.Count);

		EngineHost.Run(0.7f);	// a later hit does not lengthen the window
		Assert.Empty(send.allDamage);
		Assert.False(send.isWrite);
	}

	[Fact]
	public void UI_DamageText_addsUpHitsRisesAndGoesOneAndAHalfSecondsAfterTheFirst()
	{
		StartGame();
		// as Car_Health.setDamage shows a hit
		UI_DamageText text = ((GameObject)Object.Instantiate(Service_DataPrefabs.instance.damageText, new Vector3(0, 1, 0), Quaternion.identity)).GetComponent<UI_DamageText>();

		text.setup(10);
		EngineHost.Run(1f);
		// The second hit at 1 s shows the sum, -25, and the text has risen from y 1 to 2.5. It is
		// destroyed between 1.45 s and 1.55 s after the first hit.
		text.setup(15);
		Assert.Equal("-25", text.textMeshPro.text);
		Assert.Equal(2.5f, text.transform.position.y, 3);
		EngineHost.Run(0.45f);
		Assert.True(text);
		EngineHost.Run(0.1f);
		Assert.False(text);
	}

	[Fact]
	public void Service_InitEffects_showsEachEffectInTurnThenClearsThem()
	{
		StartGame();
		Service_InitEffects fx = Service_InitEffects.instance;
		// what its inspector would hold (the garage scene gives it none)
		fx.effects = new[] { EngineHost.Prefab("Fx_Fire"), EngineHost.Prefab("Fx_Smoke"), EngineHost.Prefab("Fx_Boom") };
		GameObject copy = Go("Service_InitEffects");
		copy.AddComponent<Service_InitEffects>();	// a second service goes away

		fx.init(5f);	// 6 s shared by the three: one every 2 s
		EngineHost.Run(2.1f);
		// By 2.1 s the copy is destroyed and the first effect is shown. By 6.3 s all three are
		// listed, and by 8.5 s the list is empty and every shown clone destroyed.
		Assert.False(copy);
		Assert.Same(fx, Service_InitEffects.instance);
		Assert.Single(fx.list);
		Assert.Equal("Fx_Fire(Clone)", fx.list[0].name);
		EngineHost.Run(4.2f);
		List<GameObject> shown = fx.list;
		Assert.Equal(3, shown.Count);
		EngineHost.Run(2.2f);
		Assert.Empty(fx.list);
		Assert.All(shown, go => Assert.False(go));
	}

	[Fact]
	public void GarageCamera_movesTheMainCameraToTheViewpointOfTheOpenWindowAndCar()
	{
		StartGame();
		Login("ann", "pw");
		// After login the camera rests at Car_1's main menu viewpoint.
		EngineHost.Run(0.6f);
		Transform cam = Camera.main.transform;
		Transform views = GarageCamera.instance.transform;
		Near(views.Find("MainMenu_Car_1").position, cam.position);

		UI_Func_Controller.instance.openWindow("Settings");
		EngineHost.Run(0.2f);	// half a second from view to view
		Vector3 to = views.Find("Settings_Car_1").position, from = views.Find("MainMenu_Car_1").position;
		Assert.True((cam.position - from).magnitude > 0.1f && (cam.position - to).magnitude > 0.1f);
		EngineHost.Run(0.4f);
		Near(to, cam.position);
		Assert.False(GarageCamera.instance.isLerp);
	}

	// The RCC demo scene as its inspector holds it: the manager with two selectable Photon cars,
	// the spawn point and the camera rig; the cars are Resources prefabs under PhotonVehicles/.
	static int demoBuilds;

	/// <summary>
	/// Registers the rcc_demo builder and loads the scene at once; each run of the builder counts
	/// in demoBuilds. The car prefabs go into PhotonNetwork.PrefabCache under PhotonVehicles/ so a
	/// spawn by that path finds them. They start with canControl false, so a controllable spawned
	/// car shows the demo switched it on.
	/// </summary>
	static RCC_PhotonDemo DemoScene()
	{
		demoBuilds = 0;
		RCC_CarControllerV3[] cars = new RCC_CarControllerV3[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject car = EngineHost.Prefab("Demo_Car" + i);
			cars[i] = car.AddComponent<RCC_CarControllerV3>();
			cars[i].canControl = false;
			PhotonNetwork.PrefabCache["PhotonVehicles/" + car.name] = car;
		}
		EngineHost.RegisterScene("rcc_demo", delegate
		{
			demoBuilds++;
			RCC_PhotonDemo demo = Add<RCC_PhotonDemo>("DemoManager");
			demo.gameObject.AddComponent<RCC_ResetScene>();
			demo.selectableVehicles = cars;
			demo.spawnPoint = Go("SpawnPoint", new Vector3(5, 0, 5)).transform;
			demo.spawnPoint.rotation = Quaternion.Euler(0, 90, 0);
			Add<RCC_Camera>("RCC Camera");
		});
		SceneManager.LoadScene("rcc_demo");
		return Object.FindObjectOfType<RCC_PhotonDemo>();
	}

	[Fact]
	public void RCC_PhotonDemo_spawnsTheSelectedVehicleThroughPhotonAndRestartsWithTheBehaviour()
	{
		RCC_PhotonDemo demo = DemoScene();
		demo.SelectVehicle(1);
		demo.Spawn();
		RCC_CarControllerV3 first = Object.FindObjectOfType<RCC_CarControllerV3>();
		Assert.Equal("Demo_Car1(Clone)", first.name);
		Assert.True(first.canControl);
		// The car spawns 1 above the spawn point with its 90 degree yaw, and the camera is given
		// it to follow.
		Near(new Vector3(5, 1, 5), first.transform.position);
		Assert.Equal(90f, first.transform.eulerAngles.y, 1);
		Assert.Same(first.transform, Object.FindObjectOfType<RCC_Camera>().playerCar);

		demo.SelectVehicle(0);
		// The second spawn comes 1 higher still, at (5,2,5), and after a frame only it remains.
		demo.Spawn();	// replaces the driven car, next to it
		EngineHost.Frame();
		RCC_CarControllerV3[] cars = Object.FindObjectsOfType<RCC_CarControllerV3>();
		Assert.Single(cars);
		Assert.Equal("Demo_Car0(Clone)", cars[0].name);
		Near(new Vector3(5, 2, 5), cars[0].transform.position);

		// Applying behaviour 3 sets Drift and reloads the scene: the builder runs a second time
		// and no car is left.
		demo.SelectBehavior(3);
		demo.InitBehavior();
		Assert.Equal(RCC_Settings.BehaviorType.Drift, RCC_Settings.Instance.behaviorType);
		Assert.Equal(2, demoBuilds);
		Assert.Empty(Object.FindObjectsOfType<RCC_CarControllerV3>());
	}

	[Fact]
	public void RCC_ResetScene_reloadsTheSceneWhenRIsReleased()
	{
		DemoScene();
		// Holding R for 0.2 s does not reload; the frame of the release does, building the
		// same-named scene a second time.
		Input.SetKey(KeyCode.R, true);
		EngineHost.Run(0.2f);
		Assert.Equal(1, demoBuilds);
		Input.SetKey(KeyCode.R, false);
		EngineHost.Frame();
		Assert.Equal(2, demoBuilds);
		Assert.Equal("rcc_demo", SceneManager.GetActiveScene().name);
	}
}
