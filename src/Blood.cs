using UnityEngine;

public class Blood : MonoBehaviour
{
	public void Start ()
	{
		// Random direction up to 10 units long; y is forced upward and z forced positive and
		// scaled to 75 percent so drops spray up and to one side.
		Vector3 r = Random.insideUnitSphere*10;
		r.z = Mathf.Abs(r.z)*0.75f;
		r.y = Mathf.Abs(r.y);
		rigidbody.velocity = r;
	}
	
	public void OnCollisionEnter ()
	{
		// One emit burst per collision, so a drop bouncing several times sprays several times.
		particleEmitter.Emit();
	}
}
