/*
 * At Start, it replaces the GUITexture's texture and the renderer's main texture with what
 * L.GetTexture returns for each. Each is replaced only if that component is present.
 */
using UnityEngine;

[AddComponentMenu("HUD/Localize GUITexture")]
public class GuiTextureLocalizer : MonoBehaviour 
{
	public void Start()
	{
		var guiTextureLocalized = guiTexture;
		
	    if (guiTextureLocalized)
		{
		    guiTextureLocalized.texture = L.GetTexture(guiTextureLocalized.texture);
        }
	
		var rendererLocalized = renderer;
		if (rendererLocalized)
        {
            rendererLocalized.material.mainTexture = L.GetTexture(rendererLocalized.material.mainTexture);
        }
	}
}
