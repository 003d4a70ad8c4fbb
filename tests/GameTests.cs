/*
 * Plays MainRoutine's game through taps, frame waits and direct changes of its clocks and
 * counters, checking scoring, the multiplier, level changes, lives, undo, hint, pause,
 * regeneration, the five bonuses and the local boards. Each fact starts from fresh data; StartGame
 * opens a normal or timed game, and Arrange or ClearField give matching pairs on demand. Clocks
 * such as gameTime, gameTimeBurst, TTRegen and gameMultiplier_left are set just short of zero so
 * that a short Wait crosses the limit. Open restarts the player on the same folder to show what is
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 3: the game itself, as MainRoutine plays it.
public class GameTests : GameTest
{
	[Fact]
	public void StartAndZenBeginGames ()
	{
		StartGame (true);
		Assert.True (Game.optionTimed);
		Assert.Equal (40, Field ().Count);
		// Texts 2 to 5 show level 1, score 0, three lives and the multiplier x1; a timed and a
		// normal game start alike.
		Assert.Equal (new[] { "1", "0", "x3", "x1" }, new[] { Text (2), Text (3), Text (4), Text (5) });
		EndGame ();
		StartGame ();
		Assert.False (Game.optionTimed);
		// In the normal game the burst clock keeps its start value of 60 s.
		Assert.Equal (60f, Game.gameTimeBurst);
		Assert.Equal (40, Field ().Count);
		Assert.Equal (new[] { "1", "0", "x3", "x1" }, new[] { Text (2), Text (3), Text (4), Text (5) });
	}

	[Fact]
	public void MatchingPairGoesAndScores ()
	{
		StartGame ();
		Tap (FindPair ());
		Assert.Equal (38, Field ().Count);
		// Each squard of the pair shows its own "+10", which together give the score of 20.
		Assert.Equal (new[] { "+10", "+10" }, Object.FindObjectsOfType<TextMesh> ().Select (t => t.text));
		Assert.Equal (20, Game.Score);
		Assert.Equal (1, Game.AchievementCounter[0]);
		Wait (1);
		Tap (FindPair ());
		Assert.Equal (2, Game.gameMultiplier);
		// At multiplier 2 the second pair is worth 2 × 10 × 2 = 40, so the score goes from 20 to
		// 60.
		Assert.Equal (60, Game.Score);
		// Reads four achievement counters in one tuple; counters 8 and 19 both follow the score of
		// 60.
		Assert.Equal ((2, 1, 60, 60), (Game.AchievementCounter[3], Game.AchievementCounter[4], Game.AchievementCounter[8], Game.AchievementCounter[19]));
		Wait (3);
		Assert.Equal ("60", Text (3));
		Assert.Equal ("x2", Text (5));
		// the multiplier lasts 10 s a pair
		Game.gameMultiplier_left = 0.01f;
		// Six frames of 1/60 s pass the 0.01 s left, so the multiplier falls back to 1.
		Wait (0.1f);
		Assert.Equal (1, Game.gameMultiplier);
	}

	[Fact]
	public void UnmatchedOrBlockedPairsStay ()
	{
		StartGame ();
		sq_logic[] blocked = FindPair (true);
		// A second tap on the same squard lets it go again.
		Tap (blocked[0]);
		Assert.True (blocked[0].isTaken);
		Tap (blocked[0]);
		Assert.False (blocked[0].isTaken);
		Tap (blocked);
		// Both squards stay, marked with status 4, because another squard stands between them.
		Assert.Equal (new[] { 4, 4 }, blocked.Select (q => q.status));
		Wait (1);
		sq_logic other = Field ().First (q => q.sqType != blocked[0].sqType);
		// Two different symbols are refused the same way, even with nothing between them.
		Tap (new[] { blocked[0], other });
		Assert.Equal (new[] { 4, 4 }, new[] { blocked[0].status, other.status });
		Wait (1);
		Assert.Equal (40, Field ().Count);
		// A second later the refused squards are back to status 0 and the score is still 0.
		Assert.True (Field ().All (q => q.status == 0 && !q.isTaken));
		Assert.Equal (0, Game.Score);
	}

	[Fact]
	public void ClearingTheFieldStartsLevelTwo ()
	{
		StartGame ();
		// Arrange retypes the field into side-by-side pairs, so each pair matches and nothing
		// blocks it; all twenty clear the field.
		foreach (sq_logic[] pair in Arrange ())
			Tap (pair);
		Assert.Equal (2, Game.level);
		// Level 2 gets 120 s, down from the 180 s of level 1.
		Assert.Equal (120f, Game.gameTimeLimit);
		Assert.Equal (0f, Game.gameTime, 1);
		Assert.Equal (1, Game.AchievementCounter[2]);
		Wait (2);
		Assert.Equal (40, Field ().Count);
		Assert.Equal ("2", Text (2));
		Assert.Contains ("Level 2", Look.Screen ());
	}

	[Fact]
	public void LevelClockCostsALifeAndANewField ()
	{
		StartGame ();
		sq_logic[] before = Field ().ToArray ();
		// Set 0.05 s short of the limit, so the 0.1 s wait runs the level clock out.
		Game.gameTime = Game.gameTimeLimit - 0.05f;
		Wait (0.1f);
		Assert.Equal (2, Game.gameLives);
		Assert.Equal (1, Game.AchievementCounter[9]);
		// Each old squard is either destroyed, which Unity's equality reports as null, or leaving
		// with status 1 or 2, which Field leaves out.
		Assert.True (before.All (q => q == null || q.status == 1 || q.status == 2));
		Wait (2);
		Assert.Equal (40, Field ().Count);
		Assert.Equal ("x2", Text (4));
		Assert.Contains ("Time is up: a life lost", Look.Screen ());
		Assert.Equal (1, Game.level);
		// the last life's field stays, flipped, under the results
		Game.gameLives = 1;
		// With one life left, the next time-out ends the game instead of bringing a new field.
		Game.gameTime = Game.gameTimeLimit - 0.05f;
		before = Field ().ToArray ();
		Wait (1);
		Assert.Equal (0, Game.gameLives);
		Assert.True (before.All (q => q.status == 3));
		Assert.Equal ("Game over", Text (19));
	}

	[Fact]
	public void BurstClockEndsTimedGameWithResults ()
	{
		StartGame (true);
		float burst = Game.gameTimeBurst;
		Tap (FindPair ());
		// A pair in a timed game adds 5 s to the burst clock, less what the frames run during the
		// taps count down.
		Assert.InRange (Game.gameTimeBurst - burst, 4.9f, 5f);
		Game.gameTimeBurst = 0.05f;
		Wait (1);
		Assert.Equal (0, Game.gameLives);
		Assert.Equal ("Game over", Text (19));
		Assert.Equal ("Level | Score | Combos | Best combo | Best time | Time", Text (20));
		// Level 1, score 20, no combos, best combo x1, no level cleared so best time 00:00.00, and
		// a game time under ten seconds.
		Assert.Matches (@"^1 \| 20 \| 0 \| x1 \| 00:00\.00 \| 00:0\d\.\d\d$", Text (21));
		Assert.True (Field ().All (q => q.status == 3));
		Tap ("quad 23");
		Assert.Equal (0, Game.gameState);
	}

	[Fact]
	public void ExitButtonEndsTheGame ()
	{
		StartGame ();
		// A skip bonus is earned first, so the results can be checked to show no bonus after the
		// game ends.
		GetBonus (4);
		Tap ("button 6");
		Assert.Equal (0, Game.gameLives);
		Wait (1);
		Assert.Equal ("Game over", Text (19));
		// nothing on the results screen changes the finished game
		Tap ("button 8");
		// Score 20 and 38 squards remain from the pair GetBonus took; the undo tap changed
		// neither.
		Assert.Equal ((20, 38, false), (Game.Score, Field ().Count, Look.Screen ().Contains ("bonus skip")));
		Tap ("quad 23");
		Wait (1);
		Assert.Contains ("state menu", Look.Screen ());
		Assert.Empty (Field ());
	}

	[Fact]
	public void UndoBringsTheLastPairsBackInTurn ()
	{
		StartGame ();
		Tap (FindPair ());
		sq_logic[] pair = FindPair ();
		// Cells and symbols of the second pair, to check that undo puts the same symbols back at
		// the same cells.
		var cells = pair.Select (q => (q.fieldpos_x, q.fieldpos_y, q.sqType)).ToArray ();
		Tap (pair);
		Assert.Equal ((60, 2), (Game.Score, Game.gameMultiplier));
		Tap ("button 8");
		// Undo takes back the 40 points and the multiplier the second pair brought.
		Assert.Equal ((20, 1), (Game.Score, Game.gameMultiplier));
		Assert.Equal (1, Game.AchievementCounter[6]);
		Wait (1);
		Assert.Equal (38, Field ().Count);
		Assert.All (cells, c => Assert.Equal (c.sqType, At (c.fieldpos_x, c.fieldpos_y).sqType));
		Tap ("button 8");
		Assert.Equal (0, Game.Score);
		Wait (1);
		Assert.Equal (40, Field ().Count);
		// nothing left to undo
		Tap ("button 8");
		// The third undo did nothing, so counter 6 stays at the two undos made.
		Assert.Equal ((40, 0, 2), (Field ().Count, Game.Score, Game.AchievementCounter[6]));
	}

	[Fact]
	public void HintSpinsAMatchingPair ()
	{
		StartGame ();
		Tap ("button 9");
		// At fails unless exactly one squard stands at each hinted cell.
		sq_logic[] hinted = { At (Game.hint_x1, Game.hint_y1), At (Game.hint_x2, Game.hint_y2) };
		Assert.Equal (hinted[0].sqType, hinted[1].sqType);
		Assert.Equal (1, Game.AchievementCounter[5]);
		Quaternion[] before = hinted.Select (q => q.transform.rotation).ToArray ();
		Wait (0.3f);
		Assert.NotEqual (before, hinted.Select (q => q.transform.rotation));
		// Only the hinted pair turns; every other squard keeps its identity rotation.
		Assert.True (Field ().Except (hinted).All (q => q.transform.rotation == Quaternion.identity));
		Tap (hinted);
		Assert.Equal (20, Game.Score);
	}

	[Fact]
	public void PauseStopsTheClocksAndTheTaps ()
	{
		StartGame (true);
		Tap ("button 10");
		Assert.True (Game.isPaused);
		float time = Game.gameTime, burst = Game.gameTimeBurst;
		Wait (2);
		Tap (FindPair ());
		Assert.Equal (40, Field ().Count);
		Assert.DoesNotContain (Field (), q => q.isTaken);
		// Exact equality, as neither clock moves at all while paused.
		Assert.Equal (new[] { time, burst }, new[] { Game.gameTime, Game.gameTimeBurst });
		Tap ("button 10");
		Wait (1);
		// The second after the pause runs the clock again by nearly its full length.
		Assert.True (Game.gameTime > time + 0.9f);
		Tap (FindPair ());
		Assert.Equal (38, Field ().Count);
		// seconds played leave the pause out; the game's length does not
		Assert.InRange (Game.AchievementCounter[11], 1, 3);
		Assert.True (Game.AchievementCounter[12] >= Game.AchievementCounter[11] + 2);
	}

	[Fact]
	public void RegenerateBringsANewFieldThenWaitsThirtySeconds ()
	{
		StartGame ();
		sq_logic[] first = Field ().ToArray ();
		Tap ("button 7");
		// Regeneration waits 30 s before it can be used again, compared to one decimal.
		Assert.Equal (30f, Game.TTRegen, 1);
		Assert.Equal (1, Game.AchievementCounter[7]);
		Wait (2);
		sq_logic[] second = Field ().ToArray ();
		Assert.Equal (40, second.Length);
		// Intersect finds no shared object, so all 40 squards are new.
		Assert.Empty (second.Intersect (first));
		Tap ("button 7");
		Wait (1);
		// A second tap within the 30 s leaves the same squards in place and the counter unchanged.
		Assert.Equal (second, Field ().ToArray ());
		Assert.Equal (1, Game.AchievementCounter[7]);
		// The wait runs the 0.05 s left out, so the next tap regenerates again.
		Game.TTRegen = 0.05f;
		Wait (0.1f);
		Tap ("button 7");
		Assert.Equal (2, Game.AchievementCounter[7]);
	}

	[Fact]
	public void BonusesComeAfterTheirPairsWithANotice ()
	{
		StartGame ();
		string[] kinds = { "swap", "remove", "shuffle", "replay", "skip" };
		// Parallel to kinds: bonus k must be present from pair after[k] on, so the shuffle bonus,
		// index 2, comes with the tenth pair.
		int[] after = { 6, 8, 10, 12, 15 };
		var pairs = Arrange ();
		for (int n = 1; n <= 15; n++) {
			Tap (pairs[n - 1]);
			// One more frame so the bonus state is updated before it is read.
			Engine.Frame (1f / 60f);
			for (int k = 0; k < 5; k++) {
				Assert.Equal (n >= after[k], Game.Bonuses[k].isPresent);
				if (n == after[k])
					Assert.Contains (Game._Lang.GetText ("bonus_" + kinds[k], -1), Look.Screen ());
			}
		}
		Wait (2);
		// After 2 s all five bonus buttons are listed, one line each.
		Assert.Equal (5, Look.Screen ().Split ('\n').Count (line => line.StartsWith ("bonus ")));
	}

	// A bonus for the next pair, as if the pairs before had come.
	static void GetBonus (params int[] kinds)
	{
		// eventsLeft of 1 makes each listed bonus due on the next pair; the 3 s wait lets the
		// bonus buttons settle before they are tapped.
		foreach (int k in kinds)
			Game.Bonuses[k].eventsLeft = 1;
		Tap (FindPair ());
		Wait (3);
	}

	[Fact]
	public void SwapAndRemoveBonusesTakeTheNextTaps ()
	{
		StartGame ();
		GetBonus (0, 1);
		Tap ("bonus swap");
		Assert.Equal (1, Game.touchMode);
		// In swap mode the next two taps exchange the two squards' cells, here the first and last
		// squards of the field.
		sq_logic a = Field ().First (), b = Field ().Last ();
		var cells = (a.fieldpos_x, a.fieldpos_y, b.fieldpos_x, b.fieldpos_y);
		Tap (new[] { a, b });
		Assert.Equal (cells, (b.fieldpos_x, b.fieldpos_y, a.fieldpos_x, a.fieldpos_y));
		Assert.Equal (0, Game.touchMode);
		Wait (2);
		// Once moved, a squard stands at its cell less 3.5 in x and 1.5 in y, so cell (0,0) is at
		// (-3.5, -1.5).
		Assert.Equal (new Vector3 (b.fieldpos_x - 3.5f, b.fieldpos_y - 1.5f, 0f), b.transform.position);
		Assert.DoesNotContain ("bonus swap", Look.Screen ());
		int score = Game.Score;
		Tap ("bonus remove");
		sq_logic c = Field ().First ();
		int same = Field ().Count (q => q.sqType == c.sqType);
		Tap (c);
		// The remove bonus takes the tapped squard and one more of its symbol, and scores for
		// them.
		Assert.Equal (same - 2, Field ().Count (q => q.sqType == c.sqType));
		Assert.DoesNotContain (c, Field ());
		Assert.True (Game.Score > score);
		Wait (2);
		Assert.DoesNotContain ("bonus remove", Look.Screen ());
	}

	[Fact]
	public void ShuffleAndRevertMoveTheSquardsAroundAndBack ()
	{
		StartGame ();
		GetBonus (2, 3);
		// Each squard's cell before the shuffle, to compare after shuffle and revert.
		var cells = Field ().ToDictionary (q => q, q => (q.fieldpos_x, q.fieldpos_y));
		Tap ("bonus shuffle");
		Assert.Contains (cells, c => (c.Key.fieldpos_x, c.Key.fieldpos_y) != c.Value);
		// After the shuffle no two of the 38 squards share a cell.
		Assert.Equal (38, Field ().Select (q => (q.fieldpos_x, q.fieldpos_y)).Distinct ().Count ());
		// the pair taken for the bonuses can't come back onto cells that have moved
		Tap ("button 8");
		Assert.Equal (38, Field ().Count);
		Wait (2);
		Tap ("bonus revert");
		// Revert puts every squard back on its cell from before the shuffle.
		Assert.All (cells, c => Assert.Equal (c.Value, (c.Key.fieldpos_x, c.Key.fieldpos_y)));
		Wait (2);
		Assert.All (cells.Keys, q => Assert.Equal (new Vector3 (q.fieldpos_x - 3.5f, q.fieldpos_y - 1.5f, 0f), q.transform.position));
		Assert.DoesNotContain ("bonus revert", Look.Screen ());
	}

	[Fact]
	public void SkipBonusGoesToTheNextLevelWithALifeMore ()
	{
		StartGame ();
		GetBonus (4);
		Tap ("bonus skip");
		// Skipping goes to level 2 with its 120 s limit and raises three lives to four.
		Assert.Equal ((2, 4, 120f), (Game.level, Game.gameLives, Game.gameTimeLimit));
		Wait (2);
		Assert.Equal (40, Field ().Count);
		Assert.Contains ("Level skipped, one life more", Look.Screen ());
		Assert.DoesNotContain ("bonus skip", Look.Screen ());
	}

	static string[] Column (int text)
	{
		// Splits a text's rows, joined by " | ", into cells.
		return Text (text).Split (" | ");
	}

	[Fact]
	public void FinishedGameStandsInTheLocalBoardByScoreAndTime ()
	{
		Tap ("button 1");
		Tap ("button 13");
		Tap ("button 11");
		StartGame (true);
		// Clearing the field finishes a level, so the timed game has a best time for the time
		// board.
		ClearField ();
		Wait (2);
		int score = Game.Score;
		EndGame ();
		Tap ("button 2");
		Tap ("button 27");
		Tap ("quad 18");
		Assert.Equal (new[] { "Normal", "Timed" }, new[] { Text (11), Text (12) });
		// One game played: the first row holds the default name and the second is empty.
		Assert.Equal (new[] { "Player Name", "" }, Column (16)[..2]);
		Assert.Equal (score.ToString (), Column (17)[0]);
		// Switches to the board ordered by time; its times are shown with three decimals, as
		// bestTime formats here.
		Tap ("quad 22");
		Assert.Equal ("Player Name", Column (16)[0]);
		Assert.Equal (Game.bestTime.ToString ("0.000"), Column (18)[0]);
		Assert.NotEqual ("0.000", Column (18)[0]);
		Tap ("button 26");
		Assert.Equal ("", Column (16)[0]);
	}

	[Fact]
	public void OptionsNameCountersAndBoardOutliveTheProgram ()
	{
		// From 4, the one game played brings counter 1 to 5 and its grade to 1, as the restart
		// reads back.
		Game.AchievementCounter[1] = 4;
		Tap ("button 1");
		Tap ("button 13");
		Tap ("button 19");
		Tap ("button 22");
		Tap ("button 24");
		Tap ("button 37");
		// Eleven backspaces erase the eleven characters of "Player Name" before the new name is
		// typed.
		TypeName ("\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\bMio");
		Tap ("button 11");
		StartGame ();
		Tap (FindPair ());
		EndGame ();
		// Restarts on the same data folder, so everything asserted below was saved and loaded
		// back.
		Open ();
		// a grade reached before is not reached again
		Assert.Null (Text (28));
		MainRoutine game = Game;
		Assert.Equal ((1, 1, true, false, 0.9f), (game.optionChance, game.optionBG, game.optionOnline, game.optionTutorial, game.optionVolumeM));
		Assert.Equal ("Mio", game.playerName);
		Assert.Equal ((1, 5, 1), (game.AchievementCounter[0], game.AchievementCounter[1], game.AchievementGrade[1]));
		// optionChance is 1 here, so by the 10 × chance + 30 layout used below the normal board
		// starts at entry 40.
		Assert.Equal (("Mio", 20), (game.LocalBoard[40].name, game.LocalBoard[40].score));
	}

	[Fact]
	public void ResetScoresEmptiesTheBoardOnLeavingTheOptions ()
	{
		StartGame ();
		Tap (FindPair ());
		EndGame ();
		Assert.Equal ("Player Name", Game.LocalBoard[30].name);
		Tap ("button 1");
		Tap ("button 23");
		Assert.Equal ("Player Name", Game.LocalBoard[30].name);
		Tap ("button 11");
		// Resetting empties the board only when the options are left, and the empty board is saved
		// as well.
		Assert.All (Game.LocalBoard, e => Assert.True (string.IsNullOrEmpty (e.name)));
		Open ();
		Assert.All (Game.LocalBoard, e => Assert.True (string.IsNullOrEmpty (e.name)));
	}

	[Fact]
	public void LocalBoardsKeepTheTopTenInOrder ()
	{
		MainRoutine game = Game;
		game.optionChance = 2;
		// Chance 2, untimed, ordered by score; the board ordered by time is 60 entries further on,
		// at 110.
		int board = 2 * 10 + 30;
		int[] scores = { 200, 300, 100, 250 };
		float[] times = { 30f, 0f, 10f, 20f };
		for (int i = 0; i < 4; i++) {
			game.bestTime = times[i];
			Assert.True (game.InsertLocalScores (scores[i]));
		}
		// Scores are kept highest first; the fifth slot is still empty with score 0.
		Assert.Equal (new[] { 300, 250, 200, 100, 0 }, game.LocalBoard.Skip (board).Take (5).Select (e => e.score));
		// Times are kept shortest first, but a time of 0 sorts after all others.
		Assert.Equal (new[] { 10f, 20f, 30f, 0f }, game.LocalBoard.Skip (board + 60).Take (4).Select (e => e.besttime));
		game.bestTime = 40f;
		for (int i = 0; i < 6; i++)
			Assert.True (game.InsertLocalScores (50));
		// Ten entries fill the board and its lowest score is 50, so 10 is refused.
		Assert.False (game.InsertLocalScores (10));
		Assert.True (game.InsertLocalScores (400));
		// 400 enters at the top and the last 50 drops off, keeping ten entries.
		Assert.Equal (new[] { 400, 300, 250, 200, 100, 50, 50, 50, 50, 50 }, game.LocalBoard.Skip (board).Take (10).Select (e => e.score));
		// Entry 69 is the last of the time board, holding the 40 s of the five 50s.
		Assert.Equal (40f, game.LocalBoard[board + 69].besttime);
		game.optionTimed = true;
		game.InsertLocalScores (5);
		// boards 20 and 80 are chance 2 timed by score and by time; 10 and 40 are chance 1's
		Assert.Equal (new[] { 0, 1, 0, 10, 1, 10 }, new[] { 10, 20, 40, 50, 80, 110 }
			.Select (b => game.LocalBoard.Skip (b).Take (10).Count (e => !string.IsNullOrEmpty (e.name))));
	}

	[Fact]
	public void LevelTimeLimitsShrinkEachLevel ()
	{
		StartGame ();
		Assert.Equal (180f, Game.gameTimeLimit);
		// Parallel arrays: clearing a level in levelTimes[i] seconds gives the next level
		// limits[i], from 180 to 120, 60, 59 and 58 s.
		float[] levelTimes = { 50f, 20f, 40f, 30f };
		float[] limits = { 120f, 60f, 59f, 58f };
		for (int i = 0; i < 4; i++) {
			Game.gameTime = levelTimes[i];
			ClearField ();
			Assert.Equal (i + 2, Game.level);
			Assert.Equal (limits[i], Game.gameTimeLimit);
		}
		// The fastest level, cleared in 20 s, becomes the best time.
		Assert.Equal (20f, Game.bestTime);
		Game.gameTimeLimit = 1f;
		ClearField ();
		// A 1 s limit is kept as it is after clearing.
		Assert.Equal (1f, Game.gameTimeLimit);
	}
}
