// Stand-in for the game's online score server: the boards in memory, over HTTP on a loopback address.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace ScoreServer
{
	// The 120 rows in MainRoutine.LocalBoard's order: chance * 10 + (timed ? 0 : 1) * 30 + sort * 60 + rank,
	// sort 0 by score (highest first), sort 1 by best time (shortest first).
	public class Boards
	{
		public readonly MainRoutine.ScoreEntry[] Board = new MainRoutine.ScoreEntry[120];

		public void Insert (string name, int score, float besttime, int chance, bool timed)
		{
			MainRoutine.ScoreEntry game = new MainRoutine.ScoreEntry { name = name, score = score, besttime = besttime };
			int start = chance * 10 + (timed ? 0 : 1) * 30;
			MainRoutine.InsertScore (Board, start, game, false);
			// Only a game that cleared a level has a best time.
			if (besttime > 0f) MainRoutine.InsertScore (Board, start + 60, game, true);
		}

		// One row a line: name, score and best time separated by tabs.
		public string Text ()
		{
			StringBuilder text = new StringBuilder ();
			foreach (MainRoutine.ScoreEntry row in Board)
				text.Append (row.name ?? "").Append ('\t')
					.Append (row.score.ToString (CultureInfo.InvariantCulture)).Append ('\t')
					.Append (row.besttime.ToString (CultureInfo.InvariantCulture)).Append ('\n');
			return text.ToString ();
		}
	}

	static class Program
	{
		static int Main (string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
			Uri address = new Uri (prefix);
			if (!address.IsLoopback) {
				Console.Error.WriteLine ("the score server stand-in listens on loopback addresses only: " + prefix);
				return 2;
			}
			Boards boards = new Boards ();
			HttpListener listener = new HttpListener ();
			listener.Prefixes.Add (prefix);
			listener.Start ();
			Console.WriteLine ("score server stand-in listening on " + prefix);
			while (true) {
				HttpListenerContext context = listener.GetContext ();
				string answer;
				context.Response.StatusCode = Serve (boards, context.Request, out answer);
				byte[] body = Encoding.UTF8.GetBytes (answer);
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.OutputStream.Write (body, 0, body.Length);
				context.Response.Close ();
			}
		}

		static int Serve (Boards boards, HttpListenerRequest request, out string answer)
		{
			if (request.HttpMethod == "GET") {
				answer = boards.Text ();
				return 200;
			}
			answer = "bad request\n";
			if (request.HttpMethod != "POST") return 405;
			string body;
			using (StreamReader reader = new StreamReader (request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd ();
			var form = HttpUtility.ParseQueryString (body);
			int score, chance;
			float besttime;
			string name = form["name"], timed = form["timed"];
			if (name == null || timed == null
				|| !int.TryParse (form["score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)
				|| !float.TryParse (form["besttime"], NumberStyles.Float, CultureInfo.InvariantCulture, out besttime)
				|| !int.TryParse (form["chance"], NumberStyles.Integer, CultureInfo.InvariantCulture, out chance)
				|| chance < 0 || chance > 2)
				return 400;
			// Tabs and line breaks would break the board's lines.
			name = name.Replace ('\t', ' ').Replace ('\n', ' ').Replace ('\r', ' ');
			boards.Insert (name, score, besttime, chance, timed == "1" || timed.ToLowerInvariant () == "true");
			answer = "OK\n";
			return 200;
		}
	}
}
