/*
 * Runs one board square: its flight into place, its flips, hint spins, hover shine, a pulse while
 * taken, and its fall when dismissed. The integer status decides which animation Update runs.
 * Status 2 waits for dismissTime and then becomes 1, the falling state. Statuses 3 and 4 play
 * flips, and 5 is a one-shot hint request handled by Hinting. SetStatus and Dismiss are the entry
 * points for other code, and NewTarget sends the square to a new cell. fttl is a single timer
 * shared by the flip, hint and options-example animations, and SetStatus resets it.
 */
using System;
using UnityEngine;

public class sq_logic : MonoBehaviour
{
	Transform _thisTransform;

	bool tDir = true;

	public Vector3 targetPosition;
	public Vector3 tp1;
	public Vector3 tp2;

	Quaternion origRotation;
	Quaternion targetRotation;
	Quaternion hintRotation;
	Quaternion hintRotation2;

	bool isSelected;
	bool isUpdatingColors;
	bool isRotating;
	bool isUpdatingTransform;

	public bool isTaken;
	public bool isOptions;
	bool isInited;

	float liftSpeed = 500;
	double dismissTime;

	public int status;
	public int oldstatus;
	public int nextType;

	public Texture[] Setting = new Texture[8];

	public Color origColor1;
	public Color origColor2;
	public Color hlColor1;
	public Color hlColor2;

	float baseBrightness = 0.9f;
	float baseSatuaration = 0.7f;

	float fadeTimeColor;
	float fadeStepColor;
	float fadeTimeTransform;
	float fadeStepTransform;

	float rotx, roty, rotz;
	Vector3 velocity;

	Vector2[] typePosition = new Vector2[] {
		new Vector2 (0.000f, 1f),	//SQ_CIRCLE
		new Vector2 (0.250f, 1f),	//SQ_STAR
		new Vector2 (0.500f, 1f),	//SQ_TRIANGLE
		new Vector2 (0.750f, 1f),	//SQ_SQUARE
		new Vector2 (0.000f, 0.75f),	//SQ_CROSS
		new Vector2 (0.250f, 0.75f),	//SQ_LETTER_F
		new Vector2 (0.500f, 0.75f),	//SQ_LETTER_Y
		new Vector2 (0.750f, 0.75f),	//SQ_CYRILLIC_G
		new Vector2 (0.000f, 0.50f)	//SQ_INVERT
	};

	public int sqType;
	public int fieldpos_x;
	public int fieldpos_y;
	public int fieldpos_x_original;
	public int fieldpos_y_original;

	/// <summary>
	/// Holds the untouched face UVs captured on the first InitSquard, so a mesh can have at most
	/// 1024 vertices.
	/// </summary>
	Vector2[] ouvs = new Vector2[1024];

	MainRoutine _Game;

	float weight;
	float dist;
	float rate;
	float fttl;
	public GameObject ScoreBaloon;

	public bool isReady;
	public int transferState;

