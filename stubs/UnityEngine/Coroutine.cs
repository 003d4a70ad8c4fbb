// Stand-in for Unity 4's UnityEngine: Coroutine, an IEnumerator resumed once a frame (a yielded WWW when it is done).
using System;
using System.Collections;

namespace UnityEngine {
	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object waitingFor;
		int yieldFrame;
		internal bool done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready {
			get {
				if (Engine.frameCount <= yieldFrame)
					return false;
				if (waitingFor is WWW www)
					return www.isDone;
				return true;
			}
		}

		internal void Step ()
		{
			try {
				if (!routine.MoveNext ()) {
					done = true;
					return;
				}
			} catch (Exception e) {
				Console.Error.WriteLine (e);
				done = true;
				return;
			}
			waitingFor = routine.Current;
			yieldFrame = Engine.frameCount;
		}
	}
}
