/*
 * Base for a clickable sub-menu object. It registers with the sub-menu manager at Start, and a
 * release over it requests its menuType unless clicking or user selection is disallowed.
 */
using UnityEngine;
using System.Collections;

public class SubMenu : MenuClickableBase
{
	public AnimationClip animationClip;
	public SubMenuType menuType;
	public bool allowUserSelect = true;

	internal bool mayLeave = true;

	private bool _over = false;

	public void Start()
	{
		Manager.subMenuManager.Register(this);
	}

	public virtual void OnEnter()
	{
		HintBoxScript.main.SetPermanentText(hintTitle, hintText);
		HintBoxScript.main.RestorePermanent();
	}

	public virtual void OnExit()
	{
	}

	/// <summary>
	/// The manager runs this before leaving and reads mayLeave afterwards; the default leaves
	/// mayLeave as set.
	/// </summary>
	public virtual IEnumerator TryExitSequence()
	{
		yield break;
	}

	public void OnMouseEnter()
	{
		_over = true;
	}

	public void OnMouseExit()
	{
		_over = false;
	}

	public void OnMouseUp()
	{
		if (!MayClick() || !allowUserSelect)
			return;

		// The release must happen while the pointer is still over this object.
		if (!_over)
			return;

		Manager.subMenuManager.RequestSubMenu(menuType);
	}

	public void SetColliderEnabled(bool enable)
	{
		// Activates or deactivates the collider's whole game object and its children, not just the
		// collider.
		if (collider)
			collider.gameObject.SetActiveRecursively(enable);
	}
}
