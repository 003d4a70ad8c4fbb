/*
 * Runs one bonus pickup on the board. InitBonus gives it a slot in _Game.Bonuses, a face texture
 * and a resting position. Update animates it: it rises from below into place, then hovers with
 * jitter, a sprite-sheet cycle and a sway. Mouse clicks toggle BonusActivate and BonusDeactivate,
 * which change _Game state and push the pickup forward or back. Dismiss frees the slot and makes
 * Update drop the object until it is destroyed.
 */
using System;
using UnityEngine;

public class sq_bonus : MonoBehaviour
{
	Transform _thisTransform;
	Vector3 basePosition;
	Vector3 targetPosition;
	/// <summary>
	/// Shared by the SmoothDamp approach, the post-arrival drift and the dismiss fall.
	/// </summary>
	Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Animation clock; Awake seeds it randomly so several pickups do not animate in step.
	/// </summary>
	float ttl;
	bool arrived;
	bool isSelected;
	bool isUpdatingColors;
	public bool isActive;
	float fadeTimeColor;
	float fadeStepColor;
	int bonusType;
	bool isDismiss;

	GameObject _PlayDesk;
	MainRoutine _Game;

	/// <summary>
	/// UV offsets added to the upper face vertices, indexed by bonus type minus one.
	/// </summary>
	Vector2[] typePosition = new Vector2[] {
		new Vector2 (0.000f, 0f),	//swap
		new Vector2 (0.250f, 0f),	//remove
		new Vector2 (0.500f, 0f),	//shuffle
		new Vector2 (0.750f, 0f),	//return
		new Vector2 (0.000f, -0.25f)//skip
	};
        
	// Use this for initialization
	void Awake ()
	{
		_thisTransform = transform;
		_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();

		// Starts 10 units below its spawn point so the first approach rises into place.
		_thisTransform.position = _thisTransform.position + new Vector3 (0f, -10f, 0f);
		ttl = UnityEngine.Random.Range (0f, 3f);
		isDismiss = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Repeats every frame while the game is not in state 1; Dismiss only rewrites the same
		// slot values, so repeating it is harmless.
		if (_Game.gameState != 1) {      		
			Dismiss ();           
		}
        

		if (isDismiss) {			
            
			// The fall uses a downward acceleration of 29.43 units per second squared, and the
			// object is destroyed once it drops below y = -10 or leaves every camera.
			velocity.y -= 29.43f * UnityEngine.Time.deltaTime;		
			_thisTransform.position += velocity * UnityEngine.Time.deltaTime;
                        
			if (_thisTransform.position.y < -10 || !renderer.isVisible) {
				UnityEngine.Object.Destroy (gameObject);
			}
			return;
		}
        
		Vector3 TargetDynamic = basePosition;
		ttl += Time.deltaTime;

		// Plays 64 frames of an 8x8 sheet in each 4-second cycle. For example, ttl 2.3 gives frame
		// 36, which is column 4 and row 4, so the offset is (0.5, 0.5).
		int u = Mathf.FloorToInt ((ttl % 4.0f) / 4.0f * 64);
		Vector2 uvo = new Vector2 ((u % 8) * (1f / 8f), (u >> 3) * (1f / 8f));
        
		_thisTransform.renderer.material.SetTextureOffset ("_MainTex", uvo);
		_thisTransform.rotation = UnityEngine.Quaternion.Euler (0, 20f * Mathf.Cos (ttl), 0);

		float curdist = Vector3.Distance (_thisTransform.position, targetPosition);

		// On arrival a new random target is picked within ±0.02 of basePosition on each axis. Only
		// the first arrival clears velocity, which switches movement from SmoothDamp to drift.
		if (curdist < 0.025f) {
			float a = 0.02f;
			targetPosition = TargetDynamic + new Vector3 (UnityEngine.Random.Range (-a, a), UnityEngine.Random.Range (-a, a), UnityEngine.Random.Range (-a, a));
			if (!arrived) {
				arrived = true;
				velocity = Vector3.zero;
			}
		}

		if (!arrived) {			
			_thisTransform.position = Vector3.SmoothDamp (_thisTransform.position, targetPosition, ref velocity, 0.5f);
		} else {
			// The drift steers velocity a little toward the jittered target each frame, giving a
			// loose wobble rather than a snap.
			velocity = Vector3.Lerp (velocity, (targetPosition - _thisTransform.position), UnityEngine.Time.deltaTime);			
			_thisTransform.position += velocity * UnityEngine.Time.deltaTime * 15f;						
		}

		if (isUpdatingColors) {
			UpdateColors ();
		}
	}


