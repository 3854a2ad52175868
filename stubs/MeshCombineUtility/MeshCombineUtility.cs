// Stand-in for the legacy standard-assets mesh combiner: Combine joins the meshes into one. Each
// instance's vertices are moved by its matrix and its normals turned by it, uvs are copied, and
// its sub-mesh's triangles are offset to the joined vertex list. Strips are not made (the flag
// only concerns how a GPU would draw the triangles).
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		bool allNormals = true, allUv = true;

		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
				continue;
			Vector3[] v = combine.mesh.vertices;
			Vector3[] n = combine.mesh.normals;
			Vector2[] t = combine.mesh.uv;
			int offset = vertices.Count;

			foreach (Vector3 p in v)
				vertices.Add(combine.transform.MultiplyPoint(p));
			if (n != null && n.Length == v.Length)
				foreach (Vector3 d in n)
					normals.Add(combine.transform.MultiplyVector(d).normalized);
			else
				allNormals = false;
			if (t != null && t.Length == v.Length)
				uv.AddRange(t);
			else
				allUv = false;

			foreach (int i in combine.mesh.GetTriangles(combine.subMeshIndex))
				triangles.Add(i + offset);
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		if (allNormals)
			mesh.normals = normals.ToArray();
		if (allUv)
			mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
