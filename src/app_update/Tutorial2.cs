/*
 * Runs a self-playing tutorial for MainRoutine while its gameState is 1 and optionTutorial is on.
 * One timer rotates six localized tutorial texts every stepTime seconds. A second timer steps a
 * demo that asks for a hint, marks both hinted squards with Pointer copies and takes them in turn.
 */
using UnityEngine;

public class Tutorial2 : MonoBehaviour
{
	public GameObject Pointer;
	public float stepTime = 4f;
	public float pointTime = 2f;
	public float takeTime = 0.5f;
	public float roundPause = 1f;

	MainRoutine _Game;
	MenuLayer _MenuLayer;

	int step;
	float stepTimer;
	int demoState;
	float demoTimer;
	sq_logic first;
	sq_logic second;

	void Start ()
	{
		_Game = GetComponent<MainRoutine> ();
		_MenuLayer = GameObject.Find ("GUI Camera").GetComponent<MenuLayer> ();
	}

	void Update ()
	{
		// Outside the tutorial both cycles rewind. Step -1 with a spent timer shows text 0 on the
		// first tutorial frame, and the demo first waits one roundPause.
		if (_Game.gameState != 1 || !_Game.optionTutorial) {
			step = -1;
			stepTimer = 0f;
			demoState = 0;
			demoTimer = roundPause;
			return;
		}

		stepTimer -= Time.deltaTime;
		if (stepTimer <= 0f) {
			stepTimer = stepTime;
			// Runs 0 to 5, so keys tutorial_0 through tutorial_5 repeat in order.
			step = (step + 1) % 6;
			_MenuLayer.AnchoredText [26].guiText.text = _Game._Lang.GetText ("tutorial_" + step, -1);
			_MenuLayer.AnchoredText [39].guiText.text = _Game._Lang.GetText ("tutorial_exit", -1);
		}

		demoTimer -= Time.deltaTime;
		if (demoTimer > 0f) {
			return;
		}

		switch (demoState) {
		case 0:
			if (_Game.SquardsReady ()) {
				_Game.GameHint ();
				demoState = 1;
			}
			break;
		case 1:
			// a frame after GameHint, when the hinted squards are back to status 0 and spinning
			first = FindSquard (_Game.hint_x1, _Game.hint_y1);
			second = FindSquard (_Game.hint_x2, _Game.hint_y2);
			if (first == null || second == null) {
				// GameHint found no match and left the old, emptied cells; the player can't regenerate during the tutorial
				_Game.RegenerationField (false, true);
				demoState = 0;
				break;
			}
			Instantiate (Pointer, first.transform.position + Vector3.back, Quaternion.identity);
			Instantiate (Pointer, second.transform.position + Vector3.back, Quaternion.identity);
			demoTimer = pointTime;
			demoState = 2;
			break;
		case 2:
			_Game.TakeSquard (first.gameObject);
			demoTimer = takeTime;
			demoState = 3;
			break;
		case 3:
			_Game.TakeSquard (second.gameObject);
			demoTimer = roundPause;
			demoState = 0;
			break;
		}
	}

	sq_logic FindSquard (int x, int y)
	{
		// Returns the first squard at that cell with status 0, or null if there is none. Every
		// call scans all sq_logic objects.
		foreach (sq_logic squard in FindObjectsOfType<sq_logic> ()) {
			if (squard.fieldpos_x == x && squard.fieldpos_y == y && squard.status == 0) {
				return squard;
			}
		}
		return null;
	}

	public void TutorialExit ()
	{
		// the demonstration may have taken a squard whose partner it did not reach
		_Game.UntakeSquard ();
		// With the option off, the next Update rewinds both cycles.
		_Game.optionTutorial = false;
		_Game.SavePrefs ();
	}
}
