/*
 * Awake deactivates this hierarchy and, while _gotoMenu is set, loads the "menu new" scene. After
 * a level loads it reactivates, applies the disable list and then the enable list, waits a frame,
 * and then destroys itself on the game manager's unloadLevel event.
 */
using UnityEngine;
using System.Collections;

public class ThemeLoader : MonoBehaviour
{
	public GameObject[] disableObjectsList;
	public GameObject[] enableObjectsList;
	
	private bool _gotoMenu = true;
	
	public void Awake() {
		gameObject.SetActiveRecursively(false);	//disable us and all objects
		
		if (_gotoMenu) {
			Application.LoadLevel("menu new");
		} else {
			gameObject.active = true;
			DontDestroyOnLoad(this);
		}
	}	
	
	public IEnumerator OnLevelWasLoaded() {
		_gotoMenu = false;
		gameObject.SetActiveRecursively(true);

		foreach (GameObject obj in disableObjectsList) {
			obj.SetActiveRecursively(false);
		}
		foreach (GameObject obj in enableObjectsList) {
			obj.SetActiveRecursively(true);
		}
		
		yield return null;

		GameManager.main.unloadLevel += OnUnloadLevel;
	}

	void OnUnloadLevel() {
		Destroy(gameObject);
	}
}
