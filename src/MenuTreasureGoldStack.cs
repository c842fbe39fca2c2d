using UnityEngine;

/// <summary>
/// A coin stack that rises by one coin height per coin added, up to 44 coins.
/// </summary>
public class MenuTreasureGoldStack : MonoBehaviour
{

	#region Constants

	// public constants

	// private constants
	private const int	_MaxAmount	= 44;
	private const float	_CoinHeight	= 0.02f;
	
	#endregion
	
	#region Inspector Settings
	
	// public fields
	public int chance	= 2;
	// serialized fields
	
	#endregion
	
	#region Private Fields
	
	// private fields
	private int _amount;
	private float _offset;

	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// The starting height is taken once, so each raise is computed from it rather than added onto
	/// the current position.
	/// </summary>
	public void	Awake()
	{
		_offset = transform.position.y;
	}
	
	public void	AddOne()
	{
		// Do not add more.
		if (_amount >= _MaxAmount) { return; }
		
		// Raise one coin.
		_amount++;
		var position = transform.position;
		// For example, after 10 coins the stack sits at offset + 10 * 0.02 = offset + 0.2.
		position.y = _amount * _CoinHeight + _offset;
		transform.position = position;
	}
	
	#endregion
	
	#region Private Methods

	// private methods

	#endregion
}
