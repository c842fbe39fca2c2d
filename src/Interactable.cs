/*
 * Base class for interactable objects. By default Interact reports success and CanInteract does
 * nothing.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{

	public virtual bool Interact()
	{
		return true;
	}

    public virtual void CanInteract()
    {

    }
	
}
