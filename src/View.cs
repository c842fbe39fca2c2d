/*
 * Drives a camera that circles the world centre at a fixed distance, smoothly following the
 * player's height and facing side, and tracks which row the camera is level with. Start waits one
 * frame, then seeds the centre, row and angle; Update does nothing while the game manager is
 * disabled or the player is dead.
 */
using UnityEngine;
using System.Collections;

public class View : MonoBehaviour 
{
	private Vector3 _center;
	public float distance;

	public float delay = 0.8f;

	private int _targetAngle;
	private Vector3 _targetPosition;

	private float _velocityY;

	private float _currentAngle;
	private float _velocityAngle;

	public static int currentRow;

	public static View main;
	public void Awake ()
	{
		enabled = false;

		main = this;
	}

	protected IEnumerator Start ()
	{
		// let GameManager do the core setup before we affect the material alphas
		yield return true;
		
		_center = ReferenceHelper<ThemeHelper>.main.worldCenter.position;
		_center.y = 0f;
		
		currentRow = 4;
		// Each side step is 45 degrees, so intermediateSide 2 gives 0 and 4 gives 90.
		_currentAngle = (Player.main.intermediateSide-2) * 45;
		
		// ambient occlusion is hella sick but also ram hungry so
		GetComponentInChildren<SSAOEffect>().enabled = Options.main.quality == 5;
	}

	public void Update ()
	{
		if(!GameManager.main.enabled)
			return;

		if (Player.main.dead)
			return;

		_targetAngle = (Player.main.intermediateSide-2) * 45;
		_targetPosition = Player.main.transform.position;

		// don't travel past end of level
		if (GameManager.main.endGameMode)
		{
			_targetPosition.y = Mathf.Max(_targetPosition.y, -GameData.info.depth+1);
		}

		_currentAngle = Mathf.SmoothDampAngle(_currentAngle, _targetAngle, ref _velocityAngle, delay*Time.timeScale);
		
		_center.y = _targetPosition.y;

		var camPos = transform.position;
		camPos.y = Mathf.SmoothDamp(transform.position.y, _targetPosition.y, ref _velocityY, delay);
		
		// 0.017453292 converts degrees to radians.
		camPos.x = ReferenceHelper<ThemeHelper>.main.worldCenter.position.x + Mathf.Cos(_currentAngle*0.017453292f) * distance;
		camPos.z = ReferenceHelper<ThemeHelper>.main.worldCenter.position.z + Mathf.Sin(_currentAngle*0.017453292f) * distance;

		transform.position = camPos;
		// Giving the look target the camera's height leaves the rotation with no pitch.
		camPos.y = _center.y;

		transform.rotation = Quaternion.LookRotation(_center-camPos, Vector3.up);

		// Keeps -y within [currentRow, currentRow+1]; at y = -6.5 it settles on 6.
		while (-transform.position.y > currentRow+1)
			currentRow++;
		while (-transform.position.y < currentRow)
			currentRow--;
		
	}

}
