/*
 * Destroys its own game object as soon as it wakes.
 */
using UnityEngine;

public class Demo : MonoBehaviour {
	
	void Awake() {
		Destroy(gameObject);
	}
}
