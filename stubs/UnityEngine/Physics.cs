// Stand-in for Unity 4's UnityEngine: Ray, RaycastHit and Physics.Raycast against MeshColliders, triangle by triangle in world space.
namespace UnityEngine {
	public struct Ray {
		Vector3 originValue;
		Vector3 directionValue;

		public Ray (Vector3 origin, Vector3 direction)
		{
			originValue = origin;
			directionValue = direction.normalized;
		}

		public Vector3 origin { get { return originValue; } }
		public Vector3 direction { get { return directionValue; } }
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics {
		public static bool Raycast (Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit ();
			float nearest = float.PositiveInfinity;
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (!go.InScene || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components) {
					var mc = c as MeshCollider;
					if ((object)mc == null)
						continue;
					Mesh mesh = mc.ColliderMesh;
					if (mesh == null)
						continue;
					float d = Nearest (ray, go.transform, mesh, nearest);
					if (d < nearest) {
						nearest = d;
						hitInfo.collider = mc;
					}
				}
			}
			if (float.IsPositiveInfinity (nearest))
				return false;
			hitInfo.distance = nearest;
			hitInfo.point = ray.origin + ray.direction * nearest;
			return true;
		}

		// The object's transform is affine, so the ray is taken into the mesh's space instead of every vertex
		// out of it; with the direction left unnormalized, distances along it stay world distances.
		static float Nearest (Ray ray, Transform t, Mesh mesh, float nearest)
		{
			Vector3 o = t.PointToLocal (ray.origin);
			Vector3 d = t.PointToLocal (ray.origin + ray.direction) - o;
			if (!mesh.BoundsMayBeHit (o, d))
				return nearest;
			Vector3[] v = mesh.verticesData;
			int[] triangles = mesh.trianglesData;
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				int a = triangles [i], b = triangles [i + 1], c = triangles [i + 2];
				if (a == b || b == c || a == c || a >= v.Length || b >= v.Length || c >= v.Length)
					continue;
				float dist = Intersect (o, d, v [a], v [b], v [c]);
				if (dist < nearest)
					nearest = dist;
			}
			return nearest;
		}

		// Möller–Trumbore on both faces, in plain floats; infinity for a miss.
		static float Intersect (Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
		{
			float e1x = b.x - a.x, e1y = b.y - a.y, e1z = b.z - a.z;
			float e2x = c.x - a.x, e2y = c.y - a.y, e2z = c.z - a.z;
			float px = d.y * e2z - d.z * e2y, py = d.z * e2x - d.x * e2z, pz = d.x * e2y - d.y * e2x;
			float det = e1x * px + e1y * py + e1z * pz;
			// Only a near-zero det is rejected, and either sign is accepted. So a ray also hits a
			// triangle from behind, whereas Unity's mesh colliders are not hit from their back
			// faces.
			if (det > -1e-12f && det < 1e-12f)
				return float.PositiveInfinity;
			float inv = 1f / det;
			float sx = o.x - a.x, sy = o.y - a.y, sz = o.z - a.z;
			float u = (sx * px + sy * py + sz * pz) * inv;
			if (u < 0f || u > 1f)
				return float.PositiveInfinity;
			float qx = sy * e1z - sz * e1y, qy = sz * e1x - sx * e1z, qz = sx * e1y - sy * e1x;
			float w = (d.x * qx + d.y * qy + d.z * qz) * inv;
			if (w < 0f || u + w > 1f)
				return float.PositiveInfinity;
			float dist = (e2x * qx + e2y * qy + e2z * qz) * inv;
			return dist >= 0f ? dist : float.PositiveInfinity;
		}
	}
}
