// Stand-in for the sensor asset's sensor: it detects the colliders within SensorRange of its
// position, and GetNearestByComponent<T>() gives the nearest detected object that has a T.
using UnityEngine;

namespace SensorToolkit
{
	public class Sensor : MonoBehaviour
	{
		public float SensorRange = 10f;

		public T GetNearestByComponent<T>() where T : Component
		{
			T nearest = null;
			float best = float.MaxValue;
			foreach (Collider c in Physics.OverlapSphere(transform.position, SensorRange))
			{
				if (c == null)
					continue;
				T found = c.GetComponentInParent<T>();
				if (found == null)
					continue;
				float d = Vector3.Distance(transform.position, found.transform.position);
				if (d < best)
				{
					best = d;
					nearest = found;
				}
			}
			return nearest;
		}
	}
}
