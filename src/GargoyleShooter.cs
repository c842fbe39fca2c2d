using UnityEngine;

/// <summary>
/// A gargoyle that shoots at the player; the one it catches is held to its left or right side.
/// </summary>
public class GargoyleShooter : MonoBehaviour
{
	public bool left, right;
}
