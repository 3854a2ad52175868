/*
 * Runs the battle scene's shared setup and lookups. In Awake it publishes itself through the
 * static instance and fills the spawn-point, capture-point and AI path arrays from the children of
 * their parent transforms, so other components can look these up later by index or name. Start
 * wipes the main texture of every pooled skin material. getFreeMaterial then returns the first
 * material whose texture is still null. getPathByName tries an exact name, then a
 * "t{team}_{idPath}" name, then the first path. viewKillPlayer shows the kill banner and hides it
 * two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeScene : MonoBehaviour {

	public static ModeScene instance;
	public RCC_Camera cam;
	public Vector3[] camPos;
	public GameObject[] rccCanvas;
	public GameObject pauseGO;
	public GameObject disconnectGO;
	public Transform spawnParentTeam_1;
	public Transform spawnParentTeam_2;
	public Transform[] spawnPointsTeam_1;
	public Transform[] spawnPointsTeam_2;
	public Transform parentPoints;
	[HideInInspector]
	public PointCapture[] points;
	public bl_IndicatorManager dmgManager;
	public bl_HudDamageManager hudDamage;
	public Text bangBarrel;
	public GameObject killGO;
	public Text killText;
	public UI_HUD hud;
	public Transform pathsParent;
	public RCC_AIWaypointsContainer[] paths;
	public GameObject[] FireButtons;
	public Sprite[] AbilityIconCars;
	public GameObject AbilityIcon;
	public Image AbilityIconImage;
	public GameObject abilityText;
	public Material[] skinMaterials;

	/// <summary>
	/// Returns null when the array is empty or every material already has a main texture.
	/// </summary>
	public Material getFreeMaterial()
	{
		for(int i = 0; i < skinMaterials.Length; i++)
		{
			if(skinMaterials[i].mainTexture == null)
			{
				return skinMaterials[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Awake runs before any Start in the scene, so the arrays exist before other components' Start
	/// methods query them.
	/// </summary>
	void Awake () {
		instance = this;
		initSpawnPoints();
		initPoints();
		initWPs();
	}

	void Start () {
		clearMaterials();
		AbilityIcon.SetActive(false);
		abilityText.SetActive(true);
	}

	public void clickExitBattle()
	{
		// Leaves the Photon room before switching to the garage scene.
		PhotonNetwork.LeaveRoom();
		Service_Connect.loadScene("test_garage");
	}

	public void clearMaterials()
	{
		for(int i = 0; i < skinMaterials.Length; i++)
		{
			skinMaterials[i].mainTexture = null;
		}
	}

	void initSpawnPoints()
	{
		// Arrays are sized by child count and follow hierarchy order, so child i becomes spawn
		// point i.
		spawnPointsTeam_1 = new Transform[spawnParentTeam_1.childCount];
		spawnPointsTeam_2 = new Transform[spawnParentTeam_2.childCount];

		for(int i = 0; i < spawnParentTeam_1.childCount; i++)
		{
			spawnPointsTeam_1[i] = spawnParentTeam_1.GetChild(i);
		}

		for(int i = 0; i < spawnParentTeam_2.childCount; i++)
		{
			spawnPointsTeam_2[i] = spawnParentTeam_2.GetChild(i);
		}
	}

	void initPoints()
	{
		points = new PointCapture[parentPoints.childCount];

		for(int i = 0; i < parentPoints.childCount; i++)
		{
			// Each child needs a PointCapture, since getPointByName reads gameObject from every
			// entry.
			points[i] = parentPoints.GetChild(i).GetComponent<PointCapture>();
		}
	}

	void initWPs()
	{
		paths = new RCC_AIWaypointsContainer[pathsParent.childCount];
		for(int i = 0; i < pathsParent.childCount; i++)
		{
			paths[i] = pathsParent.GetChild(i).GetComponent<RCC_AIWaypointsContainer>();
		}
	}


	public PointCapture getPointByName(string pointName)
	{
		PointCapture point = null;
		// There is no break, so when names repeat the last match wins; no match returns null.
		for(int i = 0; i < points.Length; i++)
		{
			if(points[i].gameObject.name == pointName)
			{
				point = points[i];
			}
		}
		return point;
	}

	public RCC_AIWaypointsContainer getPathByName(string pathName, string fromPlayer, int team, int idPath)
	{
		// A name that matches nothing falls back to the team and idPath path, and then to the first path.
		RCC_AIWaypointsContainer path = null;
		for(int i = 0; i < paths.Length; i++)
		{
			if(paths[i].gameObject.name == pathName)
			{
				path = paths[i];
				break;
			}
		}
		
		if(path == null)
		{
			// Example: team 2 and idPath 3 give the name "t2_3".
			pathName = "t"+team+"_"+idPath;
			for(int i = 0; i < paths.Length; i++)
			{
				if(paths[i].gameObject.name == pathName)
				{
					path = paths[i];
					break;
				}
			}
		}

		// The final fallback needs at least one entry in paths, or indexing paths[0] throws.
		return path != null ? path : paths[0];
	}

	public void viewKillPlayer(string playerName)
	{
		killGO.SetActive(true);
		killText.text = playerName;
		// Invoke looks the method up by name. A second kill within two seconds queues another
		// call, and the first queued call hides the banner early.
		Invoke("disableKillGO", 2);
	}

	void disableKillGO()
	{
		killGO.SetActive(false);
	}
}
