/*
 * On an allowed click, plays the clip on the target, or cross-fades to it over the clip's length
 * if something is already playing.
 */
using UnityEngine;

[AddComponentMenu("Menu/Button: Animation")]
public class MenuAnimationButton : MenuClickableBase {
	public Animation target;
	public AnimationClip animation;
	
	public void OnMouseDown() {
		if (!MayClick()) { return; }
		
		if (target.isPlaying) {
			target.CrossFade(animation.name, animation.length);
		} else {
			target.Play(animation.name);
		}
	}
}
