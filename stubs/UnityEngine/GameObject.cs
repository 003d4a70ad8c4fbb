// Stand-in for Unity 4's UnityEngine: GameObject, a named, tagged, activatable holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		readonly Transform transformValue;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			tag = "Untagged";
			transformValue = (Transform)AddInternal (typeof (Transform));
			Engine.objects.Add (this);
		}

		/// <summary>
		/// Any string is accepted here, whereas Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; }

		public Transform transform { get { return transformValue; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformValue; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue)
						return false;
				return true;
			}
		}

		// A prefab, and whatever hangs under one, is outside the scene.
		internal bool InScene {
			get {
				Transform t = transformValue;
				while (t.parent != null)
					t = t.parent;
				return !destroyed && !t.gameObject.isPrefab;
			}
		}

		public void SetActive (bool value)
		{
			activeSelfValue = value;
			if (value)
				Engine.Wake (this);
		}

		/// <summary>
		/// Matches the whole name only, whereas Unity treats a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find (string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.InScene && go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public T AddComponent<T> () where T : Component
		{
			T added = (T)AddInternal (typeof (T));
			Engine.Wake (added);
			return added;
		}

		internal Component AddInternal (Type type)
		{
			var added = (Component)Activator.CreateInstance (type, true);
			added.owner = this;
			components.Add (added);
			return added;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component c in components)
				if (c is T found)
					return found;
			return null;
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			var found = new List<T> ();
			if (activeInHierarchy)
				Collect (this, found);
			return found.ToArray ();
		}

		static void Collect<T> (GameObject go, List<T> found) where T : Component
		{
			foreach (Component c in go.components)
				if (c is T t)
					found.Add (t);
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelfValue)
					Collect (child.gameObject, found);
		}

		public void SendMessage (string methodName, object value = null)
		{
			if (!Engine.SendToAll (this, methodName, value, true))
				Console.Error.WriteLine ("SendMessage " + methodName + " has no receiver!");
		}
	}
}
