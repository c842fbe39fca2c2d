/*
 * Shows the version constant in this object's GUIText with two decimals.
 */
using UnityEngine;

public class Version : MonoBehaviour
{
	const float version = 1.03f;

	public void Awake()
	{
		guiText.text = version.ToString("F2");
	}
}
