using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Places a fakeTree copy at each tree position under parent.
/// </summary>
public class replTree : MonoBehaviour {

	public GameObject parent;
	public GameObject fakeTree;
	public Transform[] trees;

	// Use this for initialization
	void Start () {

		

		foreach(Transform t in trees)
        {
            GameObject go = Instantiate(fakeTree, t.position, Quaternion.Euler(-90,0,0)); 
            // Setting parent afterwards keeps each copy's world position.
            go.transform.parent = parent.transform;
        }
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
