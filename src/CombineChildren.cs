using UnityEngine;
using System.Collections;

// Combine meshes on the same gameobject instance and all its children.
// This allows us to reduce the number of objects that need to be drawn
// every frame.

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	
	public bool generateTriangleStrips = true;
	
	void Start () {
		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;

		// Groups mesh instances by material, so each material becomes one combined mesh.
		System.Collections.Hashtable materialToMesh = new System.Collections.Hashtable();

		for (int i=0;i<filters.Length;i++) 
		{
			MeshFilter filter  = (MeshFilter)filters[i];
			Renderer curRenderer  = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
			instance.mesh = filter.sharedMesh;
			// Skips filters with no enabled renderer or no mesh.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) 
			{
				// Converts each child mesh into this object's local space so the combined mesh
				// follows this transform.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
										
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++)
				{
					// A renderer with more materials than submeshes reuses the last submesh for
					// the extra materials.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects  = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add(instance); 
					}
					else
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}	
				}

				// Hides the source renderer so its geometry is not drawn twice.
				curRenderer.enabled = false;

				SpriteObject so = curRenderer.gameObject.GetComponent<SpriteObject>();
				if (so)
					so.visible = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh)
		{
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			// With a single material, the mesh goes directly onto this object, adding filter and
			// renderer if absent.
			if (materialToMesh.Count == 1) 
			{ // We have only one material, so we can collapse further, all the way into the same object!
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));

				if (GetComponent("MeshRenderer") == null) 
					gameObject.AddComponent("MeshRenderer");

				MeshFilter filter  =  (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else 
			{ // We have multiple materials to take care of, build one mesh / gameobject for each material
			  // and parent it to this object
				
				GameObject go  = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
                MeshFilter filter  = (MeshFilter)go.GetComponent(typeof(MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
