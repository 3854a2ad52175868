// Stand-in for the world-space health-bar asset's root, with the game's instance and canvasGroup:
// the health bars are its children; nothing is drawn.
using UnityEngine;

public class HealthbarRoot : MonoBehaviour
{
	public static HealthbarRoot instance;

	public CanvasGroup canvasGroup;

	void Awake()
	{
		instance = this;
	}
}
