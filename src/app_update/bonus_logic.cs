/*
 * On every LateUpdate while gameState is 1, each of the five bonus slots that is absent with
 * eventsLeft below 1 increments an achievement counter, posts its localized name as a notification
 * and spawns a bonus object of type i + 1.
 */
using UnityEngine;

public class bonus_logic : MonoBehaviour
{	
	public GameObject Bonus;

	string[] bonusList = new string[] {
		"bonus_swap",
		"bonus_remove",
		"bonus_shuffle",
		"bonus_replay",
		"bonus_skip"
	};

	MainRoutine _Game;

	// Use this for initialization
	void Start ()
	{
		_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();	
	}


	
	void LateUpdate ()
	{
		if (_Game.gameState != 1) {
			return;
		}

		for (int i = 0; i < 5; i++) {
			if (!_Game.Bonuses [i].isPresent && _Game.Bonuses [i].eventsLeft < 1) {
				_Game.AchievementCounter [14 + i]++;
				_Game._Notify.AddNotify (_Game._Lang.GetText (bonusList [i], -1), 1, 0, 0);

				GameObject ObjectBonus = Instantiate (Bonus) as GameObject;
				ObjectBonus.GetComponent<sq_bonus> ().InitBonus (i + 1);

				// Counter 13 counts spawns after which all five slots are present.
				if (_Game.Bonuses [0].isPresent && _Game.Bonuses [1].isPresent && _Game.Bonuses [2].isPresent && _Game.Bonuses [3].isPresent && _Game.Bonuses [4].isPresent) {
					_Game.AchievementCounter [13]++;
				}
			}
		}
	}
}
