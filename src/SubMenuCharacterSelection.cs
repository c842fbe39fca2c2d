/*
 * Exposes the most recently awakened instance through the static main field.
 */
using UnityEngine;

class SubMenuCharacterSelection : SubMenu
{
	public static SubMenu main = null;

	public void Awake()
	{
		main = this;
	}
}
