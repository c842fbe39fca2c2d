/*
 * Base for loose treasure: keeps its rigidbody awake and, once it falls below the grid's row count
 * or rises 5 units above the view, leaves the game manager's treasure list and is destroyed.
 */
using UnityEngine;

public class Treasure : MonoBehaviour
{
	public virtual void Start()
	{
		if (rigidbody) {
			rigidbody.sleepVelocity = 0;
		}
	}

	public void Update()
	{
		if (rigidbody) {
			rigidbody.WakeUp();
		}
		if (rigidbody) {
			rigidbody.WakeUp();
		}


		if (transform.position.y < -Grid.main.rows.Count)
		{
			Destroy();
		}
		if(transform.position.y > View.main.transform.position.y + 5f) {
			Destroy();
		}
	}

	public virtual void Pickup() {
	}
	
	protected void Destroy() {
		GameManager.main.treasures.Remove(this);
		Destroy(gameObject);
	}

	public virtual void CanInteract() { }
}
