/*
 * Fires a copy of shotPrefab from spawnTarget's position and rotation.
 */
using System;
using UnityEngine;

[AddComponentMenu("Animation/Shoot")]
public class ShootFunction : MonoBehaviour {
	public Transform spawnTarget;
	public Vector3 speed;
	public Rigidbody shotPrefab;
	public Collider ignoreCollider;
	public bool attachProjectile;
	
	public static GameObject Spawn(GameObject obj, Transform target) {
		if (obj != null && target != null) {
			return (GameObject)Instantiate(obj, target.position, target.rotation);
		}
		// A missing prefab or missing target throws here, so Shoot needs spawnTarget set.
		throw new Exception();
	}
	
	public void Shoot() {
		if (shotPrefab == null) {
			return;
		}
		
		Rigidbody shootClone = Spawn(shotPrefab.gameObject, spawnTarget).rigidbody;
		
		// Parenting the clone and making it kinematic keeps it fixed to spawnTarget instead of
		// flying.
		if (attachProjectile) {
			shootClone.transform.parent = spawnTarget;
			shootClone.rigidbody.isKinematic = true;
		} else {
			// Speed is in this shooter's local space: with speed (0,0,10) and the shooter turned
			// 90° about Y, the velocity becomes (10,0,0).
			shootClone.velocity = transform.rotation * speed;
		}
		
		// The clone receives the collider only when it has a Projectile component.
		if (ignoreCollider != null) {
			Projectile projectile = shootClone.GetComponent<Projectile>();
			if (projectile != null) {
				projectile.ignoreCollider = ignoreCollider;
			}
		}
	}
}
