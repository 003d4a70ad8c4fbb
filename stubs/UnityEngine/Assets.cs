// Stand-in for Unity 4's UnityEngine: the assets scripts hold — Material, Texture, Font.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Material : Object {
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();
		readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2> ();

		internal Material ()
		{
			color = Color.white;
		}

		public Color color { get; set; }
		public Texture mainTexture { get; set; }

		public void SetFloat (string propertyName, float value)
		{
			// Only stored here and never read, whereas Unity passes these values to the shader.
			floats [propertyName] = value;
		}

		public void SetTextureOffset (string propertyName, Vector2 offset)
		{
			textureOffsets [propertyName] = offset;
		}

		internal Material Duplicate ()
		{
			var copy = new Material ();
			copy.name = name + " (Instance)";
			copy.color = color;
			copy.mainTexture = mainTexture;
			foreach (var pair in floats)
				copy.floats [pair.Key] = pair.Value;
			foreach (var pair in textureOffsets)
				copy.textureOffsets [pair.Key] = pair.Value;
			return copy;
		}
	}

	public class Texture : Object {
	}

	public sealed class Font : Object {
	}
}
