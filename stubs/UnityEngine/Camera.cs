// Stand-in for Unity 4's UnityEngine: Camera, perspective or orthographic, looking along its transform's forward over the whole screen.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		/// <summary>
		/// Fixed here, whereas Unity's farClipPlane is a settable property with this default.
		/// </summary>
		const float farClipPlane = 1000f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>
		/// Read-only here and taken from the screen size, whereas Unity also lets aspect be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					if (go.tag != "MainCamera" || !go.InScene || !go.activeInHierarchy)
						continue;
					Camera c = go.camera;
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		// Half the height of the view at a distance along forward.
		float HalfHeight (float depth)
		{
			return orthographic ? orthographicSize : depth * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float h = HalfHeight (local.z);
			return new Vector3 (0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 v = WorldToViewportPoint (position);
			return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float h = HalfHeight (position.z);
			var local = new Vector3 ((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint (new Vector3 (position.x, position.y, nearClipPlane));
			return new Ray (origin, orthographic ? transform.forward : origin - transform.position);
		}

		internal bool Sees (Vector3 position)
		{
			Vector3 v = WorldToViewportPoint (position);
			return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom (source, map);
			var c = (Camera)source;
			orthographic = c.orthographic;
			orthographicSize = c.orthographicSize;
			fieldOfView = c.fieldOfView;
			nearClipPlane = c.nearClipPlane;
		}
	}
}
