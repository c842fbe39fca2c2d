/*
 * Creates new instances of a prefab at a transform's position and rotation.
 */
using System;
using UnityEngine;

[AddComponentMenu("Animation/Spawn")]
public class SpawnFunction : MonoBehaviour {
	public Transform spawnTarget;
	
	public static UnityEngine.Object Spawn(GameObject obj, Transform target) {
		if (obj != null && target != null) {
			return Instantiate(obj, target.position, target.rotation);
		}
		// A null object or target throws instead of returning null.
		throw new Exception();
	}
	
	/// <summary>
	/// Creates a new copy of a random spawnable from the named pool at target, and returns null
	/// when the pool yields nothing.
	/// </summary>
	public static GameObject SpawnFromPool(Transform target, string poolName) {
		Spawnable spawnable = ObjectPool.GetRandomSpawnable(poolName);
		if (spawnable != null) {
			return (GameObject)Spawn(spawnable.gameObject, target);
		}
		return null;
	}
	
	public void SpawnFromPool(string poolName) {
		Spawnable spawnable = ObjectPool.GetRandomSpawnable(poolName);
		if (spawnable == null) {
			return;
		}
		// The created instance is not returned to the caller.
		Spawn(spawnable.gameObject, spawnTarget);
	}
}
