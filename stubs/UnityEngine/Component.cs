// Stand-in for Unity 4's UnityEngine: Component and Behaviour, the parts a GameObject is made of.
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }
		public GUIText guiText { get { return owner.guiText; } }
		public Camera camera { get { return owner.camera; } }

		public T GetComponent<T> () where T : Component
		{
			return owner.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return owner.GetComponentsInChildren<T> ();
		}

		internal override string GetName ()
		{
			return owner.name;
		}

		internal override void SetName (string value)
		{
			owner.name = value;
		}

		internal virtual void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			enabled = ((Behaviour)source).enabled;
		}
	}
}
