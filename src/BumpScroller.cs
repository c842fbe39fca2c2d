using UnityEngine;

public class BumpScroller : MonoBehaviour
{
		// Just scroll it
		public Vector2 scrollSpeedMain;
		public Vector2 scrollSpeedDecal;
		
		public void Update()
		{
				Vector2 main = (Time.time) * scrollSpeedMain;
                Vector2 decal = (Time.time) * scrollSpeedDecal;
				
				//set our textures to their new positions
                renderer.material.SetTextureOffset("_MainTex", main);
                renderer.material.SetTextureOffset("_BumpMap", decal);
		}
}
