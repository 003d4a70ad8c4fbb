/*
 * Drives the game as a player would, through the GameTest helpers: Wait advances time, Tap presses
 * a named button or quad or a screen point, and Look.Screen and Text read back what is drawn.
 * Tests check both the screen and fields such as Game.gameState after each tap. Some tests reach
 * private state by reflection or capture Console output to see effects the screen does not show.
 * The last two tests run a separate player process with flags and a step script, then read its
 * printed output.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 5: the scene and the start, as a player meets them.
public class PlayerTests : GameTest
{
	[Fact]
	public void MenuListsItsButtonsAndTheTitleBobs ()
	{
		// After a second every listed thing must have a screen line of the form "name at x,y" with
		// whole, possibly negative, coordinates.
		Wait (1);
		string screen = Look.Screen ();
		Assert.All (new[] { "button 0", "button 1", "button 2", "button 28", "button 29", "quad 15", "quad 16" },
			thing => Assert.Matches ("(?m)^" + thing + " at -?\\d+,-?\\d+$", screen));
		Assert.Equal (new[] { "Start", "Zen mode" }, new[] { Text (8), Text (9) });
		// Snapshots the y of GUIQuads 8 through 14 (seven letters); after 0.3 s every one must
		// differ, so any letter standing still fails.
		float[] letters = Enumerable.Range (8, 7).Select (i => Menu.GUIQuads[i].menuPosition.y).ToArray ();
		Wait (0.3f);
		Assert.All (Enumerable.Range (8, 7), i => Assert.NotEqual (letters[i - 8], Menu.GUIQuads[i].menuPosition.y));
		Tap ("button 2");
		Assert.Equal (3, Game.gameState);
	}

	[Fact]
	public void ATapAsTheScreenChangesHitsNoButtonSlidingAway ()
	{
		// The position is taken before the screen changes, so the second tap lands where quit was,
		// not where it ends up.
		Vector2 quit = Where ("button 0");
		Tap ("button 1");
		// the options' back button is on its way to where quit is leaving from
		Tap (quit);
		// Neither quit fires nor does the screen leave options, which is gameState 2.
		Assert.False (Engine.QuitRequested);
		Assert.Equal (2, Game.gameState);
	}

	[Fact]
	public void OptionsSetEachChoiceAndTakeAName ()
	{
		Tap ("button 1");
		// Exactly five isOptions examples are expected; their sqType values are snapshotted to
		// compare after button 15.
		sq_logic[] examples = UnityEngine.Object.FindObjectsOfType<sq_logic> ().Where (q => q.isOptions).ToArray ();
		Assert.Equal (5, examples.Length);
		int[] symbols = examples.Select (q => q.sqType).ToArray ();
		Tap ("button 15");
		Wait (3);
		Assert.NotEqual (symbols, examples.Select (q => q.sqType));
		// Assert.Same checks that each texture is the very object in Setting[1], not an equal
		// copy.
		Assert.All (examples, q => Assert.Same (q.Setting[1], q.renderer.material.mainTexture));
		Tap ("button 13");
		Assert.StartsWith ("Normal", Text (0));
		// Button 19 steps the background through Rainbow, Random and Off in that order.
		foreach (string background in new[] { "Rainbow", "Random", "Off" }) {
			Tap ("button 19");
			Assert.Contains (background, Text (0));
		}
		// Button 18 steps the other way: from Off it goes back to Random.
		Tap ("button 18");
		Assert.Contains ("Random", Text (0));
		Tap ("button 22");
		Tap ("button 23");
		Tap ("button 24");
		Assert.Equal ((true, true, false), (Game.optionOnline, Game.optionReset, Game.optionTutorial));
		TypeName ("Kim");
		// Typed letters are appended to the existing name text instead of replacing it.
		Assert.Equal ("Player NameKim", Game.playerName);
		Assert.Contains ("| Player NameKim |", Text (0));
		// Fourteen backspaces clear it: the 11 characters of "Player Name" plus the 3 typed.
		Run ("type " + string.Concat (Enumerable.Repeat ("\\b", 14)));
		Assert.Equal ("", Game.playerName);
		// Leaving with an empty name restores the default name and returns to gameState 0.
		Tap ("button 11");
		Assert.Equal ("Player Name", Game.playerName);
		Assert.Equal (0, Game.gameState);
	}

	[Fact]
	public void ScoresScreenSwitchesBoardChanceModeAndSort ()
	{
		// The two entries differ in both score and time, so the score and time sorts give opposite
		// orders.
		foreach (var (name, score, time) in new[] { ("Ada", 100, 50f), ("Bea", 50, 20f) }) {
			Game.playerName = name;
			Game.bestTime = time;
			Game.InsertLocalScores (score);
		}
		Tap ("button 2");
		Assert.Equal (new[] { "Local", "Easy", "Zen" }, new[] { Text (10), Text (11), Text (12) });
		Assert.StartsWith ("Ada | Bea |", Text (16));
		// quad 22 sorts by time, so the 20 s entry comes first; quad 21 sorts by score again.
		Tap ("quad 22");
		Assert.StartsWith ("Bea | Ada |", Text (16));
		Assert.StartsWith ("20.000 | 50.000 |", Text (18));
		Tap ("quad 21");
		Assert.StartsWith ("Ada | Bea |", Text (16));
		Tap ("quad 18");
		Assert.Equal ("Timed", Text (12));
		// The Timed board has no entries, so its rows are blank between separators.
		Assert.StartsWith (" |  |", Text (16));
		Tap ("button 27");
		Assert.Equal ("Normal", Text (11));
		Tap ("quad 17");
		Assert.Equal ("Online", Text (10));
		Tap ("button 25");
		Assert.Equal (0, Game.gameState);
	}

	[Fact]
	public void AboutShowsOldSchoolAfterFiveMinutesAndTheAddressOpens ()
	{
		Tap ("button 29");
		Assert.StartsWith ("Squards", Text (27));
		// five minutes there, as the player's clock counts them
		typeof (MenuLayer).GetField ("oldschooltimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (Menu, 298f);
		Wait (1);
		// before five minutes the switch is held where it slides in from, and takes no tap
		Assert.DoesNotMatch ("(?m)^button 36 ", Look.Screen ());
		Wait (2);
		Assert.InRange (Where ("button 36").x, 0, 1024);
		Tap ("button 36");
		Assert.True (Game.optionOldSchool);
		Tap ("button 31");
		// The link is seen only as console output; Console.Out is restored in finally even if the
		// tap throws.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter ();
		Console.SetOut (printed);
		try {
			Tap ("quad 56");
		} finally {
			Console.SetOut (console);
		}
		Assert.Contains ("OpenURL http://squards.example/", printed.ToString ());
		Tap ("button 0");
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void BackgroundTilesFlipAndTheBlockTurns ()
	{
		StartGame ();
		Mesh mesh = GameObject.Find ("Background").GetComponent<MeshFilter> ().sharedMesh;
		Vector3[] tiles = mesh.vertices;
		Tap (new Vector2 (512, 700));
		// A tap on the background counts toward achievement index 10.
		Assert.Equal (1, Game.AchievementCounter[10]);
		Wait (0.5f);
		Assert.NotEqual (tiles, mesh.vertices);
		Wait (1);
		// A second snapshot, taken with no tap since, shows the tiles keep changing.
		tiles = mesh.vertices;
		Wait (6);
		Assert.NotEqual (tiles, mesh.vertices);
		Transform block = GameObject.Find ("Block").transform;
		Quaternion turn = block.rotation;
		// Projects the block's world position to screen pixels so the tap lands on it.
		Vector3 p = Camera.main.WorldToScreenPoint (block.position);
		Tap (new Vector2 (p.x, p.y));
		Wait (0.5f);
		Assert.NotEqual (turn, block.rotation);
	}

	[Fact]
	public void NoticesStackFromTheBottomAndLeaveAfterFiveSeconds ()
	{
		// Setting counters 0 to 2 to their first limit makes three notices due at once.
		for (int i = 0; i < 3; i++)
			Game.AchievementCounter[i] = Game._Achievement.AchievementLimit[i, 0];
		// Reads the y coordinate from the screen line of text i.
		Func<int, int> y = i => int.Parse (Regex.Match (Look.Screen (), "(?m)^text " + i + " at -?\\d+,(-?\\d+)").Groups[1].Value);
		Engine.Frame (1f / 60f);
		Assert.InRange (y (28), 0, 100);
		Wait (1);
		Assert.True (y (28) > y (29) && y (29) > y (30));
		Assert.Equal (new[] { "Pair Hunter", "Regular", "Climber" }, Enumerable.Range (28, 3).Select (Text));
		// About 4 s in the notices remain; by about 7 s all three are gone.
		Wait (3);
		Assert.NotNull (Text (28));
		Wait (3);
		Assert.All (Enumerable.Range (28, 3), i => Assert.Null (Text (i)));
	}

	[Fact]
	public void DeskComesDownForAGameAndGoesBackUp ()
	{
		Transform desk = GameObject.Find ("PlayDesk").transform;
		// Precision 1 compares to one decimal place.
		Assert.Equal (8f, desk.position.y, 1);
		StartGame ();
		Wait (2);
		Assert.Equal (-3f, desk.position.y, 1);
		EndGame ();
		Wait (2);
		Assert.Equal (8f, desk.position.y, 1);
	}

	// Taps here and gives the same tap for the player process, whose screen is laid out alike.
	static string Step (string thing)
	{
		Vector2 p = Where (thing);
		Tap (p);
		return "tap " + p.x + " " + p.y;
	}

	[Fact]
	public void GloomyGivesAFlatBackgroundAndHidesItsChoice ()
	{
		// Each Step also taps locally, so the next Where reads positions from a local screen in
		// the same state.
		string output = Player ("-gloomy", "wait 1", Step ("button 1"), "wait 1", "look", Step ("button 24"), Step ("button 11"), "wait 1",
			Step ("quad 16"), "wait 2", "tap 512 700", Step ("button 6"), "wait 1", Step ("quad 23"), "wait 1",
			Step ("button 28"), "wait 1", Step ("button 33"), "wait 0.5", Step ("button 33"), "wait 0.5", "look");
		Assert.Contains ("AA x0", output);
		Assert.Contains ("| Off |", output);
		Assert.DoesNotContain ("button 18 at", output);
		Assert.Contains ("Achievements (3/4)", output);
		// no tile flipped for the tap on the background
		Assert.Matches ("text 24 at \\S+ 0/50 \\|", output);
	}

	[Fact]
	public void Hd2048StartsLargeWithHdFontsAndTheStatsLine ()
	{
		string output = Player ("-2048", "wait 1", "look");
		Assert.Contains ("screen 2048x1536", output);
		Assert.Contains ("text 8 at 384,1024 Start", output);
		Assert.Matches ("label \\(0, 0, 960, 56\\) <b>\\d+\\.\\d\\d FPS, AA x2, Preset: Fantastic, Buildinfo: \\S+ \\(sys lang: \\w+\\)</b>", output);
		// look prints no fonts: the same screen here shows them
		Engine.Clear ();
		// The scene is rebuilt locally at 2048x1536 so the font of each listed AnchoredText index
		// can be read.
		UnityEngine.Screen.SetResolution (2048, 1536, false);
		Scene.Build (null);
		Engine.Frame (1f / 60f);
		Assert.Equal (new[] { "Roboto_72", "Roboto_60", "Roboto_56", "Roboto_36" }, new[] { 8, 3, 10, 41 }.Select (i => Menu.AnchoredText[i].guiText.font.name));
	}
}
