/*
 * Shows a map location's model with a wood, bronze, silver or gold material chosen from the
 * location's medal level. It also keeps the flag hidden.
 */
using UnityEngine;

[AddComponentMenu("Menu/Map Miniature")]
public class MenuMapMiniature : MonoBehaviour {
	public Material wood;
	public Material bronze;
	public Material silver;
	public Material gold;
	public Theme theme;
	public GameObject flag;
	public Renderer model;
	public ParticleEmitter sparkle;
	internal MenuMapLocation location;
	
	// Use this for initialization
	public void Awake() {
		// A miniature with no location assigned when Awake runs is deactivated.
		if (location == null) { gameObject.active = false; }
		else {
			RefreshMedalLevel();  
			flag.SetActiveRecursively(false);
		}
	}
	
	// To reset it in the main menu, for instance
	public void RefreshMedalLevel() { SetMedalLevel(location.medalLevel); }
	
	public void Destroy() { Destroy(gameObject); }
	
	void SetMedalLevel(MedalLevel medalLevel) {
		switch (medalLevel) {
			case MedalLevel.Bronze:  model.material = bronze;  break;
			case MedalLevel.Silver:  model.material = silver;  break;
			case MedalLevel.Gold:    model.material = gold;    break;
			// Any medal level other than Bronze, Silver or Gold gets wood.
			default:                 model.material = wood;    break;
		}
	}
}
