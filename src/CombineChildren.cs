using UnityEngine;
using System;
using System.Collections;

//	This Utility script can be used to optimze rendering performance by combining all the meshes under it into a single one.
//	This can be very beneficial when rendering a large number of small objects, because they can then be rendered at once with a single drawcall.

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
	public bool generateTriangleStrips = true;

	private void Start ()
	{
		// This includes this object's own MeshFilter, so its mesh is merged too.
		MeshFilter[] filters =	GetComponentsInChildren<MeshFilter>();
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh =	new Hashtable();
		for (int i= 0;i < filters.Length;i++)
		{
			MeshFilter filter = filters[i];
			Renderer curRenderer = filters[i].GetComponent<Renderer>();
            // MeshInstance is a struct that is copied into the list on each Add, so reusing it
            // across materials is fine.
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance
                ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
			{
				// This maps child mesh space into this object's local space, so the combined mesh
				// must sit under this transform with identity local transform to line up.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;

				Material[] materials = curRenderer.sharedMaterials;
				for (int m= 0;m < materials.Length;m++)
				{
					// A renderer with more materials than submeshes reuses its last submesh for
					// the extra materials.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					if (materials[m] == null)
						continue;

					// This groups instances by shared material. A missing key yields null, which
					// starts a new list.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add(instance);
					}
					else
					{
						objects =	new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
	
				// The original renderer is hidden once queued, so nothing draws twice. Renderers
				// that were already disabled are left out of the merge.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh)
		{
			ArrayList elements =	(ArrayList)de.Value;
            MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility
                .MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMesh.Count == 1)
			{
				// Make sure we have a mesh filter & renderer
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				
				if (!GetComponent<MeshRenderer> ())
					gameObject.AddComponent<MeshRenderer> ();

				MeshFilter filter = (MeshFilter)GetComponent (typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, this.generateTriangleStrips);
				GetComponent<Renderer>().material = (Material)de.Key;
				// This re-enables the renderer, because the loop above may have disabled it if
				// this object had its own mesh.
				GetComponent<Renderer>().enabled = true;
			}
			// We have multiple materials to take care of, build one mesh / gameobject for each material 
			// and parent it to this object
			else
			{
				// Each material gets its own child. The identity local transform is needed because
				// the instance matrices are already in this object's space.
				GameObject go =	new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation =	Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent<MeshRenderer>();
				go.GetComponent<Renderer>().material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, this.generateTriangleStrips);
			}
		}
	}
}
