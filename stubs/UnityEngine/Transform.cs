// Stand-in for Unity 4's UnityEngine: Transform, position, rotation and scale in a parent chain.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Transform : Component {
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localScale {
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position {
			get { return parentValue == null ? localPositionValue : parentValue.PointToWorld (localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.PointToLocal (value); }
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate (Vector3 eulerAngles)
		{
			localRotationValue = localRotationValue * Quaternion.Euler (eulerAngles);
		}

		// As in Unity 4, setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return parentValue; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = WorldScale ();
				SetParent (value);
				position = p;
				rotation = r;
				Vector3 ps = parentValue == null ? Vector3.one : parentValue.WorldScale ();
				localScaleValue = new Vector3 (s.x / ps.x, s.y / ps.y, s.z / ps.z);
				Engine.Wake (gameObject);
			}
		}

		void SetParent (Transform value)
		{
			if (parentValue != null)
				parentValue.children.Remove (this);
			parentValue = value;
			if (value != null)
				value.children.Add (this);
		}

		internal void CopyLocal (Transform source, Transform newParent)
		{
			SetParent (newParent);
			localPositionValue = source.localPositionValue;
			localRotationValue = source.localRotationValue;
			localScaleValue = source.localScaleValue;
		}

		internal void Detach ()
		{
			if (parentValue != null)
				parentValue.children.Remove (this);
		}

		internal Vector3 PointToWorld (Vector3 p)
		{
			Vector3 q = localPositionValue + localRotationValue * Vector3.Scale (localScaleValue, p);
			return parentValue == null ? q : parentValue.PointToWorld (q);
		}

		internal Vector3 PointToLocal (Vector3 p)
		{
			if (parentValue != null)
				p = parentValue.PointToLocal (p);
			Vector3 q = Quaternion.Inverse (localRotationValue) * (p - localPositionValue);
			return new Vector3 (q.x / localScaleValue.x, q.y / localScaleValue.y, q.z / localScaleValue.z);
		}

		Vector3 WorldScale ()
		{
			Vector3 s = localScaleValue;
			return parentValue == null ? s : Vector3.Scale (parentValue.WorldScale (), s);
		}
	}
}
