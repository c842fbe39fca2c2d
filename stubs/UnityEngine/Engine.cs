// The engine stand-in's own loop: scenes registered by the host, the frame's phases, message dispatch by
// reflection, activation and destruction. It stands in for the Unity engine's player loop; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, System.Action>> _scenes = new List<KeyValuePair<string, System.Action>>();
		static readonly List<KeyValuePair<Object, float>> _doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<Component> _pending = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static int _loading;
		static string _levelToLoad;
		static bool _quitRequested;
		static float _fixedTime;

		/// <summary>The fixed length of a simulated frame, in seconds.</summary>
		public const float FrameTime = 0.02f;

		/// <summary>True once Application.Quit has run OnApplicationQuit; the host's loop ends.</summary>
		public static bool quit { get; private set; }

		/// <summary>Called with the name of each scene as it loads.</summary>
		public static event System.Action<string> sceneLoaded;

		/// <summary>Forgets every object, scene and clock: a fresh start, for tests.</summary>
		public static void Reset()
		{
			_objects.Clear();
			changes++;
			_scenes.Clear();
			_doomed.Clear();
			_pending.Clear();
			Coroutines.Clear();
			_loading = 0;
			_levelToLoad = null;
			_quitRequested = quit = false;
			_fixedTime = 0;
			sceneLoaded = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.loadedLevel = -1;
			Application.loadedLevelName = null;
		}

		public static void RegisterScene(string name, System.Action setUp) { _scenes.Add(new KeyValuePair<string, System.Action>(name, setUp)); }

		public static bool HasScene(string name) { return _scenes.Any(s => s.Key == name); }

		internal static string SceneName(int index) { return index >= 0 && index < _scenes.Count ? _scenes[index].Key : null; }

		/// <summary>Makes a built object a prefab: kept out of the scene, never sent a message, only copied by Instantiate.</summary>
		public static GameObject Asset(GameObject go)
		{
			go.isAsset = true;
			changes++;
			return go;
		}

		/// <summary>Counts the changes to the set of objects and components (made, destroyed, moved to another parent).</summary>
		internal static int changes;
		static List<GameObject> _scene;
		static int _sceneAt = -1;

		/// <summary>The objects in the scene, listed anew only after the set of objects changed.</summary>
		internal static List<GameObject> SceneObjects()
		{
			if (_sceneAt != changes) {
				_scene = _objects.Where(g => !g.destroyed && !g.partOfAsset).ToList();
				_sceneAt = changes;
			}
			return _scene;
		}

		internal static IDisposable Loading()
		{
			_loading++;
			return new Scope();
		}

		sealed class Scope : IDisposable
		{
			public void Dispose()
			{
				if (--_loading > 0) return;
				Component[] pending = _pending.ToArray();
				_pending.Clear();
				foreach (Component c in pending) Activate(c);
			}
		}

		internal static void Created(GameObject go)
		{
			changes++;
			_objects.Add(go);
			if (_loading > 0) _pending.Add(go.transform);
		}

		internal static void ComponentAdded(Component c)
		{
			if (_loading > 0) _pending.Add(c);
			else Activate(c);
		}

		static bool InScene(GameObject go) { return !go.destroyed && !go.partOfAsset; }

		static void Activate(Component c)
		{
			GameObject go = c.gameObject;
			if (c is Transform) {
				foreach (Component other in go.components.ToArray()) if (!(other is Transform)) Activate(other);
				return;
			}
			if (c.destroyed || !go.active || !InScene(go)) return;
			if (!c.awoken) {
				c.awoken = true;
				Message(c, "Awake", null);
			}
			UpdateLive(c);
		}

		static void UpdateLive(Component c)
		{
			bool live = c.awoken && !c.destroyed && c.gameObject.active && InScene(c.gameObject) && (!(c is Behaviour b) || b.enabledRaw);
			if (live == c.live) return;
			c.live = live;
			Message(c, live ? "OnEnable" : "OnDisable", null);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (_loading > 0) {
				_pending.Add(go.transform);
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (go.active) Activate(c);
				else UpdateLive(c);
			}
			if (!go.active) Coroutines.StopAll(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (_loading > 0) _pending.Add(b);
			else if (b.awoken) UpdateLive(b);
			else Activate(b);
		}

		// ---- messages -------------------------------------------------------------------------------

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			var key = (type, name);
			lock (_methods) {
				if (_methods.TryGetValue(key, out MethodInfo found)) return found;
				for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				return _methods[key] = found;
			}
		}

		/// <summary>Calls a named method of a component with one argument or none; returns what it returns.</summary>
		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
				return null;
			}
		}

		static bool Message(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour mb) || Method(c.GetType(), name) == null) return false;
			if (Call(c, name, arg) is IEnumerator routine) Coroutines.Start(mb, routine, name);
			return true;
		}

		/// <summary>Sends a message to every script on the object; true when one has the method.</summary>
		internal static bool Send(GameObject go, string name, object arg, bool onlyLive)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (c.destroyed || onlyLive && !c.live) continue;
				received |= Message(c, name, arg);
			}
			return received;
		}

		/// <summary>Sends an engine message (collision, trigger, mouse) to an active object's scripts.</summary>
		internal static void Notify(GameObject go, string name, object arg)
		{
			if (go && go.active) Send(go, name, arg, false);
		}

		static void Broadcast(string name, object arg, bool startedOnly = false)
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c.live && !c.destroyed && (!startedOnly || c.started)) Message(c, name, arg);
		}

		internal static void Report(Exception e)
		{
			var frame = new System.Diagnostics.StackTrace(e, true).GetFrames()?.FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(Engine).Assembly && f.GetMethod()?.DeclaringType?.Assembly != typeof(object).Assembly);
			string where = frame == null ? "" : " (at " + frame.GetMethod().DeclaringType + "." + frame.GetMethod().Name + ")";
			Debug.LogError(e.GetType().Name + ": " + e.Message + where);
		}

		// ---- scenes and frames ----------------------------------------------------------------------

		internal static void RequestLoad(string name) { _levelToLoad = name; }
		internal static void RequestQuit() { _quitRequested = true; }

		/// <summary>Loads a scene at once: the host's first scene, or a test's.</summary>
		public static void LoadScene(string name)
		{
			int index = _scenes.FindIndex(s => s.Key == name);
			if (index < 0) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in _objects.ToArray())
				if (!go.destroyed && !go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
			_objects.RemoveAll(g => g.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			using (Loading()) _scenes[index].Value();
			sceneLoaded?.Invoke(name);
			Broadcast("OnLevelWasLoaded", index);
		}

		/// <summary>Runs one frame of fixed length.</summary>
		public static void Step()
		{
			if (quit) return;
			// Every frame here is exactly FrameTime long, so scripts never see the varying frame
			// lengths of a real player.
			Time.Advance(FrameTime);
			Input.BeginFrame();
			RunStarts();
			_fixedTime += Time.deltaTime;
			while (_fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0) {
				_fixedTime -= Time.fixedDeltaTime;
				float delta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate", null, true);
				Physics.Step(Time.fixedDeltaTime);
				Coroutines.Resume(true);
				Time.deltaTime = delta;
			}
			Input.SendMouseMessages();
			Broadcast("Update", null, true);
			Coroutines.Resume(false);
			foreach (GameObject go in SceneObjects())
				for (int i = 0; i < go.components.Count; i++)
					if (go.components[i] is Animation a && a.live && !a.destroyed) a.Advance(Time.deltaTime);
			Broadcast("LateUpdate", null, true);
			EndFrame();
		}

		/// <summary>Runs frames for the given simulated seconds, or until the game quits.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !quit; i++) Step();
		}

		static void RunStarts()
		{
			for (bool any = true; any;) {
				any = false;
				foreach (GameObject go in SceneObjects())
					foreach (Component c in go.components.ToArray()) {
						if (!c.live || c.started || !(c is MonoBehaviour)) continue;
						c.started = any = true;
						Message(c, "Start", null);
					}
			}
		}

		static void EndFrame()
		{
			foreach (var doomed in _doomed.ToArray()) {
				if (doomed.Value > Time.time) continue;
				_doomed.Remove(doomed);
				if (doomed.Key) DestroyNow(doomed.Key);
			}
			_objects.RemoveAll(g => g.destroyed);
			Input.EndFrame();
			if (_levelToLoad != null) {
				string level = _levelToLoad;
				_levelToLoad = null;
				LoadScene(level);
			}
			if (_quitRequested) {
				Broadcast("OnApplicationQuit", null);
				quit = true;
			}
		}

		internal static void ScheduleDestroy(Object obj, float at) { _doomed.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			changes++;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.SetParentRaw(null);
				Coroutines.StopAll(go);
				go.destroyed = true;
			} else if (obj is Transform t) {
				// Destroying a Transform here destroys its whole object, where Unity refuses and
				// logs that a Transform can't be destroyed.
				DestroyNow(t.gameObject);
			} else if (obj is Component c) {
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.live) {
				c.live = false;
				Message(c, "OnDisable", null);
			}
			if (c.awoken) Message(c, "OnDestroy", null);
			if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
			c.destroyed = true;
		}
	}
}
