// Stand-in for Unity 4's UnityEngine: Engine, the host's side — loading a scene, running frames, feeding input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static int frameCount;
		static readonly List<Object> pendingDestroy = new List<Object> ();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo> ();
		static bool loading;
		static GameObject hovered;

		public static bool QuitRequested { get; internal set; }

		public static List<string> GuiDrawn { get { return GUI.drawn; } }

		public static void LoadScene (Action build)
		{
			loading = true;
			try {
				build ();
			} finally {
				loading = false;
			}
			for (int i = 0; i < objects.Count; i++)
				if (objects [i].InScene && objects [i].activeInHierarchy)
					AwakeComponents (objects [i]);
		}

		public static GameObject NewPrefab (string name)
		{
			var prefab = new GameObject (name);
			prefab.isPrefab = true;
			return prefab;
		}

		public static void Frame (float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame ();
			RunStarts ();
			Social.Answer ();
			MouseEvents ();
			SendToScene ("Update");
			RunCoroutines ();
			SendToScene ("LateUpdate");
			GUI.BeginFrame ();
			// Called once per frame here, whereas Unity calls OnGUI at least twice a frame, for
			// layout and repaint events.
			SendToScene ("OnGUI");
			FlushDestroys ();
		}

		public static void SetMouse (float x, float y, bool leftButton)
		{
			Input.SetMouse (x, y, leftButton);
		}

		public static void Type (string text)
		{
			Input.Type (text);
		}

		public static void Clear ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (go.InScene)
					DestroyTree (go);
			objects.Clear ();
			coroutines.Clear ();
			pendingDestroy.Clear ();
			hovered = null;
			frameCount = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Screen.Reset ();
			Input.Reset ();
			GUI.Reset ();
			QualitySettings.Reset ();
			PlayerPrefs.Reset ();
			Social.Reset ();
			QuitRequested = false;
		}

		// Awake for what comes to life: components of an active scene object, not while a scene is being built.
		internal static void Wake (GameObject go)
		{
			if (!loading && go.InScene && go.activeInHierarchy)
				WakeTree (go);
		}

		internal static void Wake (Component c)
		{
			var mb = c as MonoBehaviour;
			if (!loading && (object)mb != null && !mb.awoken && c.gameObject.InScene && c.gameObject.activeInHierarchy) {
				mb.awoken = true;
				Send (mb, "Awake");
			}
		}

		static void WakeTree (GameObject go)
		{
			if (go.destroyed || !go.activeSelfValue)
				return;
			AwakeComponents (go);
			foreach (Transform child in go.transform.children.ToArray ())
				WakeTree (child.gameObject);
		}

		static void AwakeComponents (GameObject go)
		{
			for (int i = 0; i < go.components.Count; i++) {
				var mb = go.components [i] as MonoBehaviour;
				if ((object)mb != null && !mb.awoken) {
					mb.awoken = true;
					Send (mb, "Awake");
				}
			}
		}

		static List<MonoBehaviour> LiveBehaviours ()
		{
			var live = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ()) {
				if (!go.InScene || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed)
						live.Add (mb);
			}
			return live;
		}

		static bool IsLive (MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.InScene && mb.gameObject.activeInHierarchy;
		}

		// Components that come to life during a Start get theirs in the same pass, before any Update.
		static void RunStarts ()
		{
			for (int pass = 0; pass < 100; pass++) {
				List<MonoBehaviour> waiting = LiveBehaviours ().FindAll (mb => !mb.started);
				if (waiting.Count == 0)
					return;
				foreach (MonoBehaviour mb in waiting) {
					if (mb.started || !IsLive (mb))
						continue;
					mb.started = true;
					Send (mb, "Start");
				}
			}
		}

		static void SendToScene (string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours ())
				if (mb.started && IsLive (mb))
					Send (mb, message);
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseOver and OnMouseExit are sent here, whereas Unity also sends
		/// OnMouseEnter, OnMouseUp, OnMouseUpAsButton and OnMouseDrag.
		/// </summary>
		static void MouseEvents ()
		{
			GameObject over = null;
			Camera main = Camera.main;
			RaycastHit hit;
			if (main != null && Physics.Raycast (main.ScreenPointToRay (Input.mousePosition), out hit))
				over = hit.collider.gameObject;
			if (over != null && Input.GetMouseButtonDown (0))
				SendToAll (over, "OnMouseDown", null, false);
			if (hovered != null && hovered != over)
				SendToAll (hovered, "OnMouseExit", null, false);
			hovered = over;
			if (over != null)
				SendToAll (over, "OnMouseOver", null, false);
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
					co.done = true;
				else if (!co.done && co.Ready)
					co.Step ();
			}
			coroutines.RemoveAll (co => co.done);
		}

		// Messages go to every script of the object that has the method, private ones too; even disabled scripts get SendMessage.
		internal static bool SendToAll (GameObject go, string message, object value, bool evenDisabled)
		{
			bool received = false;
			if (!go.InScene || !go.activeInHierarchy)
				return false;
			foreach (Component c in go.components.ToArray ()) {
				var mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed || !mb.awoken || !(evenDisabled || mb.enabled))
					continue;
				if (Send (mb, message, value))
					received = true;
			}
			return received;
		}

		static bool Send (MonoBehaviour mb, string message, object value = null)
		{
			MethodInfo method = Find (mb.GetType (), message);
			if (method == null)
				return false;
			object[] args = method.GetParameters ().Length == 1 ? new [] { value } : null;
			try {
				if (method.Invoke (mb, args) is IEnumerator routine)
					mb.StartCoroutine (routine);
			} catch (TargetInvocationException e) {
				// A script's exception is logged and the frame goes on, as in Unity.
				Console.Error.WriteLine (e.InnerException);
			}
			return true;
		}

		static MethodInfo Find (Type type, string message)
		{
			var key = new KeyValuePair<Type, string> (type, message);
			MethodInfo found;
			if (methods.TryGetValue (key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message && m.GetParameters ().Length <= 1 && !m.IsGenericMethodDefinition) {
						found = m;
						break;
					}
			methods [key] = found;
			return found;
		}

		internal static void ScheduleDestroy (Object obj)
		{
			if (obj != null && !pendingDestroy.Contains (obj))
				pendingDestroy.Add (obj);
		}

		static void FlushDestroys ()
		{
			foreach (Object obj in pendingDestroy.ToArray ()) {
				if (obj.destroyed)
					continue;
				if (obj is GameObject go) {
					go.transform.Detach ();
					DestroyTree (go);
				} else if (obj is Transform) {
					Console.Error.WriteLine ("Can't destroy Transform component of '" + obj.name + "'.");
				} else if (obj is Component c) {
					c.gameObject.components.Remove (c);
					c.destroyed = true;
				} else {
					obj.destroyed = true;
				}
			}
			pendingDestroy.Clear ();
			objects.RemoveAll (go => go.destroyed);
		}

		static void DestroyTree (GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				DestroyTree (child.gameObject);
		}
	}
}
