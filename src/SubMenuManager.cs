/*
 * Switches between sub-menus by moving a target transform to the end pose of each menu's animation
 * clip. Sub-menus register themselves by type. RequestSubMenu runs SetSubMenu, which runs the
 * current menu's exit check, glides the camera, waits half a second, enters the new menu and
 * raises onChangeMenu. The _busy flag set by SmoothMove blocks new requests while a move is in
 * progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SubMenuManager : Manager
{
	public Animation target;
	public AnimationClip backToMainClip;
	public AnimationClip blackBoardIdle;
	public AnimationClip characterIdle;
	public AnimationClip overviewIdle;

	private SubMenu _currentSubMenu = null;

	private Dictionary<SubMenuType, SubMenu> _subMenus;
	public string hintTitle;
	public string hintText;
	private bool _initialized = false;

	private float _moveId = 0.0f;
	private Vector3 _smoothPos = Vector3.zero;
	private Vector3 _smoothRot = Vector3.zero;
	private bool _busy = false;

	public event Action<SubMenuType> onChangeMenu;

	public SubMenuType currentSubMenu
	{
		get { return _currentSubMenu == null ? SubMenuType.None : _currentSubMenu.menuType; }
	}

	public override void Awake()
	{
		// The guard lets Awake be called more than once without recreating the registry.
		if (_initialized)
			return;

		_initialized = true;

		base.Awake();
		_subMenus = new Dictionary<SubMenuType, SubMenu>();
	}

	public void Start()
	{
		hintTitle = L.Get(hintTitle, "menu new - overview");
		hintText = L.Get(hintText, "menu new - overview");

		HintBoxScript.main.SetPermanentText(hintTitle, hintText);
		HintBoxScript.main.RestorePermanent();
		HintBoxScript.main.showBackButton = false;
	}

	public void Register(SubMenu subMenu)
	{
		// The first sub-menu registered for a type wins; later duplicates are only logged.
		if (_subMenus.ContainsKey(subMenu.menuType))
		{
			Debug.Log("SubMenu \"" + subMenu.name + "\" is already registered.");
			return;
		}

		_subMenus.Add(subMenu.menuType, subMenu);
	}

	public void BackToMainMenu()
	{
		// With no sub-menu open, there is no exit sequence to run, so only the glide back to the
		// main pose plays.
		if (_currentSubMenu != null)
			StartCoroutine(SetSubMenu(null));
		else
			PlayAnimation(backToMainClip, false);
	}

	public void RequestSubMenu(SubMenuType subMenuType)
	{
		// Requests made during a move are dropped, not queued.
		if (_busy)
			return;

		if (!_subMenus.ContainsKey(subMenuType))
		{
			Debug.Log("SubMenu \"" + subMenuType + "\" is not registered.");
			return;
		}

		StartCoroutine(SetSubMenu(_subMenus[subMenuType]));
	}

	public void PlayAnimation(AnimationClip clip, bool instantly)
	{
		Vector3 beforePos = target.transform.position;
		Quaternion beforeRot = target.transform.rotation;

		// Disables the default clip, then samples the new clip at its last frame to read the pose
		// it ends on.
		AnimationState state = target[target.clip.name];
		state.enabled = false;

		AnimationState animState = target[clip.name];
		target.Play(clip.name);
		animState.normalizedTime = 1.0f;
		target.Sample();

		Vector3 afterPos = target.transform.position;
		Quaternion afterRot = target.transform.rotation;

		target.Stop();

		if (instantly)
		{
			target.transform.position = afterPos;
			target.transform.rotation = afterRot;
		}
		else
		{
			// Puts the transform back where it was so SmoothMove can glide from the old pose to
			// the sampled one.
			target.transform.position = beforePos;
			target.transform.rotation = beforeRot;

			StartCoroutine(SmoothMove(afterPos, afterRot.eulerAngles, 0.4f, Time.time));
		}
	}

	private IEnumerator SmoothMove(Vector3 targetPos, Vector3 targetRot, float duration, float moveId)
	{
		_busy = true;
		_moveId = moveId;

		Transform myTransform = target.transform;
		Vector3 startPos = myTransform.position;
		Vector3 eulerAngles = myTransform.rotation.eulerAngles;
		// With a duration of 0.4 the loop runs for at most 1.2 s, and _busy clears once more than
		// 0.8 s have passed since the move began.
		float endTime = Time.time + duration * 3.0f;

		// A newer move overwrites _moveId, which ends this loop on its next pass.
		while (Time.time < endTime && _moveId == moveId)
		{
			startPos.x = Mathf.SmoothDamp(startPos.x, targetPos.x, ref _smoothPos.x, duration);
			startPos.y = Mathf.SmoothDamp(startPos.y, targetPos.y, ref _smoothPos.y, duration);
			startPos.z = Mathf.SmoothDamp(startPos.z, targetPos.z, ref _smoothPos.z, duration);
			myTransform.position = startPos;
			eulerAngles.x = Mathf.SmoothDampAngle(eulerAngles.x, targetRot.x, ref _smoothRot.x, duration);
			eulerAngles.y = Mathf.SmoothDampAngle(eulerAngles.y, targetRot.y, ref _smoothRot.y, duration);
			eulerAngles.z = Mathf.SmoothDampAngle(eulerAngles.z, targetRot.z, ref _smoothRot.z, duration);
			myTransform.eulerAngles = eulerAngles;

			// Reset if duration too long
			if (Time.time > moveId + duration * 2.0f)
				_busy = false;

			yield return null;
		}

		// Velocities are zeroed only by the newest move, so a superseded move cannot reset a move
		// still running.
		if (_moveId == moveId)
		{
			_smoothPos = Vector3.zero;
			_smoothRot = Vector3.zero;
		}
	}

	private IEnumerator SetSubMenu(SubMenu subMenu)
	{
		if (_currentSubMenu != null)
		{
			yield return StartCoroutine(_currentSubMenu.TryExitSequence());

			// Stays on the current menu if it refuses to exit or has been destroyed.
			if (!_currentSubMenu || !_currentSubMenu.mayLeave)
				yield break;

			// Re-enables the leaving menu's collider so it can be clicked again from the overview.
			_currentSubMenu.SetColliderEnabled(true);
			_currentSubMenu.OnExit();
			_currentSubMenu = null;
		}

		if (subMenu == null)
			PlayAnimation(backToMainClip, false);
		else
			PlayAnimation(subMenu.animationClip, false);

		float t = Time.time + 0.5f;
		while (Time.time < t)
			yield return null;
		
		HintBoxScript.main.showBackButton = subMenu != null;

		// The new menu is entered only when no other menu became current during the wait.
		if (_currentSubMenu == null)
		{
			if (subMenu != null)
			{
				_currentSubMenu = subMenu;
				_currentSubMenu.SetColliderEnabled(false);
				_currentSubMenu.OnEnter();
			}
			else
			{
				HintBoxScript.main.SetPermanentText(hintTitle, hintText);
				HintBoxScript.main.RestorePermanent();
			}
		}
		if (onChangeMenu != null)
			onChangeMenu(subMenu == null ? SubMenuType.None : subMenu.menuType);
	}

	/// <summary>
	/// Jumps straight to the clip's end pose without any glide or exit check.
	/// </summary>
	public void ForceSubMenu(SubMenu subMenu)
	{
		string clipName = subMenu.animationClip.name;
		target.Play(clipName);
		target[clipName].normalizedTime = 1.0f;
		target.Sample();
		target.Stop();

		_currentSubMenu = subMenu;
		_currentSubMenu.SetColliderEnabled(false);
		_currentSubMenu.OnEnter();

		if (onChangeMenu != null)
			onChangeMenu(subMenu == null ? SubMenuType.None : subMenu.menuType);
	}
}
