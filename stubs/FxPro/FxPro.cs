// Stand-in for the camera image-effect asset (bloom, colour effects, fog): holds its settings.
using UnityEngine;

public class FxPro : MonoBehaviour
{
	public float FogStrength;
	public Color FogTint;
	public bool ColorEffectsEnabled;
	public bool ChromaticAberration;
}
