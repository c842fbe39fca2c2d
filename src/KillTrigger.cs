/*
 * A trigger that acts while its enabled value is above zero. It sends Die with a DieArgs to the
 * rigidbody of a collider whose tag matches activatorTag, then disarms itself by setting that
 * value to zero.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour
{
	
	public string activatorTag;
	
	public DeathCause cause = DeathCause.Squish;
	public GameObject reference;
	
	public float enabled;
	
	public void OnTriggerEnter(Collider other)
	{
		if (enabled <= 0)
			return;
		
		if (other.tag == activatorTag)
		{
			// A collider with no body to die leaves the trigger armed.
			if (other.attachedRigidbody == null)
			{
				Debug.LogError(other.gameObject.name,other.gameObject);
				return;
			}
			enabled = 0f;
			
			other.attachedRigidbody.SendMessage("Die",new DieArgs(cause, reference));
		}
	}
	
	public void OnTriggerStay(Collider other)
	{
		if (enabled <= 0)
			return;
		
		if (other.tag == activatorTag)
		{
			if (other.attachedRigidbody == null)
			{
				Debug.LogError(other.gameObject.name,other.gameObject);
				return;
			}
			enabled = 0f;
			
			other.attachedRigidbody.SendMessage("Die",new DieArgs(cause, reference));
		}
		else
		{
			// A collider with another tag that stays inside is made to ignore collisions with this
			// trigger's collider.
			Physics.IgnoreCollision(collider,other);
		}
	}
	
}

/// <summary>
/// The payload passed with the Die message: the cause of death and an optional related object.
/// </summary>
public struct DieArgs
{
	public DeathCause cause;
	public GameObject obj;

	public DieArgs(DeathCause cause, GameObject obj = null)
	{
		this.cause = cause;
		this.obj = obj;
	}
}
