/*
 * Launches a blood drop upward and toward positive z at a random speed, emitting particles on each
 * collision.
 */
using UnityEngine;

public class Blood : MonoBehaviour
{
	public void Start ()
	{
		Vector3 velocity = Random.insideUnitSphere*10;
		velocity.z = Mathf.Abs(velocity.z)*0.75f;
		velocity.y = Mathf.Abs(velocity.y);
		rigidbody.velocity = velocity;
	}
	
	public void OnCollisionEnter ()
	{
		particleEmitter.Emit();
	}
}
