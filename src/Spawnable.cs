using UnityEngine;

/// <summary>
/// Something an ObjectPool can spawn: its chance among the pool's others, and how much the
/// difficulty changes that chance (0 leaves it as it is at every difficulty).
/// </summary>
public class Spawnable : MonoBehaviour
{
	public float chance;
	public float difficultyModifier;
}
