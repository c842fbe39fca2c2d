// Stand-in for the Unity engine's Object: identity, destruction and copying, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return _id; }
		public override int GetHashCode() { return _id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, (Vector3?)position, (Quaternion?)rotation); }

		static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return Cloner.CloneAsset(original);
			GameObject copy = Cloner.CloneTree(source, position, rotation);
			if (original is GameObject) return copy;
			return copy.GetComponents(original.GetType())[Array.IndexOf(source.GetComponents(original.GetType()), original)];
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>
		/// Unity's FindObjectsOfTypeAll also returns objects on inactive GameObjects, plus assets.
		/// This stub passes straight to FindObjectsOfType, so it returns only objects whose
		/// GameObject is active in the scene.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return FindObjectsOfType(type); }

		/// <summary>The active objects of a type, in an array of that type (as the engine gives it, so it may be cast to one).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}
	}

	/// <summary>Copies a tree of objects as Instantiate does: serialized fields, references inside the tree pointed at the copies.</summary>
	static class Cloner
	{
		internal static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			// With all set to true, a script asset's field that holds a plain object the copier
			// does not deep-copy gets the original's reference, so both instances share it.
			// Unity's Instantiate goes through serialization, so a field it does not serialize
			// keeps the new instance's own default.
			CopyFields(original, copy, o => o, true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static GameObject CloneTree(GameObject source, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy;
			using (Engine.Loading()) {
				copy = CopyObject(source, null, map, pairs);
				Func<Object, Object> remap = o => !ReferenceEquals(o, null) && map.TryGetValue(o, out Object c) ? c : o;
				foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, remap, pair.Key.GetType().Assembly == typeof(Object).Assembly);
				foreach (var pair in pairs) pair.Value.OnCloned(pair.Key, remap);
				copy.name = source.name + "(Clone)";
				copy.transform.localPosition = position ?? source.transform.position;
				copy.transform.localRotation = rotation ?? source.transform.rotation;
				copy.transform.localScale = source.transform.lossyScale;
			}
			return copy;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			// A prefab held inside the copied one stays a prefab in the copy, its references into the copy pointing at it.
			go.isAsset = parent != null && source.isAsset;
			if (parent != null) go.transform.SetParentRaw(parent);
			map[source.transform] = go.transform;
			pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component n = go.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in source.transform.children) CopyObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type, bool all)
		{
			lock (_fields) {
				if (_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(NoCopyAttribute), false)) continue;
						bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
						if (engine ? !all : !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
						list.Add(f);
					}
				}
				return _fields[type] = list.ToArray();
			}
		}

		static readonly object Skip = new object();

		static void CopyFields(object from, object to, Func<Object, Object> remap, bool all)
		{
			foreach (FieldInfo f in Fields(from.GetType(), all)) {
				object value = CopyValue(f.FieldType, f.GetValue(from), remap, all);
				if (value != Skip) f.SetValue(to, value);
			}
		}

		// Engine state is copied whole; a script's fields as the engine serializes them, the rest left to the copy's initializers.
		static object CopyValue(Type declared, object value, Func<Object, Object> remap, bool all)
		{
			if (typeof(Object).IsAssignableFrom(declared)) return remap((Object)value);
			if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string)) return value;
			if (value == null) return all ? null : Skip;
			Type type = value.GetType();
			if (declared.IsArray) {
				var array = (Array)value;
				Array copy = Array.CreateInstance(declared.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					object item = CopyValue(declared.GetElementType(), array.GetValue(i), remap, all);
					if (item == Skip) return Skip;
					copy.SetValue(item, i);
				}
				return copy;
			}
			if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					object element = CopyValue(declared.GetGenericArguments()[0], item, remap, all);
					if (element == Skip) return Skip;
					copy.Add(element);
				}
				return copy;
			}
			if (declared.IsValueType && declared.Namespace == "UnityEngine") return value;
			// Here a plain class is deep-copied only when it is in no namespace and the value's
			// type is exactly the declared type. Otherwise a script's field falls through to Skip
			// and keeps the copy's initializer. Unity copies a [Serializable] class in any
			// namespace, and copies it as its declared type.
			if (declared == type && (type.IsSerializable || type.IsValueType) && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace == null) {
				object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object field = CopyValue(f.FieldType, f.GetValue(value), remap, all);
						if (field != Skip) f.SetValue(copy, field);
					}
				return copy;
			}
			return all ? value : Skip;
		}
	}

	/// <summary>Marks an engine field that Instantiate leaves to the copy's own set-up.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	sealed class NoCopyAttribute : Attribute {}
}
