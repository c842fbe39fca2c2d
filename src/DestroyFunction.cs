/*
 * Destroys this GameObject or a set other one, but refuses with a warning when the object carries
 * a Block or Wall component.
 */
using UnityEngine;

[AddComponentMenu("Animation/Destroy")]
public class DestroyFunction : MonoBehaviour {
	public GameObject other;
	
	public void Destroy() {
		Block block = GetComponent<Block>();
		// Unity's bool conversion is true only for a component that exists and is not destroyed.
		if (block) {
			Debug.LogWarning("Inappropriate use of DestroyFunction.", this);
			return;
		}
		
		Wall wall = GetComponent<Wall>();
		if (wall) {
			Debug.LogWarning("Inappropriate use of DestroyFunction.", this);
			return;
		}
		
		// This calls Object.Destroy through its GameObject overload rather than recursing, and
		// Unity removes the object at the end of the frame.
		Destroy(gameObject);
	}
	
	public void DestroyOther() {
		if (other == null) {
			Debug.LogError("'other' not set.", this);
			return;
		}
		
		Block block = other.GetComponent<Block>();
		if (block) {
			Debug.LogWarning("Inappropriate use of DestroyFunction.", this);
			return;
		}
		
		Wall wall = other.GetComponent<Wall>();
		if (wall) {
			Debug.LogWarning("Inappropriate use of DestroyFunction.", this);
			return;
		}
		
		Destroy(other);
	}
}
