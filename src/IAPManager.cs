/*
 * Empty Unity component; its Start and Update callbacks do nothing.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
