/*
 * Scans loaded objects: it tallies every material by name and collects into leaks the game object
 * of each renderer holding a material whose name starts with Default-Diffuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {

	private float _next;

	Dictionary<string, int> materialCounts;

	public GameObject[] leaks;

	void GetMaterialsList() {
			List<GameObject> result = new List<GameObject>();
			
			materialCounts = new Dictionary<string, int>( 1024 );
			var rms = FindObjectsOfTypeAll (typeof(Material));
			foreach (Object ri in rms) {
				int count;
				if ( materialCounts.TryGetValue( ri.name, out count ) )
				{
					materialCounts[ri.name] = count+1;
				}
				else
				{
					materialCounts.Add(ri.name, 1);
				}
			}
			
			var rs = (Renderer[]) FindObjectsOfType(typeof(Renderer)); 
			foreach (var r in rs) {
				// A renderer with several matching materials is added once per match.
				foreach (var m in r.sharedMaterials) {
					if ( m.name.StartsWith ("Default-Diffuse"))
						result.Add(r.gameObject);
				}
			}
			leaks = result.ToArray();
	}

}
