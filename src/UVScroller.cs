/*
 * Sets the main and decal texture offsets to elapsed time times their speeds, so speed (0.5, 0) at
 * 4 s gives offset (2, 0).
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
	public Vector2 scrollSpeedMain;
	public Vector2 scrollSpeedDecal;

	public void Update ()
	{
		Vector2 main = Time.time * scrollSpeedMain;
		Vector2 decal = Time.time * scrollSpeedDecal;
		renderer.material.SetTextureOffset("_MainTex", main);
		renderer.material.SetTextureOffset("_DecalTex", decal);
	}
}
