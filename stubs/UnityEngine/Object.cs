// Stand-in for Unity 4's UnityEngine: Object, with Instantiate, Destroy and Unity's destroyed-equals-null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public string name {
			get { return GetName (); }
			set { SetName (value); }
		}

		internal virtual string GetName ()
		{
			return objectName;
		}

		internal virtual void SetName (string value)
		{
			objectName = value;
		}

		public static Object Instantiate (Object original)
		{
			return Clone (original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Clone (original, true, position, rotation);
		}

		public static void Destroy (Object obj)
		{
			Engine.ScheduleDestroy (obj);
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			var found = new List<T> ();
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (!go.InScene || !go.activeInHierarchy)
					continue;
				if (go is T g)
					found.Add (g);
				foreach (Component c in go.components)
					if (c is T t)
						found.Add (t);
			}
			return found.ToArray ();
		}

		static bool CompareBaseObjects (Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null;
			bool rhsNull = (object)rhs == null;
			if (lhsNull && rhsNull)
				return true;
			if (rhsNull)
				return lhs.destroyed;
			if (lhsNull)
				return rhs.destroyed;
			return ReferenceEquals (lhs, rhs);
		}

		public static implicit operator bool (Object exists)
		{
			return !CompareBaseObjects (exists, null);
		}

		public static bool operator == (Object x, Object y)
		{
			return CompareBaseObjects (x, y);
		}

		public static bool operator != (Object x, Object y)
		{
			return !CompareBaseObjects (x, y);
		}

		public override bool Equals (object other)
		{
			if (other != null && !(other is Object))
				return false;
			return CompareBaseObjects (this, other as Object);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		static Object Clone (Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component component)
				source = component.gameObject;
			// Unlike Unity, whose Instantiate also copies other Object kinds such as materials,
			// this stub accepts only a GameObject or a Component and throws for anything else.
			if ((object)source == null || source.destroyed)
				throw new ArgumentException ("The Object you want to instantiate is null or not a GameObject or Component.");

			var map = new Dictionary<Object, Object> ();
			var pairs = new List<KeyValuePair<Component, Component>> ();
			GameObject copy = CopyTree (source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.position = placed ? position : source.transform.position;
			copy.transform.rotation = placed ? rotation : source.transform.rotation;
			// Every component exists before any field is copied, so references into the copied tree can be remapped.
			foreach (var pair in pairs)
				pair.Value.CopyFrom (pair.Key, map);
			Engine.Wake (copy);
			return original is GameObject ? copy : map [original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = new GameObject (source.name);
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			map [source] = copy;
			map [source.transform] = copy.transform;
			copy.transform.CopyLocal (source.transform, parent);
			foreach (Component c in source.components.ToArray ()) {
				if (c is Transform)
					continue;
				Component added = copy.AddInternal (c.GetType ());
				map [c] = added;
				pairs.Add (new KeyValuePair<Component, Component> (c, added));
			}
			foreach (Transform child in source.transform.children.ToArray ())
				CopyTree (child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		// A copy keeps the original's public fields, its inspector settings; private ones start from their initializers.
		internal static void CopyPublicFields (object source, object target, Type upTo, Dictionary<Object, Object> map)
		{
			// Unity copies by serialization, which differs from this copy in several ways. Unity
			// skips [NonSerialized] and non-serializable public fields, copies [SerializeField]
			// private ones, and deep-copies lists and serializable classes. This copy takes each
			// public non-readonly field as it is. It gives new arrays, but other reference values
			// such as lists stay shared with the original.
			for (Type t = source.GetType (); t != null && t != upTo; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly)
						f.SetValue (target, Remap (f.GetValue (source), map));
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue (o, out Object mapped) ? mapped : o;
			if (value is Array array) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue (Remap (array.GetValue (i), map), i);
				return copy;
			}
			return value;
		}
	}
}
