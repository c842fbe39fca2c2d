/*
 * Gathers every enabled renderer under this object, groups its meshes by shared material, disables
 * the originals, and builds one combined mesh per material with MeshCombineUtility.Combine. With a
 * single material the result goes on this object itself. Otherwise each material gets a new child
 * at identity local transform.
 */
using UnityEngine;
using System.Collections;

// Combines all children meshes recursively and creates one combined sub mesh per material.
[AddComponentMenu ("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	/// Usually having small triangle strips is less performant than just one triangle list.
	/// However...
	/// If you have multiple objects arranged in a line, it can be faster to combine triangle strips.
	/// This also depends on the hardware you are targeting.
	public bool generateTriangleStrips = true;

	void Start () {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i = 0; i < filters.Length; i++) {
            MeshFilter filter = filters[i];
            Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Applying the child's local-to-world matrix and then this object's world-to-local
				// matrix puts the vertices in this object's local space. That is why the result
				// can sit on this object, or on an identity child, and still render where the
				// originals were.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m = 0; m < materials.Length; m++) {
					// Clamps to the last sub mesh when there are more materials than sub meshes.
					// For example, three materials on a mesh with two sub meshes map m = 2 to
					// index 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						// MeshInstance is a struct, so Add boxes a copy. Changing subMeshIndex on
						// the next pass leaves entries already stored untouched.
						objects.Add(instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}

				curRenderer.enabled = false;
			}
		}
		
        foreach (DictionaryEntry de in materialToMesh) {
            ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			if (materialToMesh.Count == 1) {
				if (GetComponent(typeof(MeshFilter)) == null) {
					gameObject.AddComponent(typeof(MeshFilter));
                }
				
                if (!GetComponent("MeshRenderer")) {
					gameObject.AddComponent("MeshRenderer");
                }
				
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else {
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
        }
    }
}
