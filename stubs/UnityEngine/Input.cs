// Stand-in for the Unity engine's Input: keys, mouse buttons and axes are set by the start and the
// tests (SetKey, SetMouseButton, SetAxis; not Unity's) and read by the game; no touches. A key is
// "down" in the first frame it is held and "up" in the first frame after it is released.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), was = new HashSet<KeyCode>(),
			down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool isHeld) { SetKey(KeyCode.Mouse0 + button, isHeld); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		public static Touch[] touches { get { return new Touch[0]; } }

		// At the start of each frame: the edges since the last frame.
		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in held) if (!was.Contains(k)) down.Add(k);
			foreach (KeyCode k in was) if (!held.Contains(k)) up.Add(k);
			was.Clear();
			was.UnionWith(held);
		}

		internal static void Clear()
		{
			held.Clear(); was.Clear(); down.Clear(); up.Clear(); axes.Clear();
		}
	}
}
