// Stand-in for the UI-motion asset: no tween is played; Open shows the object and both remember
// the last motion asked for.
using UnityEngine;

public class EMOpenCloseMotion : MonoBehaviour
{
	public bool OpenAtStart;
	public string lastMotion;

	public void Open(string motionName)
	{
		lastMotion = motionName;
		gameObject.SetActive(true);
	}
}

public class EMSimpleMotion : MonoBehaviour
{
	public string lastMotion;

	public void PlayMotion(string motionName)
	{
		lastMotion = motionName;
	}
}
