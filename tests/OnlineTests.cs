using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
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
		File.Delete (Path.Combine (Data, "PlayerPrefs.txt"));
		Open ();
		Wait (0.1f);
		Assert.False (Game.GameCenterAuth);
		Assert.Equal ("Player Name", Game.playerName);
	}

	[Fact]
	public async Task ScoreServerKeepsTenBestByScoreAndByTime ()
	{
		string url = StartServer ();
		using (HttpClient client = new HttpClient ()) {
			Func<string, int, string, int, Task<HttpResponseMessage>> post = (name, score, time, chance) => client.PostAsync (url, new FormUrlEncodedContent (
				new Dictionary<string, string> { { "name", name }, { "score", score.ToString () }, { "besttime", time }, { "chance", chance.ToString () }, { "timed", "0" } }));
			for (int i = 1; i <= 12; i++)
				Assert.Equal (HttpStatusCode.OK, (await post ("p" + i, i * 10, i % 4 == 0 ? "0" : (100 - i) + ".5", 1)).StatusCode);
			Assert.Equal (HttpStatusCode.BadRequest, (await post ("bad", 5, "x", 1)).StatusCode);
			Assert.Equal (HttpStatusCode.BadRequest, (await post ("bad", 5, "1", 3)).StatusCode);
			string[][] rows = (await client.GetStringAsync (url)).Split ('\n').Select (r => r.Split ('\t')).ToArray ();
			Assert.Equal (121, rows.Length);
			// chance 1 untimed: by score from row 40, by time from row 100; a game without a best time stays off the time board
			Assert.Equal (Enumerable.Range (3, 10).Reverse ().Select (i => "p" + i), rows.Skip (40).Take (10).Select (r => r[0]));
			Assert.Equal (new[] { "p11", "p10", "p9", "p7", "p6", "p5", "p3", "p2", "p1", "" }, rows.Skip (100).Take (10).Select (r => r[0]));
			Assert.Equal (new[] { "120", "89.5" }, new[] { rows[40][1], rows[100][2] });
			Assert.All (rows.Take (120).Where ((r, i) => i / 10 != 4 && i / 10 != 10), r => Assert.Equal ("", r[0]));
		}
	}
}