	/// <summary>
	/// Moves the rest point as well as the target, so the ±0.75 z shifts from activation and
	/// deactivation stack and then cancel.
	/// </summary>
	public void SetTarget (Vector3 targ)
	{
		basePosition = targ;
		targetPosition = basePosition;
	}


	/// <summary>
	/// The type is 1-based and must be 1 to 5, because Bonuses and typePosition are indexed by type
	/// minus one. If the slot already holds a pickup, this duplicate destroys itself.
	/// </summary>
	public void InitBonus (int type = 0)
	{
		float BoardX = 3.343f;
		float BoardSizeX = 1.7428718f;
		float BoardZ = 0.453f;
		float BoardSizeZ = 0.2449447f;

		if (_Game.Bonuses [type - 1].isPresent) {
			Destroy (gameObject);
			return;
		}

		bonusType = type;

		Renderer[] childrenRenderers = GetComponentsInChildren<Renderer> ();
		// Edits the mesh of the second renderer found. Only vertices with v ≥ 0.74 are shifted,
		// which selects the face region of the texture.
		Mesh MeshBase = childrenRenderers [1].GetComponent<MeshFilter> ().mesh;
		Vector2[] ouv = MeshBase.uv;
        
		for (int i = 0; i < ouv.Length; i++) {
			if (ouv [i].y >= 0.74f) {
				ouv [i] += typePosition [type - 1];
			}
		}

		MeshBase.uv = ouv;

		switch (bonusType) {
		case 1:
			// Slot n sits at x = 3.343 − (n−1)·1.7428718 and z = 0.453 + (n−1)·0.2449447. For type
			// 3 that gives x ≈ −0.1427 and z ≈ 0.9429.
			SetTarget (new Vector3 (BoardX - 0 * BoardSizeX, -2.75f, 0 * BoardSizeZ + BoardZ));
			break;
		case 2:
			SetTarget (new Vector3 (BoardX - 1 * BoardSizeX, -2.75f, 1 * BoardSizeZ + BoardZ));
			renderer.material.color = Color.red;
			break;
		case 3:
			SetTarget (new Vector3 (BoardX - 2 * BoardSizeX, -2.75f, 2 * BoardSizeZ + BoardZ));
			renderer.material.color = Color.green;
			break;
		case 4:
			SetTarget (new Vector3 (BoardX - 3 * BoardSizeX, -2.75f, 3 * BoardSizeZ + BoardZ));
			renderer.material.color = Color.yellow;
			break;
		case 5:
			SetTarget (new Vector3 (BoardX - 4 * BoardSizeX, -2.75f, 4 * BoardSizeZ + BoardZ));
			renderer.material.color = Color.magenta;
			break;

		}

		_Game.Bonuses [bonusType - 1].isPresent = true;
		_Game.Bonuses [bonusType - 1].bonusObject = gameObject;		
		_Game._Audio.SoundShot (_Game._Audio.s_gameBonus);
	}


	/// <summary>
	/// Scales each component of p − v by the sine of its own angle in degrees. An angle of 90 keeps
	/// the full difference and 0 removes it.
	/// </summary>
	Vector3 VectorPivot (Vector3 v, Vector3 p, float a, float b, float g)
	{
		Vector3 vp;

		vp.x = (p.x - v.x) * Mathf.Sin (a * Mathf.Deg2Rad);
		vp.y = (p.y - v.y) * Mathf.Sin (b * Mathf.Deg2Rad);
		vp.z = (p.z - v.z) * Mathf.Sin (g * Mathf.Deg2Rad);

		return vp;
	}


