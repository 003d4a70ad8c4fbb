using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts as a new player would: a fresh data folder, no signed-in user, the scene built and one frame run.
public abstract class GameTest : IDisposable
{
	protected readonly string Data = Directory.CreateTempSubdirectory ("squards-").FullName;

	protected GameTest ()
	{
		Environment.SetEnvironmentVariable ("UNITY_SOCIAL_USER", null);
		Open ();
	}

	public void Dispose ()
	{
		Directory.Delete (Data, true);
	}

	// Starts the player anew on the same data, as Program.Main does.
	protected void Open (string scoresURL = null)
	{
		Environment.SetEnvironmentVariable ("UNITY_DATA_PATH", Data);
		Engine.Clear ();
		Scene.Build (scoresURL);
		Engine.Frame (1f / 60f);
	}

	protected static MainRoutine Game { get { return GameObject.Find ("Game").GetComponent<MainRoutine> (); } }
	protected static MenuLayer Menu { get { return GameObject.Find ("GUI Camera").GetComponent<MenuLayer> (); } }

	protected static void Run (string command)
	{
		Assert.True (Program.Run (command), command);
	}

	protected static void Wait (float seconds)
	{
		Run ("wait " + seconds.ToString (CultureInfo.InvariantCulture));
	}

	// What Look prints after "text N at X,Y ", or null when the text is not shown.
	protected static string Text (int i)
	{
		Match m = Regex.Match (Look.Screen (), "^text " + i + " at \\S+ (.*)$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	// Where Look lists a thing once it has come to rest, as a player waits for a sliding button.
	protected static Vector2 Where (string thing)
	{
		Vector3 last = new Vector3 (-999f, -999f, 0f);
		for (int frame = 0; frame < 120; frame++) {
			Match m = Regex.Match (Look.Screen (), "^" + thing + " at (-?\\d+),(-?\\d+)", RegexOptions.Multiline);
			if (m.Success) {
				Vector3 p = new Vector3 (int.Parse (m.Groups[1].Value), int.Parse (m.Groups[2].Value), 0f);
				if (Vector3.Distance (p, last) < 3f)
					return p;
				last = p;
			}
			Engine.Frame (1f / 60f);
		}
		throw new Xunit.Sdk.XunitException (thing + " is not on the screen:\n" + Look.Screen ());
	}

	// Taps what Look lists: "button 7", "quad 15", "bonus swap".
	protected static void Tap (string thing)
	{
		Tap (Where (thing));
	}

	protected static void Tap (Vector2 pixel)
	{
		Run (string.Format (CultureInfo.InvariantCulture, "tap {0} {1}", pixel.x, pixel.y));
	}

	protected static void Tap (sq_logic squard)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (squard.transform.position);
		Tap (new Vector2 (p.x, p.y));
	}

	protected static void Tap (sq_logic[] pair)
	{
		Tap (pair[0]);
		Tap (pair[1]);
	}

	// Taps the options' name field and types into it.
	protected static void TypeName (string typed)
	{
		Match field = Regex.Match (Look.Screen (), @"^field \(([\d.]+), ([\d.]+), ([\d.]+), ([\d.]+)\)", RegexOptions.Multiline);
		float[] r = Enumerable.Range (1, 4).Select (i => float.Parse (field.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray ();
		Tap (new Vector2 (r[0] + r[2] / 2, UnityEngine.Screen.height - r[1] - r[3] / 2));
		Run ("type " + typed);
	}

	protected static void StartGame (bool timed = false)
	{
		Game.optionTutorial = false;
		Tap (timed ? "quad 15" : "quad 16");
		// the game's buttons take their taps once they have slid in
		Wait (1);
		for (int i = 0; i < 20 && !Game.SquardsReady (); i++)
			Wait (0.25f);
		Assert.True (Game.SquardsReady ());
	}

	// Ends the game with the exit button and goes back to the menu from the results.
	protected static void EndGame ()
	{
		Tap ("button 6");
		Wait (1);
		Tap ("quad 23");
		Wait (1);
	}

	protected static List<sq_logic> Field ()
	{
		return UnityEngine.Object.FindObjectsOfType<sq_logic> ().Where (q => q.status != 1 && q.status != 2 && !q.isOptions).ToList ();
	}

	protected static sq_logic At (int x, int y)
	{
		return Field ().Single (q => q.fieldpos_x == x && q.fieldpos_y == y);
	}

	// Two of one symbol in one row or column; blocked: with squards between them, else with none.
	protected static sq_logic[] FindPair (bool blocked = false)
	{
		List<sq_logic> field = Field ();
		foreach (sq_logic a in field)
			foreach (sq_logic b in field)
				if (a != b && a.sqType == b.sqType && (a.fieldpos_x == b.fieldpos_x || a.fieldpos_y == b.fieldpos_y)
					&& field.Any (c => Between (c, a, b)) == blocked)
					return new[] { a, b };
		return null;
	}

	static bool Between (sq_logic c, sq_logic a, sq_logic b)
	{
		if (a.fieldpos_x == b.fieldpos_x)
			return c.fieldpos_x == a.fieldpos_x && (c.fieldpos_y - a.fieldpos_y) * (c.fieldpos_y - b.fieldpos_y) < 0;
		return c.fieldpos_y == a.fieldpos_y && (c.fieldpos_x - a.fieldpos_x) * (c.fieldpos_x - b.fieldpos_x) < 0;
	}

	// Gives the field side-by-side pairs, so that all twenty can go one after another.
	protected static List<sq_logic[]> Arrange ()
	{
		List<sq_logic> field = Field ().OrderBy (q => q.fieldpos_y).ThenBy (q => q.fieldpos_x).ToList ();
		foreach (sq_logic q in field)
			q.sqType = (q.fieldpos_x / 2 + q.fieldpos_y) % 4;
		return Enumerable.Range (0, field.Count / 2).Select (i => new[] { field[2 * i], field[2 * i + 1] }).ToList ();
	}

	// Clears the field through the game's own TakeSquard, without the taps' frames.
	protected static void ClearField ()
	{
		foreach (sq_logic[] pair in Arrange ()) {
			Game.TakeSquard (pair[0].gameObject);
			Game.TakeSquard (pair[1].gameObject);
		}
		Engine.Frame (1f / 60f);
	}

	protected static int FreePort ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		return port;
	}

	// The score server stand-in's own Main, listening on a thread of its own until the test run ends.
	protected static string StartServer ()
	{
		string url = "http://127.0.0.1:" + FreePort () + "/";
		Thread server = new Thread (() => typeof (ScoreServer.Boards).Assembly.EntryPoint.Invoke (null, new object[] { new[] { url } }));
		server.IsBackground = true;
		server.Start ();
		using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient ())
			for (int i = 0; i < 50; i++)
				try {
					client.GetStringAsync (url).Wait ();
					return url;
				} catch (AggregateException) {
					Thread.Sleep (100);
				}
		throw new TimeoutException (url);
	}

	// Runs frames until done, at most the given game seconds; a short real pause a frame lets a WWW finish meanwhile.
	protected static bool WaitFor (Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done (); i++) {
			Engine.Frame (1f / 60f);
			Thread.Sleep (2);
		}
		return done ();
	}

	// The player as a process, for the options PolyScript2 reads from the command line.
	protected string Player (string options, params string[] commands)
	{
		ProcessStartInfo start = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "player.dll") + "\" " + options);
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.Environment["UNITY_DATA_PATH"] = Path.Combine (Data, "process");
		start.Environment.Remove ("UNITY_SOCIAL_USER");
		using (Process player = Process.Start (start)) {
			player.StandardInput.Write (string.Join ("\n", commands) + "\n");
			player.StandardInput.Close ();
			string output = player.StandardOutput.ReadToEnd ();
			Assert.True (player.WaitForExit (60000));
			return output;
		}
	}
}
