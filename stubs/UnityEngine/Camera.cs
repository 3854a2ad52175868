// Stand-in for the Unity engine's Camera: which camera is the main one, and the perspective maths that
// turn screen points into rays (Screen.width/height, vertical fieldOfView). Nothing is drawn.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get { return Screen.height == 0 ? 1f : Screen.width / (float)Screen.height; } }

		// The first live enabled camera tagged "MainCamera", else the first live enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in EngineHost.cameras)
				{
					if (c.destroyed || !c.isActiveAndEnabled || c.gameObject.inAsset) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		// From the camera through the screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			var local = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
			Transform t = transform;
			return new Ray(t.position + t.rotation * (local * nearClipPlane), t.rotation * local);
		}
	}
}
