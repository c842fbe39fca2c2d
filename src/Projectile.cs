using UnityEngine;

/// <summary>
/// A shot: it passes the collider that its shooter gives it (ShootFunction), so it leaves the shooter.
/// </summary>
public class Projectile : MonoBehaviour
{
	public Collider ignoreCollider;

	public void Start()
	{
		if (ignoreCollider != null && collider != null)
		{
			Physics.IgnoreCollision(collider, ignoreCollider);
		}
	}
}
