// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: messages, coroutines and invokes, no engine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NoCopy] GameObject _gameObject;
		[NoCopy] internal bool awoken, live, started;

		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		/// <summary>Called on the copy after Instantiate has copied the fields.</summary>
		internal virtual void OnCloned(Component original, Func<Object, Object> remap) {}

		public bool CompareTag(string tag) { return _gameObject.tag == tag; }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		public Animation animation { get { return _gameObject.animation; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Collider collider { get { return _gameObject.collider; } }
		public GUIText guiText { get { return _gameObject.guiText; } }
		public GUITexture guiTexture { get { return _gameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return _gameObject.particleEmitter; } }
		public Light light { get { return _gameObject.light; } }
		public Camera camera { get { return _gameObject.camera; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		internal bool enabledRaw { get { return _enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// The routine's first step runs at once even when the object is inactive, where Unity
		/// refuses with an error; here the coroutine is only dropped by the next Resume pass.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Engine.Call(this, methodName, value) as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		/// <summary>
		/// A pending Invoke runs as an unnamed coroutine of this script, so this cancels it too,
		/// which Unity's StopAllCoroutines does not.
		/// </summary>
		public void StopAllCoroutines() { Coroutines.Stop(this, null); }

		public void Invoke(string methodName, float time) { Coroutines.Start(this, Delayed(methodName, time), null); }

		IEnumerator Delayed(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			// A missing method is skipped silently here, where Unity logs an error.
			Engine.Call(this, methodName, null);
		}
	}
}
