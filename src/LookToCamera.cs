using UnityEngine;

public class LookToCamera : MonoBehaviour {

	public Transform target;


	// Use this for initialization
	void Start () {
		// Without a main camera, target keeps its Inspector value and LookAt still runs every
		// frame.
		if (Camera.main)
			target = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(target);
	}
}
