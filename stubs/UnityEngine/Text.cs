// Stand-in for Unity 4's UnityEngine: GUIText (placed by its transform's position as a viewport point) and TextMesh.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GUIText : Behaviour {
		Material materialValue;

		public string text { get; set; } = "";
		public Font font { get; set; }
		public Vector2 pixelOffset { get; set; }
		public float lineSpacing { get; set; } = 1f;

		public Material material {
			get {
				if (materialValue == null)
					materialValue = new Material ();
				return materialValue;
			}
			set { materialValue = value; }
		}

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom (source, map);
			var g = (GUIText)source;
			text = g.text;
			font = g.font;
			pixelOffset = g.pixelOffset;
			lineSpacing = g.lineSpacing;
			materialValue = g.materialValue;
		}
	}

	public sealed class TextMesh : Component {
		public string text { get; set; } = "";

		internal override void CopyFrom (Component source, Dictionary<Object, Object> map)
		{
			text = ((TextMesh)source).text;
		}
	}
}
