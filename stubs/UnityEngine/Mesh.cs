// Stand-in for Unity 4's UnityEngine: Mesh, whose array properties copy in and out as Unity's do.
namespace UnityEngine {
	public sealed class Mesh : Object {
		internal Vector3[] verticesData = new Vector3[0];
		internal int[] trianglesData = new int[0];
		Vector3[] normalsData = new Vector3[0];
		Color[] colorsData = new Color[0];
		Vector2[] uvData = new Vector2[0];
		Vector3[] boundsOf;
		Vector3 boundsMin;
		Vector3 boundsMax;

		public Vector3[] vertices { get { return Copy (verticesData); } set { verticesData = Copy (value); } }
		/// <summary>
		/// Arrays are stored without a length check here, whereas Unity rejects normals, colors or
		/// uv whose length differs from the vertex count.
		/// </summary>
		public Vector3[] normals { get { return Copy (normalsData); } set { normalsData = Copy (value); } }
		public Color[] colors { get { return Copy (colorsData); } set { colorsData = Copy (value); } }
		public Vector2[] uv { get { return Copy (uvData); } set { uvData = Copy (value); } }
		/// <summary>
		/// Indices are not checked here, whereas Unity logs an error and rejects triangles that
		/// refer past the vertex array.
		/// </summary>
		public int[] triangles { get { return Copy (trianglesData); } set { trianglesData = Copy (value); } }

		// Slab test against the vertices' box, computed again only when the vertices change.
		internal bool BoundsMayBeHit (Vector3 origin, Vector3 direction)
		{
			if (boundsOf != verticesData) {
				boundsOf = verticesData;
				boundsMin = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
				boundsMax = new Vector3 (float.MinValue, float.MinValue, float.MinValue);
				foreach (Vector3 v in verticesData) {
					boundsMin = new Vector3 (Mathf.Min (boundsMin.x, v.x), Mathf.Min (boundsMin.y, v.y), Mathf.Min (boundsMin.z, v.z));
					boundsMax = new Vector3 (Mathf.Max (boundsMax.x, v.x), Mathf.Max (boundsMax.y, v.y), Mathf.Max (boundsMax.z, v.z));
				}
			}
			float enter = 0f, exit = float.PositiveInfinity;
			return Slab (origin.x, direction.x, boundsMin.x, boundsMax.x, ref enter, ref exit)
				&& Slab (origin.y, direction.y, boundsMin.y, boundsMax.y, ref enter, ref exit)
				&& Slab (origin.z, direction.z, boundsMin.z, boundsMax.z, ref enter, ref exit);
		}

		static bool Slab (float o, float d, float min, float max, ref float enter, ref float exit)
		{
			const float margin = 1e-4f;
			if (d > -1e-12f && d < 1e-12f)
				return o >= min - margin && o <= max + margin;
			float t1 = (min - margin - o) / d, t2 = (max + margin - o) / d;
			enter = Mathf.Max (enter, Mathf.Min (t1, t2));
			exit = Mathf.Min (exit, Mathf.Max (t1, t2));
			return enter <= exit;
		}

		static T[] Copy<T> (T[] source)
		{
			return source == null ? new T[0] : (T[])source.Clone ();
		}

		internal Mesh Duplicate ()
		{
			var copy = new Mesh ();
			copy.name = name + " Instance";
			copy.verticesData = verticesData;
			copy.trianglesData = trianglesData;
			copy.normalsData = normalsData;
			copy.colorsData = colorsData;
			copy.uvData = uvData;
			return copy;
		}
	}
}
