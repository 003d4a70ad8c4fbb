// Stand-in for Unity 4's UnityEngine: MeshFilter, Renderer, MeshRenderer, Collider and MeshCollider.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class MeshFilter : Component {
		Mesh meshValue;
		bool ownsMesh;

		public Mesh sharedMesh {
			get { return meshValue; }
			set {
				meshValue = value;
				ownsMesh = false;
			}
		}

		// As in Unity, the first read gives this filter its own copy of a shared mesh.
		public Mesh mesh {
			get {
				if (!ownsMesh) {
					meshValue = meshValue == null ? new Mesh () : meshValue.Duplicate ();
					ownsMesh = true;
				}
				return meshValue;
			}
			set {
				meshValue = value;
				ownsMesh = true;
			}
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			sharedMesh = ((MeshFilter)source).meshValue;
		}
	}

	public class Renderer : Component {
		Material materialValue;
		bool ownsMaterial;

		// As in Unity, the first read gives this renderer its own copy of a shared material.
		public Material material {
			get {
				if (!ownsMaterial) {
					materialValue = materialValue == null ? new Material () : materialValue.Duplicate ();
					ownsMaterial = true;
				}
				return materialValue;
			}
			set {
				materialValue = value;
				ownsMaterial = true;
			}
		}

		public bool isVisible {
			get {
				Camera main = Camera.main;
				return main != null && gameObject.activeInHierarchy && main.Sees (transform.position);
			}
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			materialValue = ((Renderer)source).materialValue;
			ownsMaterial = false;
		}
	}

	public sealed class MeshRenderer : Renderer {
	}

	public class Collider : Component {
	}

	public sealed class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }

		// Unity fills an empty MeshCollider from the object's MeshFilter.
		internal Mesh ColliderMesh {
			get {
				if (sharedMesh != null)
					return sharedMesh;
				MeshFilter filter = GetComponent<MeshFilter> ();
				return filter == null ? null : filter.sharedMesh;
			}
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			sharedMesh = ((MeshCollider)source).sharedMesh;
		}
	}
}
