/*
 * Slides the desk between a raised menu position and its scene (play) position depending on
 * whether the game state is 1. It reports isMoving during travel and isReady once it rests at the
 * play position.
 */
using UnityEngine;

public class PlayDesk : MonoBehaviour
{
	private MainRoutine _Game;

	private Transform _thisTransform;

	public Vector3 playPosition;

	private Vector3 menuPosition;

	public bool isReady;

	public bool isMoving;

	private float liftSpeed = 5f;

	private float dist = 11f;

	private float weight;

	private float rate;

	private float fttl;

	private void Awake()
	{
		this._thisTransform = base.transform;
		this.playPosition = this._thisTransform.position;
		// The menu position is 11 units above the position the desk was placed at.
		this.menuPosition = this.playPosition + new Vector3(0f, this.dist, 0f);
		this._thisTransform.position = this.menuPosition;
		this._Game = GameObject.Find("Game").GetComponent<MainRoutine>();
		this.isReady = false;
		this.isMoving = false;
		this._thisTransform.rotation = Quaternion.Euler(new Vector3(8f, 8f, 0f));
	}

	private void Update()
	{
		Vector3 target;
		if (this._Game.gameState != 1 && this._thisTransform.position != this.menuPosition)
		{
			target = this.menuPosition;
		}
		else
		{
			// Already at the right position: settle the flags and skip the motion.
			if (this._Game.gameState != 1 || this._thisTransform.position == this.playPosition)
			{
				this.isReady = this._Game.gameState == 1;
				this.isMoving = false;
				return;
			}
			target = this.playPosition;
		}
		this.isMoving = true;
		// With the defaults, rate = 5 / 11 ≈ 0.45 per second. After 1 s, SmoothStep(0.45) ≈ 0.43
		// of the remaining distance is covered per frame, so the approach speeds up.
		this.rate = 1f / this.dist * this.liftSpeed;
		this.weight += Time.deltaTime * this.rate;
		if (Vector3.Distance(this._thisTransform.position, target) > 0.05f)
		{
			this._thisTransform.position = Vector3.Lerp(this._thisTransform.position, target, Mathf.SmoothStep(0f, 1f, this.weight));
		}
		else
		{
			this._thisTransform.position = target;
			this.weight = 0f;
		}
	}
}
