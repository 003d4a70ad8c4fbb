// Stand-in for Unity 4's UnityEngine: MonoBehaviour, the base of scripts, which the Engine sends messages to.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine (this, routine);
			coroutine.Step ();
			if (!coroutine.done)
				Engine.coroutines.Add (coroutine);
			return coroutine;
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom (source, map);
			CopyPublicFields (source, this, typeof (MonoBehaviour), map);
		}
	}
}
