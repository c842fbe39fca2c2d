/*
 * Caches its rigidbody and transform, then each frame destroys the object once it falls below a
 * fixed height, and removes its rigidbody and collider once the body sleeps.
 */
using UnityEngine;

public class MenuTreasure : MonoBehaviour
{

	#region Constants

	// public constants

	// private constants
	private const float _MinHeight	= -0.5f;
	#endregion
	
	#region Inspector Settings

	// public fields

	// serialized fields

	#endregion

	#region Private Fields

	// private fields
	private Rigidbody	_rigidbody;
	private Transform	_transform;

	#endregion
	
	#region Public Methods

	public void	Start()
	{
		_rigidbody	= rigidbody;
		_transform	= transform;
	}
	
	public void	Update()
	{
		if (_transform.position.y < _MinHeight)
		{
			Destroy(gameObject);
		}
		
		// The null check makes the removal run only once, since a destroyed body compares equal to
		// null.
		if (_rigidbody != null && _rigidbody.IsSleeping())
		{
			Destroy(_rigidbody);
			Destroy(collider);
		}
	}

	#endregion

	#region Private Methods
	
	#endregion
}
