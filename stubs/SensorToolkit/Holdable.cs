// Stand-in for the sensor asset's example pick-up item: a marker component, scored by ScoreZone.
using UnityEngine;

namespace SensorToolkit.Example
{
	public class Holdable : MonoBehaviour
	{
	}
}
