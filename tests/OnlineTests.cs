/*
 * Runs the game against the score server started in-process by StartServer, checking that finished
 * online games reach the online board, that the board stays empty with no server or no URL, and
 * that a signed-in user names a new player. WaitFor runs frames with short real pauses so that the
 * background requests can finish.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Issue 6: online scores and sign-in.
public class OnlineTests : GameTest
{
	[Fact]
	public void GameFinishedOnlineStandsOnTheOnlineBoard ()
	{
		Open (StartServer ());
		StartGame ();
		Tap (FindPair ());
		EndGame ();
		Tap ("button 1");
		Tap ("button 22");
		Tap ("button 11");
		StartGame ();
		ClearField ();
		EndGame ();
		// The upload and the board's reload happen in the background, so up to ten game seconds
		// are allowed.
		Assert.True (WaitFor (() => Game.OnlineBoard[30].name == "Player Name", 10f));
		Assert.Equal (Game.LocalBoard[30].score, Game.OnlineBoard[30].score);
		// the first game, played with online off, was not sent
		Assert.Equal ("", Game.OnlineBoard[31].name);
		Assert.Equal (Game.LocalBoard[90].besttime, Game.OnlineBoard[90].besttime);
		Assert.True (Game.OnlineBoard[90].besttime > 0f);
		Tap ("button 2");
		Tap ("quad 17");
		Assert.Equal ("Online", Text (10));
		Assert.StartsWith ("Player Name |  |", Text (16));
	}

	[Fact]
	public void OnlineBoardStaysEmptyWithoutAServer ()
	{
		// No URL at all, and a free port with nothing listening.
		foreach (string url in new[] { null, "http://127.0.0.1:" + FreePort () + "/" }) {
			Open (url);
			WaitFor (() => false, 1f);
			Assert.All (Game.OnlineBoard, e => Assert.True (string.IsNullOrEmpty (e.name)));
			Tap ("button 2");
			Tap ("quad 17");
			Assert.Equal ("Online", Text (10));
			Assert.Equal ("", Text (16).Replace ("|", "").Trim ());
			Assert.StartsWith ("0 | 0 |", Text (17));
			Tap ("button 25");
			StartGame ();
			Assert.Equal (40, Field ().Count);
		}
	}

	[Fact]
	public void SignedInUserNamesANewPlayer ()
	{
		Environment.SetEnvironmentVariable ("UNITY_SOCIAL_USER", "Kaori");
		Open ();
		Wait (0.1f);
		Assert.True (Game.GameCenterAuth);
		Assert.Equal ("Kaori", Game.playerName);
		Tap ("button 1");
		Assert.Contains ("| Kaori |", Text (0));
		// a player who has a name keeps it
		Environment.SetEnvironmentVariable ("UNITY_SOCIAL_USER", "Other");
		Open ();
		Wait (0.1f);
		Assert.Equal ("Kaori", Game.playerName);
		Environment.SetEnvironmentVariable ("UNITY_SOCIAL_USER", null);
		// Deleting the saved preferences makes the next start a new player again, now without a
		// signed-in user.
		File.Delete (Path.Combine (Data, "PlayerPrefs.txt"));
		Open ();
		Wait (0.1f);
		Assert.False (Game.GameCenterAuth);
		Assert.Equal ("Player Name", Game.playerName);
	}
}
