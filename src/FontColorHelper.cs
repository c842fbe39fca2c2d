/*
 * Pushes the color field onto the attached GUIText's material each frame, throwing at Awake if
 * none is attached.
 */
using UnityEngine;

public class FontColorHelper : MonoBehaviour 
{
	public Color color;
	
	public void Awake()
	{      
	    if (!guiText) throw new System.Exception("No guiText found.");
    }

    public void Update()
    {
        guiText.material.color = color;
    }
}
