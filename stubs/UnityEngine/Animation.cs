// Stand-in for the Unity engine's legacy animation: named clips with a length, states whose time advances
// with the clock, queued plays and animation events that call a named method at a clip's time. The only poses
// are a clip's transform curves, which playing and Sample apply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		internal readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string, string, AnimationCurve)>();
		public float length { get; private set; }
		public WrapMode wrapMode;

		public AnimationClip() {}

		/// <summary>A clip of the stand-in: a name and a length, no curves (missing art).</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public void AddEvent(AnimationEvent evt) { events.Add(evt); events.Sort((a, b) => a.time.CompareTo(b.time)); }

		/// <summary>A curve of a transform's "localPosition.x" (y, z) or "localRotation.x" (y, z, w) under the relative path.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add((relativePath, propertyName, curve)); }
	}

	public sealed class AnimationEvent
	{
		public string functionName, stringParameter;
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions;
		public AnimationState animationState { get; internal set; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name;
		public float time, speed = 1, weight = 1;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode;
		internal bool queued;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[NoCopy] List<AnimationState> _states = new List<AnimationState>();
		[NoCopy] bool _autoPlayed;

		public AnimationState this[string name] { get { return _states.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return _states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public IEnumerator GetEnumerator() { return _states.ToList().GetEnumerator(); }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null) _states.Add(state = new AnimationState { name = newName });
			state.clip = clip;
			state.wrapMode = clip.wrapMode;
			if (this.clip == null) this.clip = clip;
		}

		internal override void OnCloned(Component original, Func<Object, Object> remap)
		{
			var source = (Animation)original;
			foreach (AnimationState s in source._states.Where(s => !s.queued))
				_states.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed, weight = s.weight, wrapMode = s.wrapMode, layer = s.layer, blendMode = s.blendMode });
		}

		AnimationState Find(string name)
		{
			AnimationState state = this[name];
			if (state == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return state;
		}

		void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState s in _states)
				if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer)) Stop(s);
		}

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0;
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			_autoPlayed = true;
			AnimationState state = Find(animation);
			if (state == null) return false;
			StopOthers(state, mode);
			state.enabled = true;
			state.weight = 1;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>
		/// In this stub a cross-fade plays the clip at once and ignores fadeLength, unlike Unity,
		/// which fades over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>
		/// This stub sets the weight at once and ignores fadeLength, while Unity moves the weight
		/// to targetWeight over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			_autoPlayed = true;
			AnimationState state = Find(animation);
			if (state == null) return;
			state.enabled = targetWeight > 0;
			state.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState original = Find(animation);
			if (original == null) return null;
			var state = new AnimationState { clip = original.clip, name = original.name + " - Queued Clone", wrapMode = original.wrapMode, layer = original.layer, speed = original.speed, queued = true };
			_states.Add(state);
			if (queue == QueueMode.PlayNow || !isPlaying) {
				StopOthers(state, mode);
				state.enabled = true;
			}
			return state;
		}

		/// <summary>
		/// The queued cross-fade also ignores fadeLength in this stub and acts as PlayQueued, where
		/// Unity fades in.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		public void Stop() { foreach (AnimationState s in _states) Stop(s); _states.RemoveAll(s => s.queued); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Stop(s); }
		public void Rewind() { foreach (AnimationState s in _states) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		/// <summary>Applies the transform curves of the enabled states at their times.</summary>
		public void Sample()
		{
			// In this stub each enabled state with weight above zero writes its curves in full,
			// one after another, so the last one wins; Unity blends states by their weights.
			foreach (AnimationState s in _states.Where(s => s.enabled && s.weight > 0)) Apply(s);
		}

		void Apply(AnimationState s)
		{
			foreach (var c in s.clip.curves) {
				Transform t = c.path == "" ? transform : transform.Find(c.path);
				if (t == null) continue;
				float v = c.curve.Evaluate(s.time);
				string[] p = c.property.Split('.');
				// Only localPosition and localRotation curves take effect in this stub; Unity
				// applies curves of other properties too.
				if (p[0] == "localPosition") { Vector3 l = t.localPosition; l[Axis(p[1])] = v; t.localPosition = l; }
				else if (p[0] == "localRotation") { Quaternion r = t.localRotation; r[Axis(p[1])] = v; t.localRotation = r; }
			}
		}

		static int Axis(string name) { return "xyzw".IndexOf(name, StringComparison.Ordinal); }

		/// <summary>Moves every playing state on by the frame's time, firing the events it passes, posing the object by its curves and ending clips that run out.</summary>
		internal void Advance(float dt)
		{
			if (!_autoPlayed) {
				_autoPlayed = true;
				if (playAutomatically && clip != null && this[clip.name] == null) AddClip(clip, clip.name);
				if (playAutomatically && clip != null) Play();
			}
			foreach (AnimationState s in _states.ToArray()) {
				if (!s.enabled || !this) continue;
				float from = s.time;
				s.time += dt * s.speed;
				WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip.wrapMode;
				float length = s.length;
				if (wrap == WrapMode.Loop && length > 0) {
					while (s.time >= length) {
						Fire(s, from, length);
						from = 0;
						s.time -= length;
					}
					Fire(s, from, s.time);
				} else if (s.time >= length && s.speed >= 0) {
					Fire(s, from, length);
					s.time = length;
					// A clip that runs out leaves its object in its last pose.
					Apply(s);
					if (wrap != WrapMode.ClampForever) Stop(s);
					continue;
				} else {
					Fire(s, from, s.time);
				}
				Apply(s);
			}
			_states.RemoveAll(s => s.queued && !s.enabled && s.time == 0);
			if (!_states.Any(s => s.enabled)) {
				AnimationState next = _states.FirstOrDefault(s => s.queued);
				if (next != null) next.enabled = true;
			}
		}

		void Fire(AnimationState state, float from, float to)
		{
			foreach (AnimationEvent e in state.clip.events.ToArray()) {
				if (e.time > to || !(e.time > from || e.time == 0 && from == 0 && to > 0)) continue;
				e.animationState = state;
				bool received = false;
				foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>()) {
					MethodInfo m = Engine.Method(mb.GetType(), e.functionName);
					if (m == null) continue;
					received = true;
					ParameterInfo[] p = m.GetParameters();
					object arg = p.Length == 0 ? null : p[0].ParameterType == typeof(AnimationEvent) ? e : p[0].ParameterType == typeof(string) ? e.stringParameter
						: p[0].ParameterType == typeof(float) ? e.floatParameter : p[0].ParameterType == typeof(int) ? (object)e.intParameter : e.objectReferenceParameter;
					try {
						object result = m.Invoke(mb, p.Length == 0 ? null : new[] { arg });
						if (result is IEnumerator routine) mb.StartCoroutine(routine);
					} catch (TargetInvocationException ex) {
						Engine.Report(ex.InnerException);
					}
				}
				if (!received && e.messageOptions == SendMessageOptions.RequireReceiver) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
			}
		}
	}
}
