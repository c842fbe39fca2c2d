/*
 * A component, listed under Utilities/Localized in the Add Component menu, that holds a public
 * level value.
 */
using UnityEngine;
using System;

using Object = UnityEngine.Object;

[AddComponentMenu("Utilities/Localized")]
public class Localized : MonoBehaviour
{
	
	public int level;

	public Localized() {
	}
}
