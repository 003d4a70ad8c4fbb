// Stand-in for Unity 4's UnityEngine: Application, SystemLanguage and QualitySettings.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable ("UNITY_DATA_PATH");
				if (!string.IsNullOrEmpty (path))
					return path;
				return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Squards");
			}
		}

		public static SystemLanguage systemLanguage {
			get {
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture && culture.Parent != culture)
					culture = culture.Parent;
				string language = culture.EnglishName.Split (' ', '(') [0];
				SystemLanguage result;
				// A language that does not parse gives English here, whereas Unity gives
				// SystemLanguage.Unknown.
				return Enum.TryParse (language, out result) && result != SystemLanguage.Unknown ? result : SystemLanguage.English;
			}
		}

		// Unity writes PlayerPrefs out when the application quits.
		public static void Quit ()
		{
			PlayerPrefs.Save ();
			Engine.QuitRequested = true;
		}

		public static void OpenURL (string url)
		{
			// Only printed here, whereas Unity opens the address in a browser.
			Console.WriteLine ("OpenURL " + url);
		}
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
		Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		Unknown
	}

	public static class QualitySettings {
		const int level = 5;
		const int defaultAntiAliasing = 2;

		public static string[] names { get { return new [] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int antiAliasing { get; set; } = defaultAntiAliasing;

		public static int GetQualityLevel ()
		{
			// Fixed at 5 here, whereas Unity returns the currently set level.
			return level;
		}

		internal static void Reset ()
		{
			antiAliasing = defaultAntiAliasing;
		}
	}
}
