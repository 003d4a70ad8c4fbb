using System;
using System.Globalization;
using UnityEngine;

// The host: builds the scene and runs the engine on commands read from standard input.
// The game's own options (-gloomy, -960 … -2048) stay in the command line, where PolyScript2 reads them.
public static class Program
{
	const float Step = 1f / 60f;

	static void Main (string[] args)
	{
		string scoresURL = null;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "-scores") scoresURL = args[i + 1];

		Engine.Clear ();
		Scene.Build (scoresURL);
		Engine.Frame (Step);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line.Length == 0 || line.StartsWith ("#")) continue;
			if (!Run (line)) Console.WriteLine ("unknown command: " + line);
		}
	}

	// One command line; false when it is not one.
	public static bool Run (string line)
	{
		string[] words = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float a, b;
		switch (words[0]) {
		case "wait":
			if (words.Length != 2 || !Number (words[1], out a)) return false;
			for (int frames = Mathf.RoundToInt (a * 60f); frames > 0 && !Engine.QuitRequested; frames--)
				Engine.Frame (Step);
			return true;
		case "tap":
			if (words.Length != 3 || !Number (words[1], out a) || !Number (words[2], out b)) return false;
			Engine.SetMouse (a, b, true);
			Engine.Frame (Step);
			Engine.SetMouse (a, b, false);
			if (!Engine.QuitRequested) Engine.Frame (Step);
			return true;
		case "type":
			// A line can't carry a backspace, so "\b" stands for one.
			Engine.Type (line.Substring (4).TrimStart ().Replace ("\\b", "\b"));
			Engine.Frame (Step);
			return true;
		case "look":
			if (words.Length != 1) return false;
			Console.Write (Look.Screen ());
			return true;
		}
		return false;
	}

	static bool Number (string word, out float value)
	{
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
