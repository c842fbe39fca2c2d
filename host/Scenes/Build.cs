// The start's helpers for setting up a scene: objects, components with their inspector values, and the
// placeholders for missing art (empty clips, silent sounds, blank textures, cube-sized boxes).
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A new object, under a parent if one is given.</summary>
	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>Adds a component and sets its inspector values.</summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>An empty clip of some length (missing art), calling the named methods at the given times.</summary>
	static AnimationClip Clip(string name, float length, params (float time, string function)[] events)
	{
		var clip = new AnimationClip(name, length);
		foreach (var e in events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
		return clip;
	}

	/// <summary>A clip that holds the objects at the paths at a height on the screen (a message shown, or moved off it below).</summary>
	static AnimationClip Height(string name, float length, float y, params string[] paths)
	{
		AnimationClip clip = Clip(name, length);
		foreach (string path in paths) clip.SetCurve(path, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, y, length, y));
		return clip;
	}

	/// <summary>An Animation holding the clips; the first is its default clip.</summary>
	static Animation Anim(GameObject go, bool playAutomatically, params AnimationClip[] clips)
	{
		var animation = go.AddComponent<Animation>();
		animation.playAutomatically = playAutomatically;
		foreach (AnimationClip clip in clips) animation.AddClip(clip, clip.name);
		return animation;
	}

	/// <summary>A silent sound (missing art).</summary>
	static AudioClip Sound(string name, float length = 0.5f) { return new AudioClip(name, length); }

	/// <summary>A blank texture (missing art).</summary>
	static Texture2D Texture(string name) { var t = new Texture2D(1, 1); t.name = name; return t; }

	/// <summary>A camera tagged as the main one.</summary>
	static Camera MainCamera(Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = Obj("Main Camera", parent, position);
		go.tag = "MainCamera";
		Add<AudioListener>(go);
		Add<GUILayer>(go);
		return Add<Camera>(go);
	}
}
