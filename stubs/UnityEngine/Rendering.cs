// Stand-in for the Unity engine's rendering, particle, animation and canvas parts: shaders,
// materials, textures, sprites, meshes, renderers, ParticleSystem, Animator, CanvasGroup and
// RectTransform hold the values the game sets and reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

		public Shader() { }

		// The same Shader for the same name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!byName.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				byName[name] = s;
			}
			return s;
		}

		// A stable id from the name (FNV-1a of its characters).
		public static int PropertyToID(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name)
					h = (h ^ c) * 16777619;
				return (int)h;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;

		public Material() { }

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			foreach (KeyValuePair<int, float> kv in source.floats)
				floats[kv.Key] = kv.Value;
		}

		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
	}

	public class Texture : Object { }

	public sealed class Texture2D : Texture { }

	public sealed class Sprite : Object
	{
		public Sprite() { }
	}

	// Triangles are kept per submesh; the arrays are copied in and out, as in Unity.
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		List<int[]> m_Triangles = new List<int[]> { new int[0] };

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		public int subMeshCount
		{
			get { return m_Triangles.Count; }
			set
			{
				while (m_Triangles.Count < value) m_Triangles.Add(new int[0]);
				if (value >= 1 && m_Triangles.Count > value) m_Triangles.RemoveRange(value, m_Triangles.Count - value);
			}
		}

		// All submeshes' triangles in turn; setting them leaves one submesh.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in m_Triangles) all.AddRange(t);
				return all.ToArray();
			}
			set { m_Triangles = new List<int[]> { Copy(value) }; }
		}

		public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		bool ownMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); ownMaterial = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); ownMaterial = false; }
		}

		// As in Unity: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (!ownMaterial && shared != null)
				{
					SetFirst(new Material(shared));
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { SetFirst(value); ownMaterial = true; }
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
		MinMaxGradient m_StartColor = Color.white;

		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public MainModule main { get { return new MainModule(this); } }

		public void Play() { isPlaying = true; }

		// A view onto its system, as in Unity: a copy still writes through.
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public MinMaxGradient startColor
			{
				get { return system.m_StartColor; }
				set { system.m_StartColor = value; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }

			public MinMaxGradient(Color color) { this.color = color; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		public float playbackTime { get; set; }

		// Nothing is animated.
		public void StartPlayback() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class RectTransform : Transform { }
}
