using System.Collections;
using UnityEngine;

[AddComponentMenu("Menu/Map Traveler")]
public class MenuMapTraveler : MonoBehaviour {
	/// <summary>
	/// Last instance to run Awake wins; only one traveler is expected per scene.
	/// </summary>
	public static MenuMapTraveler main;
	
	public float flyHeight;
	
	internal Vector3 start;
	internal Vector3 end;
	internal bool ready;
	
	// [Map Level] -> [SubMenu] -> [Lobby] -> [Journal] -> [SubMenu] -> [Game]
	static void NextSubMenu() { 
		Manager.subMenuManager.RequestSubMenu(SubMenuType.Journal);
		// The journal section index is twice the level number.
		JournalPageManager.main.RequestSection(JournalSection.LevelInfo, GameData.info.levelNumber*2);
	}
	
	public void Awake() { main = this; }
	
	// Use this for initialization
	public void Start() { 
		var profile = OptionsManager.GetCurrentProfile();
		// Restores the marker to the last position stored in the profile, at a fixed height of
		// -0.09.
		var pos = new Vector3(profile.lastMapPositionX, -0.09f, profile.lastMapPositionZ);
		transform.localPosition = pos;
		start = transform.localPosition;
		end = start;
		ready = true;
	}
	
	// Callback, usually from MenuMapLocation.OnMouseDown()
	// @PRE: Hideout is visible.
	// @PRE: everything is established, so if something is ready==false, you probably did not clean something up correctly.
	public void Travel(Transform t, bool nextMenu) { 
		if (!ready) { return; }
		// If the destination is already within 1 unit of where the marker sits, no flight happens
		// and the menu opens directly.
		if (Vector3.Distance(t.localPosition + t.forward*0.75f, end) < 1.0f) {
			NextSubMenu();
			return;
		}
		// Cleared here so further clicks are ignored until the flight finishes.
		ready = false;
		StartCoroutine(TravelSequence(t, nextMenu));
	}
	
	IEnumerator TravelSequence(Transform t, bool nextMenu) {
		start = transform.localPosition;
		end   = t.localPosition + t.forward*0.5f;
		var duration = 1.0f;
		var stopTime = Time.time + duration;
		 
		var curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		while (Time.time < stopTime) {
			// Maps elapsed time to 0..1 over the one-second flight, e.g. halfway through gives 1 +
			// (-0.5) = 0.5 before easing.
			UpdateTransform(curve.Evaluate(1f + Time.time - stopTime));
			yield return null;
		}
		// The last frame may stop short of percent 1, so the marker is put at the end.
		UpdateTransform(1f);
		ready = true;
		if (nextMenu) { NextSubMenu(); }
	} 
	
	public void UpdateTransform(float percent) {
		// updates rotation only if there is delta movement
        if (start == end) { return; }       
        // Flattening the start height makes the facing direction horizontal; the tiny forward bias
        // avoids a zero vector for LookRotation.
        var flatStart = start; flatStart.y = end.y;
		var endRot = Quaternion.LookRotation(end - flatStart + 0.001f * Vector3.forward, Vector3.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, endRot, 0.05f);
		transform.localPosition = GetNewPosition(percent);
	}
	
	Vector3 GetNewPosition(float percent) {
		if (percent > 1f) { percent = 1f; }
		if (percent < 0f) { percent = 0f; }
		Vector3 v;
		v.x = Mathf.Lerp(start.x, end.x, percent);
		// Adds an arc peaking at flyHeight at percent 0.5 and zero at both ends.
		v.y = Mathf.Lerp(start.y, end.y, percent) + Mathf.Sin(percent*Mathf.PI)*flyHeight;
		v.z = Mathf.Lerp(start.z, end.z, percent);
		return v;
	}
}
