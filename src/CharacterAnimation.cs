/*
 * Plays a character's clips by enum value, cross-fading between a requested state and timed
 * overrides. Awake loads every clip into a lookup keyed by its linked enum. UpdateAnimation
 * records the request and fades to it unless an override runs. StartOverrideAnimation stops all
 * clips for the override, then a coroutine queues a return to the last request once the override
 * time minus the fade has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    public Animation animatedObject;
    public AnimationLayer[] layers;
    private Dictionary<CharacterAnimations, AnimationLayerItem> _animations;
    private CharacterAnimations _lastAnimation;
    private bool _animationOverridden;

    /// <summary>
    /// The last state passed to UpdateAnimation, which may differ from the visible clip while an
    /// override plays.
    /// </summary>
    public CharacterAnimations currentAnimation
    {
        get
        {
            return _lastAnimation;
        }
    }

    public void Awake()
    {
        _animations = new Dictionary<CharacterAnimations, AnimationLayerItem>();
        animatedObject.Stop();
        foreach (AnimationLayer layer in layers)
        {
            // Every layer's clips are given animation layer 0.
            AddAnimationClips(layer, 0);
        }
    }

    private void AddAnimationClips(AnimationLayer layer, int layerIndex)
    {
        foreach (AnimationLayerItem layerItem in layer.animations)
        {
            // Missing clips are logged and skipped; a second item with the same linkedAnimation
            // makes Dictionary.Add throw.
            if (layerItem.clip == null)
            {
                Debug.LogError("Animation clip missing.", this);
                continue;
            }
            animatedObject.AddClip(layerItem.clip, layerItem.clip.name);
            layerItem.animationState = animatedObject[layerItem.clip.name];
            layerItem.animationState.layer = layerIndex;
            // Scales the state's speed once at load; e.g. speedFactor 1.5 on speed 1 gives 1.5.
            layerItem.animationState.speed *= layerItem.speedFactor;
            _animations.Add(layerItem.linkedAnimation, layerItem);
        }
    }

    public void UpdateAnimation(CharacterAnimations newAnimation)
    {
        if (animatedObject.isPlaying && newAnimation == _lastAnimation)
        {
            return;
        }
        // Recorded before the override check so EndOverrideAnimation returns to the newest
        // request.
        _lastAnimation = newAnimation;
        if (_animationOverridden)
        {
            return;
        }
		
		AnimationLayerItem item;
		if (!_animations.TryGetValue(newAnimation, out item) || item == null)
		{
			Debug.Log("can't play " + newAnimation);
			return;
		}
        animatedObject.CrossFadeQueued(item.clip.name, item.fadeLength, QueueMode.PlayNow);
    }

    private void OverrideAnimation(AnimationLayerItem item, bool queue)
    {
        animatedObject.CrossFadeQueued(item.clip.name, item.fadeLength, QueueMode.PlayNow, PlayMode.StopAll);
    }

    private IEnumerator EndOverrideAnimation(float duration)
    {
        _animationOverridden = true;
        float end = Time.time + duration;
        while (Time.time < end)
        {
            yield return null;
        }
        // Throws KeyNotFoundException if the last requested state has no clip.
        AnimationLayerItem item = _animations[_lastAnimation];
        // Queued to start after the override completes, stopping only clips on its own layer.
        animatedObject.CrossFadeQueued(item.clip.name, item.fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        _animationOverridden = false;
    }

    public void StartOverrideAnimation(CharacterAnimations anim, float duration)
    {
        AnimationLayerItem item = GetItem(anim);
        OverrideAnimation(item, false);
        // The wait excludes the fade; e.g. duration 0.75 with fade 0.3 waits 0.45 s, and a
        // negative result ends the wait at once.
        StartCoroutine(EndOverrideAnimation(duration - item.fadeLength));
    }

    private AnimationLayerItem GetItem(CharacterAnimations anim)
    {
		try 
		{
			return _animations[anim];
		} catch (Exception)
		{
            throw new Exception("can't play " + anim);
		} 
	
    }

    public void StartOverrideAnimation(CharacterAnimations anim)
    {
        AnimationLayerItem item = GetItem(anim);
        OverrideAnimation(item, false);
        // Lasts the override clip's length, minus its fade.
        StartCoroutine(EndOverrideAnimation(item.clip.length - item.fadeLength));
    }

    /// <summary>
    /// Plays the clip as an override but starts no ending coroutine, so the override flag is
    /// untouched and the next UpdateAnimation with a new state replaces it.
    /// </summary>
    public void QueueAnimation(CharacterAnimations queue, CharacterAnimations fallback)
    {
        AnimationLayerItem item = GetItem(queue);
        OverrideAnimation(item, true); 
    }

    [Serializable]
    public class AnimationLayer
    {
        public AnimationLayerItem[] animations;
    }

    [Serializable]
    public class AnimationLayerItem
    {
        public AnimationClip clip;
        public CharacterAnimations linkedAnimation;
        public float fadeLength = 0.3f;
        public float speedFactor = 1f;
        internal AnimationState animationState;
    }
}
