using UnityEngine;

public class Achievement : MonoBehaviour
{
	// Limits of the three grades for each of MainRoutine's AchievementCounter; 11 and 12 are seconds
	public int[,] AchievementLimit = new int[20, 3] {
		{ 100, 1000, 10000 },		// pairs removed
		{ 5, 50, 500 },			// games started
		{ 5, 50, 500 },			// levels cleared
		{ 5, 10, 20 },			// best multiplier
		{ 50, 500, 5000 },		// multiplier rises
		{ 10, 100, 1000 },		// hints
		{ 10, 100, 1000 },		// undos
		{ 10, 100, 1000 },		// regenerations by the player
		{ 1000, 5000, 25000 },		// best game score
		{ 3, 30, 300 },			// lives lost to the clock
		{ 50, 500, 5000 },		// background tiles tapped in a game
		{ 3600, 36000, 360000 },	// seconds played
		{ 600, 1800, 3600 },		// longest game
		{ 1, 5, 25 },			// all five bonuses at once
		{ 5, 50, 500 },			// swap bonuses
		{ 5, 50, 500 },			// remove bonuses
		{ 5, 50, 500 },			// shuffle bonuses
		{ 5, 50, 500 },			// revert bonuses
		{ 5, 50, 500 },			// skip bonuses
		{ 10000, 100000, 1000000 }	// points scored in all
	};

	MainRoutine _Game;

	void Start ()
	{
		_Game = GetComponent<MainRoutine> ();
	}

	void Update ()
	{
		// before MainRoutine has loaded the prefs, counters and grades are still zero
		if (!_Game.initialized) {
			return;
		}

		for (int i = 0; i < 20; i++) {
			int grade = _Game.AchievementGrade [i];
			if (grade < 3 && _Game.AchievementCounter [i] >= AchievementLimit [i, grade]) {
				_Game._Notify.AddNotify (_Game._Lang.GetText ("achievement" + i, -1), 3, 0, grade);
				_Game.AchievementGrade [i] = grade + 1;
			}
		}
	}
}
