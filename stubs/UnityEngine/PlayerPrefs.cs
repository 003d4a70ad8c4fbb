// Stand-in for Unity 4's UnityEngine: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.txt (one "type<TAB>key<TAB>value" a line).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values {
			get {
				if (values == null)
					values = Load ();
				return values;
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return Values.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0f)
		{
			return Values.TryGetValue (key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return Values.TryGetValue (key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Values [key] = value;
		}

		public static void SetFloat (string key, float value)
		{
			Values [key] = value;
		}

		public static void SetString (string key, string value)
		{
			Values [key] = value ?? "";
		}

		public static bool HasKey (string key)
		{
			return Values.ContainsKey (key);
		}

		public static void Save ()
		{
			if (values == null)
				return;
			var lines = new List<string> ();
			foreach (var pair in values) {
				string type, text;
				if (pair.Value is int i) {
					type = "int";
					text = i.ToString (CultureInfo.InvariantCulture);
				} else if (pair.Value is float f) {
					type = "float";
					text = f.ToString ("R", CultureInfo.InvariantCulture);
				} else {
					type = "string";
					text = (string)pair.Value;
				}
				lines.Add (type + "\t" + Escape (pair.Key) + "\t" + Escape (text));
			}
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllLines (FilePath, lines);
		}

		internal static void Reset ()
		{
			values = null;
		}

		static Dictionary<string, object> Load ()
		{
			var loaded = new Dictionary<string, object> ();
			if (!File.Exists (FilePath))
				return loaded;
			foreach (string line in File.ReadAllLines (FilePath)) {
				string[] parts = line.Split ('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape (parts [1]), text = Unescape (parts [2]);
				if (parts [0] == "int" && int.TryParse (text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
					loaded [key] = i;
				else if (parts [0] == "float" && float.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
					loaded [key] = f;
				else if (parts [0] == "string")
					loaded [key] = text;
			}
			return loaded;
		}

		static string Escape (string s)
		{
			return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r");
		}

		static string Unescape (string s)
		{
			var sb = new StringBuilder ();
			for (int i = 0; i < s.Length; i++) {
				if (s [i] != '\\' || i + 1 == s.Length) {
					sb.Append (s [i]);
					continue;
				}
				char c = s [++i];
				sb.Append (c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString ();
		}
	}
}