	public void BonusActivate ()
	{

		// Activation is refused until _Game.SquardsReady returns true.
		if (!_Game.SquardsReady ()) {
			return;
		}

		isActive = true;

		SetTarget (basePosition + new Vector3 (0f, 0f, 0.75f));
		arrived = false;

		// This pickup's Bonuses entry is still inactive here, because it is written only at the
		// end, so only other active pickups are deactivated.
		for (int i = 0; i < 5; i++) {
			if (_Game.Bonuses [i].isPresent && _Game.Bonuses [i].isActive) {
				_Game.Bonuses [i].bonusObject.GetComponent<sq_bonus> ().BonusDeactivate ();
			}
		}

		switch (bonusType) {
		case 1:           //スワプ                                       
			_Game.UntakeSquard ();
			_Game.touchMode = 1;
			break;
		case 2:
			_Game.UntakeSquard ();
			_Game.touchMode = 2;
			break;
		// Cases 3 to 5 deactivate at once, so isActive is false when it is stored below and the z
		// shift cancels out.
		case 3:           //シャッフル
			_Game.Shuffle ();
			BonusDeactivate ();
			break;
		case 4:           //リバート
			_Game.RevertField ();
			BonusDeactivate ();
			Dismiss ();
			break;
		case 5:           //ライフ or スキップ
			_Game.gameLives++;
			_Game.level++;

			// Levels 1, 2 and 3 set the limit to 180, 120 and 60. Any other level lowers the
			// current limit by 1, down to a floor of 1; for example, 60 becomes 59.
			switch (_Game.level) {
			case 1:
				_Game.gameTimeLimit = 180;
				break;
			case 2:
				_Game.gameTimeLimit = 120;
				break;
			case 3:
				_Game.gameTimeLimit = 60;
				break;
			default:
				_Game.gameTimeLimit = _Game.gameTimeLimit > 1 ? _Game.gameTimeLimit - 1 : 1;
				break;
			}

			_Game.RegenerationField (false, true);
			_Game._Notify.AddNotify (_Game._Lang.GetText ("tip_skip", -1), 1, 0, 0);
			BonusDeactivate ();
			Dismiss ();
			break;
		}

		_Game.Bonuses [bonusType - 1].isActive = isActive;
		_Game._Audio.SoundShot (_Game._Audio.s_squardTake);
	}

	public void BonusDeactivate ()
	{
		isActive = false;

		SetTarget (basePosition + new Vector3 (0f, 0f, -0.75f));
		arrived = false;

		switch (bonusType) {
		case 1:
		case 2:
		case 3:
		case 4:
			_Game.UntakeSquard ();
			_Game.touchMode = 0;
			break;
		// Type 5 leaves touchMode and the taken square alone.
		case 5:           //ライフ
			break;
		
		}

		_Game.Bonuses [bonusType - 1].isActive = isActive;
		_Game._Audio.SoundShot (_Game._Audio.s_squardTake);
	}

	void OnMouseDown ()
	{
		if (isDismiss || _Game.optionTutorial || _Game.isPaused) {
			return;
		}

		if (isActive) {
			BonusDeactivate ();
		} else {
			BonusActivate ();
		}
	}


	/// <summary>
	/// OnMouseOver fires every frame while the cursor is over the object. The isSelected guard
	/// keeps the hover sound and the fade start to one per entry.
	/// </summary>
	public void OnMouseOver ()
	{
		if (isSelected || isDismiss) {
			return;
		}

		isSelected = true;
		UpdateColors (1f);
		_Game.Bonuses [bonusType - 1].isHover = isSelected;
		_Game._Audio.SoundShot (_Game._Audio.s_squardHover);
	}

	void OnMouseExit ()
	{
		if (isDismiss) {
			return;
		}

		isSelected = false;
		UpdateColors (1f);
		_Game.Bonuses [bonusType - 1].isHover = isSelected;
	}

	void UpdateColors (float trange = 0)
	{

		if (trange > 0) {
			isUpdatingColors = true;
			fadeTimeColor = Time.time;
			fadeStepColor = trange;
		}

		float timeframe = Time.time - fadeTimeColor;
				
		if (timeframe > fadeStepColor) {
			timeframe = fadeStepColor;
			isUpdatingColors = false;
		}

		timeframe = timeframe / fadeStepColor;

	}

	public void Dismiss ()
	{
		isDismiss = true;
		_Game.Bonuses [bonusType - 1].bonusObject = null;
		_Game.Bonuses [bonusType - 1].isActive = false;
		_Game.Bonuses [bonusType - 1].isHover = false;
		_Game.Bonuses [bonusType - 1].isPresent = false;
		// Resets the slot's event countdown from BonusEventsLimit so a new pickup of this type can
		// appear later.
		_Game.Bonuses [bonusType - 1].eventsLeft = _Game.BonusEventsLimit [bonusType - 1];
	}
}
