/*
 * Runs the game itself: MainRoutine holds the options, scores, clocks and the 8 x 5 field of
 * sq_logic tiles, and the other components on its object read and change that state. Start loads
 * everything from PlayerPrefs, GameInit begins a game and RegenerationField deals a fresh field.
 * Taps come in through TakeSquard, which selects, swaps or removes tiles, and every removal goes
 * through RemovePair, which scores, pushes undo records and deals the next level when the field is
 * empty. Update runs the per-game clocks, and local score boards live in one 120-entry array kept
 * in PlayerPrefs, with an optional server copy posted and read back in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MainRoutine : MonoBehaviour
{
	/// <summary>
	/// One per bonus kind, in the order swap, remove, shuffle, revert, skip; touchMode k means
	/// bonus k - 1 is in use, and RemovePair counts eventsLeft down for each bonus that is not
	/// present.
	/// </summary>
	public struct Bonus
	{
		public bool isPresent;
		public bool isActive;
		public bool isHover;
		public int eventsLeft;
		public GameObject bonusObject;
	}

	/// <summary>
	/// besttime 0 means no level was cleared; an empty or null name marks a free slot.
	/// </summary>
	public struct ScoreEntry
	{
		public string name;
		public int score;
		public float besttime;
	}

	/// <summary>
	/// Undo record for one removed tile: the cell it left, its original cell for RevertField, and
	/// the points it scored.
	/// </summary>
	struct RemovedSquard
	{
		public int type;
		public int x;
		public int y;
		public int x_original;
		public int y_original;
		public int points;
	}

	/// <summary>
	/// Prefab that Spawn instantiates for each tile.
	/// </summary>
	public GameObject Tile;
	public GUISkin skin;
	public string scoresURL = "";

	public int gameState;
	public bool initialized;
	public bool isDeviceGloomy;
	public bool GameCenterAuth;
	public bool isPaused;
	public bool isScores;
	public string playerName = "Player Name";

	public int optionChance;
	public int optionSet;
	public int optionLanguage;
	public int optionBG;
	public bool optionTimed;
	public bool optionMusic;
	public bool optionSounds;
	public bool optionOnline;
	public bool optionReset;
	public bool optionTutorial;
	public bool optionCloseView;
	public bool optionOldSchool;
	public float optionVolumeM;
	public float optionVolumeS;
	public float optionsHueBase;
	public float optionsHueSpread;

	public int Score;
	public int level;
	public int gameLives;
	public int gameMultiplier;
	public int gameMultipliers;
	public int gameMultiplier_max;
	public float gameMultiplier_left;
	/// <summary>
	/// Points per tile before the multiplier; a pair scores 2 * singlescore * gameMultiplier.
	/// </summary>
	public int singlescore = 10;
	public float gameTime;
	public float gameTimeLimit;
	public float gameTimeBurst;
	public float bestTime;
	public float totalTime;
	public float TTRegen;
	/// <summary>
	/// 0 for normal taps, 1 with the swap bonus armed, 2 with the remove bonus armed; BonusUsed and
	/// GameInit reset it to 0.
	/// </summary>
	public int touchMode;
	public int SquardsLeft;
	/// <summary>
	/// The first matching pair found by the last FindMatch call, in scan order.
	/// </summary>
	public int hint_x1, hint_y1, hint_x2, hint_y2;

	public int[] AchievementCounter = new int[20];
	public int[] AchievementGrade = new int[20];
	public Bonus[] Bonuses = new Bonus[5];
	/// <summary>
	/// Starting eventsLeft for each bonus, in Bonuses order.
	/// </summary>
	public int[] BonusEventsLimit = new int[] { 6, 8, 10, 12, 15 };

	/// <summary>
	/// Twelve boards of ten: score boards at optionChance * 10, plus 30 in Zen mode, and best-time
	/// boards 60 further on; Hard (2) in Zen keeps scores at 50-59 and times at 110-119.
	/// </summary>
	public ScoreEntry[] LocalBoard = new ScoreEntry[120];
	public ScoreEntry[] OnlineBoard = new ScoreEntry[120];
	public ScoreEntry[] CurrentScoreBoard;

	public Notify _Notify;
	public Lang _Lang;
	public Audio _Audio;
	public Achievement _Achievement;

	/// <summary>
	/// field[x, y] with x 0-7 and y 0-4, null for an empty cell; loops over all cells use i = x + 8
	/// * y.
	/// </summary>
	sq_logic[,] field = new sq_logic[8, 5];
	/// <summary>
	/// The tile selected by the first tap, or null.
	/// </summary>
	sq_logic taken;
	/// <summary>
	/// Pushed two records per removal and cleared as a whole, so it always holds whole pairs and
	/// GameUndo can pop two.
	/// </summary>
	Stack<RemovedSquard> removed = new Stack<RemovedSquard> ();
	/// <summary>
	/// Fraction of a second not yet added to the play-time counter.
	/// </summary>
	float secondsPlayed;

	void Awake ()
	{
		_Notify = GetComponent<Notify> ();
		_Lang = GetComponent<Lang> ();
		_Audio = GetComponent<Audio> ();
		_Achievement = GetComponent<Achievement> ();
	}

	/// <summary>
	/// Defaults apply on first run: music, sounds and tutorial on, both volumes 1. initialized is
	/// set last, after which Achievement starts comparing counters.
	/// </summary>
	void Start ()
	{
		optionChance = PlayerPrefs.GetInt ("optionChance", 0);
		optionSet = PlayerPrefs.GetInt ("optionSet", 0);
		optionLanguage = PlayerPrefs.GetInt ("optionLanguage", 0);
		optionBG = PlayerPrefs.GetInt ("optionBG", 0);
		optionTimed = PlayerPrefs.GetInt ("optionTimed", 0) == 1;
		optionMusic = PlayerPrefs.GetInt ("optionMusic", 1) == 1;
		optionSounds = PlayerPrefs.GetInt ("optionSounds", 1) == 1;
		optionOnline = PlayerPrefs.GetInt ("optionOnline", 0) == 1;
		optionTutorial = PlayerPrefs.GetInt ("optionTutorial", 1) == 1;
		optionCloseView = PlayerPrefs.GetInt ("optionCloseView", 0) == 1;
		optionOldSchool = PlayerPrefs.GetInt ("optionOldSchool", 0) == 1;
		optionVolumeM = PlayerPrefs.GetFloat ("optionVolumeM", 1f);
		optionVolumeS = PlayerPrefs.GetFloat ("optionVolumeS", 1f);
		playerName = PlayerPrefs.GetString ("playerName", "Player Name");
		for (int i = 0; i < 20; i++) {
			AchievementCounter [i] = PlayerPrefs.GetInt ("AchievementCounter" + i, 0);
			AchievementGrade [i] = PlayerPrefs.GetInt ("AchievementGrade" + i, 0);
		}
		for (int i = 0; i < 120; i++) {
			LocalBoard [i].name = PlayerPrefs.GetString ("LocalBoardName" + i, "");
			LocalBoard [i].score = PlayerPrefs.GetInt ("LocalBoardScore" + i, 0);
			LocalBoard [i].besttime = PlayerPrefs.GetFloat ("LocalBoardTime" + i, 0f);
		}

		// The language must be set before any GetText(key, -1) call, and the volume before the
		// music starts.
		_Lang.SetLang (optionLanguage);
		_Audio.InitVolume ();
		_Audio.MusicInit (0);
		initialized = true;
	}

	void Update ()
	{
		// Only gameState 1 runs the clocks; in other states game values stay frozen.
		if (gameState != 1) {
			return;
		}

		// The clocks stop while paused, in the tutorial and once the lives are gone.
		if (!isPaused && !optionTutorial && gameLives > 0) {
			gameTime += Time.deltaTime;
			TTRegen = Mathf.Max (0f, TTRegen - Time.deltaTime);

			// Multiplier window: a pair at 0 s opens 10 s; a second pair 4 s later finds 6 s left,
			// raises the multiplier to 2 and leaves 16 s; letting it run out drops the multiplier
			// back to 1.
			gameMultiplier_left -= Time.deltaTime;
			if (gameMultiplier_left <= 0f) {
				gameMultiplier_left = 0f;
				gameMultiplier = 1;
			}

			// Timed mode's extra clock starts at 60 s and gains 5 s per pair; reaching zero ends
			// the game at once.
			if (optionTimed) {
				gameTimeBurst -= Time.deltaTime;
				if (gameTimeBurst <= 0f) {
					gameTimeBurst = 0f;
					gameLives = 0;
				}
			}

			// Whole seconds move into the play-time counter and the fraction carries over: 0.7 +
			// 0.5 adds 1 and keeps 0.2.
			secondsPlayed += Time.deltaTime;
			AchievementCounter [11] += (int)secondsPlayed;
			secondsPlayed -= (int)secondsPlayed;
			// Longest game, measured from the Time.time that GameInit stored in totalTime.
			AchievementCounter [12] = Mathf.Max (AchievementCounter [12], (int)(Time.time - totalTime));

			// Running past the level limit costs a life; RegenerationField with isNewLevel resets
			// gameTime, so one overrun costs one life.
			if (gameTime >= gameTimeLimit) {
				gameLives--;
				AchievementCounter [9]++;
				_Notify.AddNotify (_Lang.GetText ("notify_life", -1), 2, 0, 0);
				// the last life's field stays, to be flipped below
				if (gameLives > 0) {
					RegenerationField (false, true);
				}
			}
		}

		// MenuLayer sets isScores in the LateUpdate of the frame the game ends, so this flips once
		if (gameLives <= 0 && !isScores) {
			foreach (sq_logic s in FieldSquards ()) {
				s.SetStatus (3);
			}
			// a bonus left on the results screen would change the finished game
			for (int i = 0; i < 5; i++) {
				if (Bonuses [i].isPresent) {
					Bonuses [i].bonusObject.GetComponent<sq_bonus> ().Dismiss ();
				}
			}
		}
	}

	/// <summary>
	/// Mirrors Start's keys one for one; a null name is stored as "", which Start reads back as a
	/// free slot.
	/// </summary>
	public void SavePrefs ()
	{
		PlayerPrefs.SetInt ("optionChance", optionChance);
		PlayerPrefs.SetInt ("optionSet", optionSet);
		PlayerPrefs.SetInt ("optionLanguage", optionLanguage);
		PlayerPrefs.SetInt ("optionBG", optionBG);
		PlayerPrefs.SetInt ("optionTimed", optionTimed ? 1 : 0);
		PlayerPrefs.SetInt ("optionMusic", optionMusic ? 1 : 0);
		PlayerPrefs.SetInt ("optionSounds", optionSounds ? 1 : 0);
		PlayerPrefs.SetInt ("optionOnline", optionOnline ? 1 : 0);
		PlayerPrefs.SetInt ("optionTutorial", optionTutorial ? 1 : 0);
		PlayerPrefs.SetInt ("optionCloseView", optionCloseView ? 1 : 0);
		PlayerPrefs.SetInt ("optionOldSchool", optionOldSchool ? 1 : 0);
		PlayerPrefs.SetFloat ("optionVolumeM", optionVolumeM);
		PlayerPrefs.SetFloat ("optionVolumeS", optionVolumeS);
		PlayerPrefs.SetString ("playerName", playerName);
		for (int i = 0; i < 20; i++) {
			PlayerPrefs.SetInt ("AchievementCounter" + i, AchievementCounter [i]);
			PlayerPrefs.SetInt ("AchievementGrade" + i, AchievementGrade [i]);
		}
		for (int i = 0; i < 120; i++) {
			PlayerPrefs.SetString ("LocalBoardName" + i, LocalBoard [i].name ?? "");
			PlayerPrefs.SetInt ("LocalBoardScore" + i, LocalBoard [i].score);
			PlayerPrefs.SetFloat ("LocalBoardTime" + i, LocalBoard [i].besttime);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Empties every local board, score and time alike, and stores the result.
	/// </summary>
	public void InitLocalScores ()
	{
		LocalBoard = new ScoreEntry[120];
		SavePrefs ();
	}

	public bool InsertLocalScores (int score)
	{
		ScoreEntry entry = new ScoreEntry ();
		entry.name = playerName;
		entry.score = score;
		entry.besttime = bestTime;
		int board = optionChance * 10 + (optionTimed ? 0 : 1) * 30;

		// Only the score board decides the return value.
		bool isTopTen = InsertScore (LocalBoard, board, entry, false);
		// A time entry is only added once a level has been cleared in this game.
		if (bestTime > 0f) {
			InsertScore (LocalBoard, board + 60, entry, true);
		}
		SavePrefs ();

		// Goes online only with the option on and a URL given, after the local save.
		if (optionOnline && !string.IsNullOrEmpty (scoresURL)) {
			WWWForm form = new WWWForm ();
			form.AddField ("name", playerName);
			form.AddField ("score", score);
			form.AddField ("besttime", bestTime.ToString (CultureInfo.InvariantCulture));
			form.AddField ("chance", optionChance);
			form.AddField ("timed", optionTimed ? 1 : 0);
			StartCoroutine (OnlineScores (form));
		}
		return isTopTen;
	}

	// The score server stand-in keeps its boards by the same rule
	public static bool InsertScore (ScoreEntry[] scores, int board, ScoreEntry entry, bool byTime)
	{
		// Walks the ten ranks of one board; the first free slot or weaker entry takes the new one
		// and the ranks below shift down one, dropping the tenth. Ties rank below existing
		// entries. A place at rank 3 copies 6 entries, ranks 3-8 to 4-9.
		for (int rank = 0; rank < 10; rank++) {
			ScoreEntry other = scores [board + rank];
			if (string.IsNullOrEmpty (other.name) || (byTime ? entry.besttime < other.besttime : entry.score > other.score)) {
				Array.Copy (scores, board + rank, scores, board + rank + 1, 9 - rank);
				scores [board + rank] = entry;
				return true;
			}
		}
		// The entry is not better than any of the ten.
		return false;
	}

	public void GetOnlineScores ()
	{
		if (!string.IsNullOrEmpty (scoresURL)) {
			StartCoroutine (OnlineScores (null));
		}
	}

	// Sends a finished game first when there is one, then reads the board back with it
	IEnumerator OnlineScores (WWWForm form)
	{
		// Waits for the post to finish before reading the board.
		if (form != null) {
			yield return new WWW (scoresURL, form);
		}

		WWW www = new WWW (scoresURL);
		yield return www;
		// A failed read leaves OnlineBoard as it was.
		if (!string.IsNullOrEmpty (www.error)) {
			yield break;
		}

		// Expects at least 120 lines of name, score and time separated by tabs, numbers in
		// invariant format.
		string[] lines = www.text.Split ('\n');
		for (int i = 0; i < 120; i++) {
			string[] entry = lines [i].Split ('\t');
			OnlineBoard [i].name = entry [0];
			OnlineBoard [i].score = int.Parse (entry [1], CultureInfo.InvariantCulture);
			OnlineBoard [i].besttime = float.Parse (entry [2], CultureInfo.InvariantCulture);
		}
	}

	public void GameInit (bool unusedA, bool unusedB)
	{
		// Level 1 gets 180 s, three lives and a 60 s timed-mode clock.
		gameState = 1;
		Score = 0;
		level = 1;
		gameTimeLimit = 180f;
		gameLives = 3;
		gameMultiplier = 1;
		gameMultipliers = 0;
		gameMultiplier_max = 1;
		gameMultiplier_left = 0f;
		gameTimeBurst = 60f;
		totalTime = Time.time;
		bestTime = 0f;
		TTRegen = 0f;
		isScores = false;
		isPaused = false;
		// A fresh array drops all bonus state from the previous game.
		Bonuses = new Bonus[5];
		for (int i = 0; i < 5; i++) {
			Bonuses [i].eventsLeft = BonusEventsLimit [i];
		}
		touchMode = 0;
		AchievementCounter [1]++;
		_Audio.MusicInit (1);
		RegenerationField (false, true);
	}

	public void RegenerationField (bool unused, bool isNewLevel)
	{
		// No new field once the game is lost; the last field stays for the game-over flip in
		// Update.
		if (gameLives <= 0) {
			return;
		}

		// Old tiles are dismissed but their cells are not cleared here; the spawn loop below
		// overwrites all 40.
		foreach (sq_logic s in FieldSquards ()) {
			s.Dismiss (0.5f);
		}

		// A new level restarts the level clock; a player's regeneration instead starts the 30 s
		// TTRegen countdown and counts toward its achievement.
		if (isNewLevel) {
			gameTime = 0f;
		} else {
			TTRegen = 30f;
			AchievementCounter [7]++;
		}

		List<int> types = new List<int> ();
		// optionChance 0, 1 or 2 gives 4, 6 or 9 symbols; any other value is outside this table.
		int kinds = new int[] { 4, 6, 9 } [optionChance];
		// Twenty random symbols, each added twice, so every symbol occurs an even number of times
		// and every tile has a twin.
		for (int i = 0; i < 20; i++) {
			int type = UnityEngine.Random.Range (0, kinds);
			types.Add (type);
			types.Add (type);
		}
		int[,] layout = new int[8, 5];
		// Reshuffles until at least one pair is removable; FindMatch also leaves that pair in the
		// hint fields.
		do {
			Mix (types);
			for (int i = 0; i < 40; i++) {
				layout [i % 8, i / 8] = types [i];
			}
		} while (!FindMatch (layout));

		// types[i] goes to x = i % 8, y = i / 8, the cells layout was checked with: i = 13 is x 5,
		// y 1.
		for (int i = 0; i < 40; i++) {
			Spawn (types [i], i % 8, i / 8);
		}
		SquardsLeft = 40;
		taken = null;
		removed.Clear ();
	}

	public void TakeSquard (GameObject squard)
	{
		sq_logic s = squard.GetComponent<sq_logic> ();
		// Ignores taps outside a running game, while paused, and on tiles that no longer own their
		// cell, such as removed or dismissed ones.
		if (gameState != 1 || isPaused || gameLives <= 0 || field [s.fieldpos_x, s.fieldpos_y] != s) {
			return;
		}

		// Remove bonus: the tapped tile and the first other tile of its symbol in FieldSquards
		// order go, wherever they are; symbols are dealt, removed and restored in pairs, so such a
		// tile exists.
		if (touchMode == 2) {
			BonusUsed ();
			RemovePair (s, FieldSquards ().Find (other => other != s && other.sqType == s.sqType));
		} else if (taken == null) {
			taken = s;
			s.SetTaken (true);
		} else if (taken == s) {
			UntakeSquard ();
		} else if (touchMode == 1) {
			// Swap bonus: taken's cell is saved first because MoveTo changes its fieldpos, and
			// both cells are rewritten so the field stays consistent; MoveTo also clears the undo
			// stack.
			int x = taken.fieldpos_x;
			int y = taken.fieldpos_y;
			MoveTo (taken, s.fieldpos_x, s.fieldpos_y);
			MoveTo (s, x, y);
			UntakeSquard ();
			BonusUsed ();
		} else if (IsMatch (FieldTypes (), taken.fieldpos_x, taken.fieldpos_y, s.fieldpos_x, s.fieldpos_y)) {
			RemovePair (taken, s);
		} else {
			// Not a match: both get status 4 and the selection is dropped, so the next tap starts
			// a new pair.
			taken.SetStatus (4);
			s.SetStatus (4);
			UntakeSquard ();
		}
	}

	public void UntakeSquard ()
	{
		if (taken != null) {
			taken.SetTaken (false);
		}
		taken = null;
	}

	public bool SquardsReady ()
	{
		return FieldSquards ().TrueForAll (s => s.isReady);
	}

	void BonusUsed ()
	{
		// Only reached with touchMode 1 or 2, which name Bonuses[0] and Bonuses[1].
		Bonuses [touchMode - 1].bonusObject.GetComponent<sq_bonus> ().Dismiss ();
		touchMode = 0;
	}

	// The tutorial's demonstration takes its pairs from the field and earns nothing
	void RemovePair (sq_logic first, sq_logic second)
	{
		if (!optionTutorial) {
			// The multiplier only rises while the previous pair's window is open; every pair
			// extends the window by 10 s.
			if (gameMultiplier_left > 0f) {
				gameMultiplier++;
				gameMultipliers++;
				gameMultiplier_max = Mathf.Max (gameMultiplier_max, gameMultiplier);
				AchievementCounter [3] = Mathf.Max (AchievementCounter [3], gameMultiplier);
				AchievementCounter [4]++;
			}
			gameMultiplier_left += 10f;
			// A pair scores 20 at multiplier 1 and 60 at multiplier 3.
			Score += 2 * singlescore * gameMultiplier;
			AchievementCounter [0]++;
			AchievementCounter [8] = Mathf.Max (AchievementCounter [8], Score);
			AchievementCounter [19] += 2 * singlescore * gameMultiplier;

			for (int i = 0; i < 5; i++) {
				if (!Bonuses [i].isPresent) {
					Bonuses [i].eventsLeft--;
				}
			}
			if (optionTimed) {
				gameTimeBurst += 5f;
			}
		}

		foreach (sq_logic s in new sq_logic[] { first, second }) {
			RemovedSquard r = new RemovedSquard ();
			r.type = s.sqType;
			r.x = s.fieldpos_x;
			r.y = s.fieldpos_y;
			r.x_original = s.fieldpos_x_original;
			r.y_original = s.fieldpos_y_original;
			// Each record holds half the pair's score, so undoing both takes back exactly what was
			// added.
			r.points = optionTutorial ? 0 : singlescore * gameMultiplier;
			removed.Push (r);
			field [s.fieldpos_x, s.fieldpos_y] = null;
			s.Dismiss (0f);
		}
		taken = null;
		SquardsLeft -= 2;

		if (SquardsLeft == 0) {
			if (!optionTutorial) {
				bestTime = bestTime > 0f ? Mathf.Min (bestTime, gameTime) : gameTime;
				level++;
				// After level 1: 120 s, then 60 s, then one second less per level down to 1 s;
				// level 4 gets 59 s and level 62 onward 1 s.
				gameTimeLimit = level == 2 ? 120f : (level == 3 ? 60f : Mathf.Max (1f, gameTimeLimit - 1f));
				AchievementCounter [2]++;
				_Notify.AddNotify (_Lang.GetText ("notify_level", -1) + " " + level, 1, 0, 0);
			}
			// RegenerationField is called in the tutorial as well, with no score or level change.
			RegenerationField (false, true);
		}
	}

	public void GameUndo ()
	{
		// Undo only reaches removals from the current field, since RegenerationField and every
		// MoveTo clear the stack; the recorded cells are therefore still empty.
		if (removed.Count == 0 || gameLives <= 0) {
			return;
		}

		for (int i = 0; i < 2; i++) {
			RemovedSquard r = removed.Pop ();
			sq_logic s = Spawn (r.type, r.x, r.y);
			s.fieldpos_x_original = r.x_original;
			s.fieldpos_y_original = r.y_original;
			// Score goes back, but the multiplier only resets to 1 while its window keeps running.
			Score -= r.points;
		}
		SquardsLeft += 2;
		gameMultiplier = 1;
		AchievementCounter [6]++;
	}

	public void GameHint ()
	{
		// FindMatch also stores the pair it found in hint_x1 to hint_y2.
		if (gameLives <= 0 || !FindMatch (FieldTypes ())) {
			return;
		}

		if (!optionTutorial) {
			AchievementCounter [5]++;
		}
		foreach (sq_logic s in FieldSquards ()) {
			// Every tile gets status 5; the pair itself is in the hint fields.
			s.SetStatus (5);
		}
	}

	public void GamePause ()
	{
		isPaused = !isPaused;
	}

	public void Shuffle ()
	{
		List<sq_logic> squards = FieldSquards ();
		// Permutes the occupied cells among the tiles, so empty cells stay empty and each occupied
		// one is rewritten.
		List<int> cells = squards.ConvertAll (s => s.fieldpos_x + s.fieldpos_y * 8);
		Mix (cells);
		for (int i = 0; i < squards.Count; i++) {
			MoveTo (squards [i], cells [i] % 8, cells [i] / 8);
		}
	}

	public void RevertField ()
	{
		List<sq_logic> squards = FieldSquards ();
		// Cleared first, since MoveTo writes only the destination and a tile's original cell may
		// differ from the one it leaves.
		field = new sq_logic[8, 5];
		foreach (sq_logic s in squards) {
			MoveTo (s, s.fieldpos_x_original, s.fieldpos_y_original);
		}
	}

	Vector3 Cell (int x, int y)
	{
		// Cell (0, 0) is at (-3.5, -1.5) and cell (7, 4) at (3.5, 2.5).
		return new Vector3 (x - 3.5f, y - 1.5f, 0f);
	}

	sq_logic Spawn (int type, int x, int y)
	{
		GameObject squard = Instantiate (Tile, Cell (x, y), Quaternion.identity) as GameObject;
		field [x, y] = squard.GetComponent<sq_logic> ();
		field [x, y].InitSquard (type, x, y);
		return field [x, y];
	}

	// Swaps, shuffles and reverts all come here: the undo stack's cells no longer hold after a move
	void MoveTo (sq_logic s, int x, int y)
	{
		// Only the destination is written; callers make sure every vacated cell is rewritten or
		// cleared.
		field [x, y] = s;
		s.fieldpos_x = x;
		s.fieldpos_y = y;
		s.NewTarget (Cell (x, y), 2);
		removed.Clear ();
	}

	List<sq_logic> FieldSquards ()
	{
		List<sq_logic> squards = new List<sq_logic> ();
		// foreach over a 2D array runs the last index fastest, [0,0], [0,1] … [0,4], [1,0], so the
		// list goes column by column.
		foreach (sq_logic s in field) {
			if (s != null) {
				squards.Add (s);
			}
		}
		return squards;
	}

	int[,] FieldTypes ()
	{
		int[,] types = new int[8, 5];
		for (int x = 0; x < 8; x++) {
			for (int y = 0; y < 5; y++) {
				types [x, y] = field [x, y] == null ? -1 : field [x, y].sqType;
			}
		}
		return types;
	}

	// One symbol in one row or column, with only empty cells (-1) between
	bool IsMatch (int[,] types, int x1, int y1, int x2, int y2)
	{
		// Distinct cells are assumed, since for the same cell the empty walk below returns true.
		// For (1,2) and (4,2) the walk checks (2,2) and (3,2).
		if (types [x1, y1] < 0 || types [x1, y1] != types [x2, y2] || (x1 != x2 && y1 != y2)) {
			return false;
		}

		int dx = Math.Sign (x2 - x1);
		int dy = Math.Sign (y2 - y1);
		for (int x = x1 + dx, y = y1 + dy; x != x2 || y != y2; x += dx, y += dy) {
			if (types [x, y] >= 0) {
				return false;
			}
		}
		return true;
	}

	bool FindMatch (int[,] types)
	{
		// Tries all 780 cell pairs in index order (x + 8 * y) and stops at the first match.
		for (int i = 0; i < 40; i++) {
			for (int j = i + 1; j < 40; j++) {
				if (IsMatch (types, i % 8, i / 8, j % 8, j / 8)) {
					hint_x1 = i % 8;
					hint_y1 = i / 8;
					hint_x2 = j % 8;
					hint_y2 = j / 8;
					return true;
				}
			}
		}
		return false;
	}

	static void Mix<T> (List<T> items)
	{
		// Fisher-Yates shuffle; Random.Range with ints excludes the upper bound, so j runs from 0
		// to i.
		for (int i = items.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range (0, i + 1);
			T item = items [i];
			items [i] = items [j];
			items [j] = item;
		}
	}
}