	// Use this for initialization
	void Start ()
	{		
		_thisTransform = transform;
		targetPosition = _thisTransform.position;
		origRotation = _thisTransform.rotation;

		// Picks one of four flip axes: ±x or ±y, each turned 180°.
		if (UnityEngine.Random.value > 0.5f) {
			rotx = 1;
			roty = 0;
		} else {
			rotx = 0;
			roty = 1;
		}

		if (UnityEngine.Random.value > 0.5f) {
			rotx *= -1;
			roty *= -1;
		}	

		targetRotation = _thisTransform.rotation * UnityEngine.Quaternion.Euler (new Vector3 (180 * rotx, 180 * roty, 0));
        
        
		dist = UnityEngine.Random.Range (10f, 20f);
		float ang = UnityEngine.Random.Range (0f, 360f);

		// Spawns at a random point 10 to 20 units away in the XY plane with z = 0, then flies back
		// to its placed position, which is stored in targetPosition.
		_thisTransform.position = new Vector3 (_thisTransform.position.x + dist * UnityEngine.Mathf.Cos (ang * Mathf.Deg2Rad), _thisTransform.position.y + dist * UnityEngine.Mathf.Sin (ang * Mathf.Deg2Rad), 0);
		dist = UnityEngine.Vector3.Distance (_thisTransform.position, targetPosition);

		_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();

		transferState = 0;
        
		origColor1 = UnityEngine.Color.grey;
		hlColor1 = UnityEngine.Color.white;
		hlColor2 = UnityEngine.Color.grey;
        
		isReady = false;

		if (_Game.gameTime > 0) {
			_Game._Audio.SoundShot (_Game._Audio.s_squardReturn);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 d = new Vector3 ();

		if (status == 2 && dismissTime <= UnityEngine.Time.time) {
			status = 1;
		}

		if (status == 1) {
			velocity.y -= 29.43f * UnityEngine.Time.deltaTime;
			_thisTransform.position += velocity * UnityEngine.Time.deltaTime;
			if (_thisTransform.position.y < -10 || !renderer.isVisible) {
				UnityEngine.Object.Destroy (gameObject);
			}
		} else {	//if transform
			// The !isReady check makes even a zero-length move reach the snap branch and set
			// isReady.
			if (_thisTransform.position != targetPosition || !isReady) {

				// The path runs from tp2 to tp1 to targetPosition. transferState counts down after
				// each waypoint, so NewTarget with st = 2 lifts off along forward, travels, and
				// then settles.
				switch (transferState) {
				case 0:
					d = targetPosition;
					break;
				case 1:
					d = tp1;
					break;
				case 2:
					d = tp2;
					break;
				}
				
				if (dist == 0) {
					dist = UnityEngine.Vector3.Distance (_thisTransform.position, d);
				}

				// Progress grows by deltaTime² · liftSpeed / dist each frame. For example, with
				// dist 10 and deltaTime 0.02 it grows by 0.02. Each Lerp starts from the current
				// position, so the motion eases in sharply.
				rate = 1 / dist * liftSpeed * UnityEngine.Time.deltaTime;
				weight += UnityEngine.Time.deltaTime * rate;

				// Within 0.05 units the square snaps to the waypoint and resets weight. dist = 0
				// makes the next waypoint measure its own distance.
				if (UnityEngine.Vector3.Distance (_thisTransform.position, d) > 0.05f) {					
					_thisTransform.position = UnityEngine.Vector3.Lerp (_thisTransform.position, d, UnityEngine.Mathf.SmoothStep (0, 1, weight));
				} else {
					_thisTransform.position = d;
					weight = 0;

					if (transferState > 0) {
						transferState--;
						dist = 0;
					
					} else {
						if (_Game.gameState == 1) {
							_Game._Audio.SoundShot (_Game._Audio.s_squardAppear);
						}
                    
						isReady = true;
					}
				}
			}
		}

		if ((status == 5) || (isRotating)) {
			Hinting ();
		}
        
		if (isOptions) {

			fttl += Time.deltaTime;

			if (fttl > 1f) {
				_thisTransform.rotation = _thisTransform.rotation * UnityEngine.Quaternion.Euler (new Vector3 (0, 360 * UnityEngine.Time.deltaTime, 0));
			}
			
			// In options-example mode the square spins at 360° per second after 1 s, switches its
			// face at 1.5 s, and at 2 s restarts with a timer of 0 to 0.5 s and a new face type
			// different from the current one.
			if (fttl > 1.5f && sqType != nextType) {
				sqType = nextType;
				InitSquard (sqType);
			}
			
			if (fttl > 2f) {
				fttl = UnityEngine.Random.Range (0f, 0.5f);
				while (sqType == nextType) {
					nextType = UnityEngine.Random.Range (0, 9);
				}
                    
				_thisTransform.rotation = UnityEngine.Quaternion.Euler (Vector3.zero);
			}
		}

		if (status == 3 || status == 4) {
			// The flip takes 0.5 s from origRotation to targetRotation. Any hint spin still
			// running is snapped back first so the flip starts from a clean orientation.
			if (fttl < 0.5f) {

				if (isRotating) {
					_thisTransform.rotation = hintRotation;
					isRotating = false;
				}

				fttl += Time.deltaTime;
            
				if (fttl < 0.5f) {                        
					_thisTransform.rotation = Quaternion.Lerp (origRotation, targetRotation, fttl * 2f);
				} else {
					// Status 4 returns to idle and picks a new flip axis. Status 3 stays at 3 with
					// the timer spent, so it will not flip again until SetStatus resets fttl.
					if (status == 4) {
						status = 0;
						if (UnityEngine.Random.value > 0.5f) {
							rotx = 1;
							roty = 0;
						} else {
							rotx = 0;
							roty = 1;
						}
		            
						if (UnityEngine.Random.value > 0.5f) {
							rotx *= -1;
							roty *= -1;
						}
					}
					_thisTransform.rotation = targetRotation;
					origRotation = targetRotation;
					targetRotation = _thisTransform.rotation * UnityEngine.Quaternion.Euler (new Vector3 (180 * rotx, 180 * roty, 0));
				}
			}
		}        

		if (isUpdatingColors) {
			UpdateColors ();
		}

		if (isUpdatingTransform) {
			UpdateTransform ();
		}


		// When the game leaves state 1, each live square lowers SquardsLeft once. The Dismiss call
		// sets status 2, which stops this branch from running again.
		if (_Game.gameState != 1 && status != 2 && status != 1 && !isOptions) {
			_Game.SquardsLeft--;
			Dismiss (0.5f);
			_thisTransform.parent = null;
		}
	}

	public void NewTarget (Vector3 t, int st = 0)
	{
		isReady = false;
		transferState = st;
		targetPosition = t;
		dist = 0;


		float offset = 0.5f;
		if (UnityEngine.Random.value > 0.5) {
			offset = -0.5f;
		}
		// tp1 lies ±0.5 along the current forward from the destination, and tp2 lies the same
		// distance from the current position.
		tp1 = targetPosition + _thisTransform.forward * offset;
		tp2 = _thisTransform.position + _thisTransform.forward * offset;
	}

	void Hinting ()
	{

		// A hint request is used up here and the previous status comes back. Only squares at
		// either hint cell start a spin, which records the rotation to return to.
		if (status == 5) {
			status = oldstatus;
            
			if ((_Game.hint_x1 == fieldpos_x && _Game.hint_y1 == fieldpos_y) ||
                (_Game.hint_x2 == fieldpos_x && _Game.hint_y2 == fieldpos_y)) {
				isRotating = true;
				hintRotation = _thisTransform.rotation;
			} else {
				return;
			}
		}

		fttl += Time.deltaTime;

		// Spins around local z at 360° per second for one second of fttl, then restores the saved
		// rotation.
		if (fttl <= 1) {
			_thisTransform.Rotate (Vector3.forward * Time.deltaTime * 360);
		} else {
			_thisTransform.rotation = hintRotation;
			isRotating = false;
		}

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

		// Shininess drops to 0.05 at once while hovered and fades back up to 1 over the fade
		// period after the cursor leaves.
		if (isSelected) {
			_thisTransform.renderer.material.SetFloat ("_Shininess", 0.05f);
		} else {
			_thisTransform.renderer.material.SetFloat ("_Shininess", Mathf.Lerp (0.05f, 1f, timeframe));
		}
	}
	
	void UpdateTransform (float trange = 0)
	{
		
		if (trange > 0) {
			isUpdatingTransform = true;
			fadeTimeTransform = Time.time;
			fadeStepTransform = trange;
		}
		
		
		float timeframe = Time.time - fadeTimeTransform;
		
		if (timeframe > fadeStepTransform) {
			timeframe = fadeStepTransform; 
            
			// While taken, the timer restarts at each period end and tDir flips, so the pulse
			// repeats. Once not taken, it stops at the end of a period where tDir is false.
			if (isTaken) {
				fadeTimeTransform = Time.time;
				tDir = tDir ? false : true;
				timeframe = 0;
			} else {
                
				if (!tDir) {
					isUpdatingTransform = false;
				}
			}
            
		}
		
        
		timeframe = timeframe / fadeStepTransform;
		timeframe = tDir ? timeframe : 1 - timeframe;
        
		// sin(π·t) goes from 0 to 1 and back to 0 over t in [0, 1], giving scale 1 → 1.2 → 1.
		// Because sin(π(1−t)) equals sin(π·t), flipping tDir does not change the shape of the
		// pulse.
		timeframe = Mathf.Sin (timeframe * Mathf.PI);
        
		_thisTransform.localScale = Vector3.Lerp (new Vector3 (1f, 1f, 1f), new Vector3 (1.2f, 1.2f, 1.2f), timeframe);
	}
    
	public void Dismiss (float ttl = 3f)
	{
		if (status == 1 || status == 2) {
			return;
		}
		// The start of the fall is delayed by a random amount up to ttl seconds. Repeat calls are
		// ignored once status is 1 or 2.
		status = 2;
		dismissTime = Time.time + UnityEngine.Random.value * ttl;
                
		// Only an immediate dismiss outside options mode spawns a green +score balloon worth
		// singlescore × gameMultiplier.
		if (ttl == 0f && !isOptions) {
			GameObject baloon = Instantiate (ScoreBaloon, _thisTransform.position, _thisTransform.rotation) as GameObject;
			baloon.GetComponent<baloon_logic> ().startColor = new Color32 (0, 255, 0, 255);
			baloon.GetComponent<TextMesh> ().text = "+" + (_Game.singlescore * _Game.gameMultiplier);
		}		
	}

	void OnMouseOver ()
	{
		if (isSelected) {
			return;
		}
        
		isSelected = true;
		UpdateColors (0.5f);
		_Game._Audio.SoundShot (_Game._Audio.s_squardHover);
	}

	void OnMouseExit ()
	{
		if (!isSelected) {
			return;
		}
		isSelected = false;
		UpdateColors (0.5f);
	}


	void OnMouseDown ()
	{
		if (status > 0 || _Game.optionTutorial) {
			return;
		}
		_Game.TakeSquard (gameObject);
	}

	public void SetTaken (bool t = false)
	{
		isTaken = t;
		if (isTaken) {
			UpdateTransform (1f);
		}
	}
	
	public void SetStatus (int s)
	{
		// Dismissing or falling squares ignore all status changes. A new hint request is dropped
		// while one is pending or a hint spin is running.
		if (status == 1 || status == 2) {
			return;
		}
		if (status == 5 && s == 5) {
			return;
		}

		if (s == 5 && isRotating) {
			return;
		}

		// Restarts the shared timer and remembers the prior status so Hinting can restore it.
		fttl = 0f;
		oldstatus = status;
		status = s;
	}

	public void InitSquard (int type, int x = 0, int y = 0)
	{
		sqType = type;
		fieldpos_x = x;
		fieldpos_y = y;
		fieldpos_x_original = x;
		fieldpos_y_original = y;
        
		if (_Game == null) {
			_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();
		}

		// InitSet reads optionSet before the clamp, so the clamp to at most 2 only affects later
		// reads.
		InitSet (_Game.optionSet);
		_Game.optionSet = _Game.optionSet > 2 ? 2 : _Game.optionSet;

		Mesh MeshBase = gameObject.GetComponent<MeshFilter> ().mesh;
		Vector2[] ouv = MeshBase.uv;

		for (int i = 0; i < ouv.Length; i++) {
			if (ouv [i].y >= 0.74f) {
				if (!isInited) {
					ouvs [i] = ouv [i];
				}
				// Face UVs are rebuilt from the captured originals each time, so repeated calls
				// swap the face instead of piling up offsets.
				ouv [i] = ouvs [i] + typePosition [type];
			}
		}
		MeshBase.uv = ouv;

		if (!isInited) {
			nextType = UnityEngine.Random.Range (0, 9);
		}

		isInited = true;
	}

	public void InitSet (int setting = 0)
	{

		gameObject.renderer.material.mainTexture = Setting [setting];
            
	}

	public void SetExample (float t = 0)
	{
		isOptions = true;
		fttl = t == 0f ? UnityEngine.Random.Range (0f, 0.5f) : t;
	}

	Color GenerateColor (float lowlimit = 1.5f, float k = 1, float offset = 0)
	{
		// Draws random colours until r + g + b exceeds lowlimit. With the defaults the sum can
		// reach 3, so the loop ends only if lowlimit is below 3·k + 3·offset.
		while (true) {
			float r, g, b;
			r = UnityEngine.Random.value * k + offset;
			g = UnityEngine.Random.value * k + offset;
			b = UnityEngine.Random.value * k + offset;
			if (r + g + b > lowlimit) {
				return new Color (r, g, b);
			}
		}
	}

	Color GenColor (float spectrumSaturation = 0, float spectrumBrightness = 0)
	{		
		float s = UnityEngine.Random.Range (baseSatuaration - spectrumSaturation, baseSatuaration + spectrumSaturation);
		float v = UnityEngine.Random.Range (baseBrightness - spectrumBrightness, baseBrightness + spectrumBrightness);
		
		return new HSBColor (UnityEngine.Random.Range (0f, 1f), s, v).ToColor ();		
	}

	Color GenColorG (float spectrumSaturation = 0, float spectrumBrightness = 0)
	{		
		// Hue comes from the square type; for example, type 3 gives hue ≈ 0.333.
		float h = sqType / 9f;
		float s = UnityEngine.Random.Range (baseSatuaration - spectrumSaturation, baseSatuaration + spectrumSaturation);
		float v = UnityEngine.Random.Range (baseBrightness - spectrumBrightness, baseBrightness + spectrumBrightness);
		
		return new HSBColor (h, s, v).ToColor ();		
	}
}
