using UnityEngine;

/// <summary>
/// A tentacle trap: the player it catches is held in its frame, turned by the side round the tower that
/// it stands on (0..7 as Player.intermediateSide counts them).
/// </summary>
public class Tentacle : MonoBehaviour
{
	public int intermediateSide;

	/// <summary>
	/// Takes the side of the wall that it grows from, a face of the tower (an even intermediate side).
	/// </summary>
	public void Start()
	{
		intermediateSide = Grid.GetSide(transform.parent.GetComponent<Wall>().position.column) * 2;
	}
}
