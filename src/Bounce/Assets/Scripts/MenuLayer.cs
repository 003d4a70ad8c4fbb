/*
 * Draws the whole menu and HUD as one mesh that is rebuilt in place. The mesh holds three kinds of
 * elements kept in fixed arrays: textured quads, pressable buttons and nine-slice boxes, plus
 * GUIText objects that follow some of them. Awake fixes the camera scale and Start caches the game
 * components. The first LateUpdate after the game reports itself initialized runs MenuInit, which
 * lays out every element and builds the mesh once through GenerateMenuMesh. After that, each
 * LateUpdate drives HUD values and slides every element between an off-screen home and an
 * on-screen menu position, depending on whether its group equals the game state, then rewrites
 * only the flagged vertices and uploads them. Presses are hit-tested against the current vertex
 * positions and dispatched on release by element index, so the index order set in MenuInit is
 * relied on throughout.
 */
using UnityEngine;

/// <summary>
/// The vertex buffer layout is fixed. Quad i uses vertices 4i to 4i+3, button i starts at
/// 4*maxQuads+4i, and box i starts at 4*maxQuads+4*maxButtons+16i. Every update, UV and hit-test
/// method recomputes these offsets, so the element counts must not change after GenerateMenuMesh
/// has run.
/// </summary>
public class MenuLayer : MonoBehaviour {
	/// <summary>
	/// One slot describes an element of any kind, but some fields differ in meaning by array. For
	/// buttons and boxes, width and height are half extents around the centre. For quads they are
	/// the full size, measured right and down from the top-left corner.
	/// </summary>
	public struct GUIElem
	{
		/// <summary>
		/// The game state in which the element is shown; CheckStates compares it with
		/// _Game.gameState every frame.
		/// </summary>
		public int group;
		/// <summary>
		/// Atlas cell number, turned into a UV rectangle by ButtonPosCalculate.
		/// </summary>
		public int iconID;
		/// <summary>
		/// Press progress for buttons: 0 when released, 1 when fully pressed. It shrinks the drawn
		/// button by up to 10 percent.
		/// </summary>
		public float dtPress;
		public float dtMove;
		public float width;
		public float height;
		/// <summary>
		/// dtMove blends from homePosition at 0, off screen where the element waits, to
		/// menuPosition at 1, where it is shown.
		/// </summary>
		public Vector3 homePosition;
		public Vector3 menuPosition;
		/// <summary>
		/// For buttons this is an extra offset blended in by gameview_dt. For quads it is a copy of
		/// menuPosition taken at the end of MenuInit; it serves as the rest point for wobble and as
		/// the anchor for text.
		/// </summary>
		public Vector3 basePosition;
		/// <summary>
		/// For quads the whole rectangle is used. Buttons and boxes use only its corner, with the
		/// size taken from ELEMENT_UVW/UVH and BOX_UVH.
		/// </summary>
		public Rect textureRect;
		/// <summary>
		/// Disabled elements are skipped by the animation step in CheckStates and by the hit test
		/// in OwnMouseDown.
		/// </summary>
		public bool isDisabled;
		/// <summary>
		/// Set by OwnMouseDown and consumed and cleared by OwnMouseUp.
		/// </summary>
		public bool isPressed;
		public bool isMoving;
		/// <summary>
		/// Means the element's vertices must be rewritten. CheckStates rebuilds every flagged
		/// element, and the button and box update methods clear the flag once their animation
		/// settles.
		/// </summary>
		public bool isUpdating;
		/// <summary>
		/// Only quads with isControl are hit-tested in OwnMouseDown.
		/// </summary>
		public bool isControl;
		/// <summary>
		/// A GUIText object that is moved to the element's viewport position and shown or hidden
		/// with it.
		/// </summary>
		public GameObject AnchoredGO;
		/// <summary>
		/// The fraction, from 0 to 1, of a quad's width and of its texture width that is drawn,
		/// cropped from the right. The meters and volume bars use it.
		/// </summary>
		public float part;
		/// <summary>
		/// Size 1 is full size. Below 1, each horizontal edge and each vertical edge moves inward
		/// by (1 - size)/2 of that dimension.
		/// </summary>
		public float size;
	}
	// 20x16
	public const int ELEMENTS = 320;
	/// <summary>
	/// One atlas cell is 1/16 of the texture in each direction. ButtonPosCalculate indexes a
	/// 16-column grid of these cells.
	/// </summary>
	public const float ELEMENT_UVW = 0.0625f;
	public const float ELEMENT_UVH = 0.0625f;
	public const float ELEMENT_W = 1f;
	public const float ELEMENT_H = 1f;
	public const float ELEMENT_W2 = 0.5f;
	public const float ELEMENT_H2 = 0.5f;
	/// <summary>
	/// Full size of each title letter quad, in mesh units.
	/// </summary>
	public const float ELEMENT_L = 2.75f;
	public const float BORDER = 0.75f;
	/// <summary>
	/// BOX_UVH is one eighth of a cell (0.0625/8), and BOX_BORDER is one eighth of ELEMENT_W. The
	/// nine-slice border therefore takes the same fraction of a cell in texture space as of a
	/// one-unit element in mesh space.
	/// </summary>
	public const float BOX_UVH = 0.0078125f;
	public const float BOX_BORDER = 0.125f;
	/// <summary>
	/// Number of example tiles spawned on the options screen.
	/// </summary>
	public const int EXAMPLES = 5;
	/// <summary>
	/// Replacement fonts chosen in Awake: entries 0-3 for a height ratio of 2 and above, entries
	/// 4-7 for 1.5 up to 2. Each group of four follows the source font names in order, so at least
	/// eight entries are needed.
	/// </summary>
	public Font[] FontHD;
	public GUIElem[] GUIButtons = new GUIElem[ELEMENTS];
	public GUIElem[] GUIBoxes = new GUIElem[ELEMENTS];
	public GUIElem[] GUIQuads = new GUIElem[ELEMENTS];
	/// <summary>
	/// GUIText objects addressed by fixed index throughout. MenuInit ties many of them to elements
	/// through AnchoredGO.
	/// </summary>
	public GameObject[] AnchoredText;
	/// <summary>
	/// Backing arrays for the single mesh, sized for 4*ELEMENTS vertices and 6*ELEMENTS indices.
	/// MenuInit's 58 quads, 41 buttons and 18 boxes use 58*4+41*4+18*16 = 684 vertices and
	/// 58*6+41*6+18*54 = 1566 indices. Any new elements must keep within these sizes.
	/// </summary>
	private Vector3[] newVertices = new Vector3[ELEMENTS * 4];
	private Vector3[] newNormals = new Vector3[ELEMENTS * 4];
	private Vector2[] newUV = new Vector2[ELEMENTS * 4];
	private int[] newTriangles = new int[ELEMENTS * 6];
	/// <summary>
	/// Write cursors shared by GenerateMenuMesh and every mesh and UV method. Each method sets Vi
	/// itself. GenerateMenuMesh relies on them leaving Vi just past the element they wrote.
	/// </summary>
	private int Vi, Ti;
	/// <summary>
	/// Element counts set by MenuInit. They stay 0 until then, so the CheckStates loops do nothing
	/// before the menu exists.
	/// </summary>
	private int maxButtons = 0;
	private int maxBoxes = 0;
	private int maxQuads = 0;
	/// <summary>
	/// -1 means the board filter has not yet been taken from the options. LateUpdate copies
	/// optionChance and optionTimed into it only on the first build.
	/// </summary>
	private int boardChance = -1;
	/// <summary>
	/// 0 selects timed scores and 1 untimed; the board labels and LateUpdate both use this mapping.
	/// </summary>
	private int boardTime = 0;
	private bool boardOnline;
	/// <summary>
	/// 0 or 1, set by quads 21 and 22; it selects the second half of each board block in
	/// UpdateTextBoard.
	/// </summary>
	private int boardSort = 0;
	/// <summary>
	/// Seconds spent in state 5. Button 36 is held hidden until this reaches 300.
	/// </summary>
	private float oldschooltimer = 0f;
	/// <summary>
	/// Pixels per two mesh units. Awake keeps 128 for heights up to 768 and scales it with height
	/// above that, so the view height stays 12 units on taller screens.
	/// </summary>
	float osize = 128f;
	private Mesh mesh;
	private MainRoutine _Game;
	private Lang _Lang;
	private Tutorial2 _Tutorial;
	/// <summary>
	/// Awake gives viewLeft +aspect*orthoy and viewRight the negative of that. OwnMouseDown maps
	/// pixel x = 0 to viewRight, so in mesh units viewRight is the screen's left edge and viewLeft
	/// is its right edge.
	/// </summary>
	public float viewTop = 0f, viewBottom = 0f, viewRight = 0f, viewLeft = 0f;
	/// <summary>
	/// Dirty flags consumed at the end of CheckStates. refreshmesh uploads the vertices,
	/// refreshcollider reruns UpdateText, and refreshuv uploads the UVs.
	/// </summary>
	private bool refreshmesh = false;
	private bool refreshcollider = false;
	private bool refreshuv = false;
	/// <summary>
	/// Half height and half width of the view in mesh units, set in Awake.
	/// </summary>
	float orthoy = 8;
	float orthox = 8;
	/// <summary>
	/// Per-letter bob frequency and amplitude for the seven title letters, rolled once by
	/// InitLetters.
	/// </summary>
	private float[] lettersPos = new float[7];
	private float[] lettersAmp = new float[7];
	/// <summary>
	/// Indices recorded at mouse down and acted on at mouse up. They keep their old values when a
	/// press hits nothing.
	/// </summary>
	private int lastHitElement;
	private int lastHitQuad;
	public bool initialized = false;
	/// <summary>
	/// Pixel rectangle of the name field, placed over box 4 once the menu is built.
	/// </summary>
	private Rect inputrect;
	/// <summary>
	/// Example tiles created by ExamplesSpawn and released by ExamplesDismiss.
	/// </summary>
	private sq_logic[] _exampleSquard = new sq_logic[EXAMPLES];
	/// <summary>
	/// Close-view blend from 0 to 1. It adds basePosition to the in-game buttons.
	/// </summary>
	float gameview_dt;
	/// <summary>
	/// tbar is scratch space for the target fraction. meter0, meter1 and meter2 are the eased time,
	/// burst and multiplier fractions shown by quads 5, 4 and 3.
	/// </summary>
	private float tbar;
	private float meter0;
	private float meter1;
	private float meter2;
	/// <summary>
	/// The displayed score, eased toward the real score.
	/// </summary>
	private float HUDScore;
	private int HUDLevel;
	/// <summary>
	/// Level-change pulse phase. It counts down from π to -π after a new level.
	/// </summary>
	private float HUDLevelBeat;
	/// <summary>
	/// Result of inserting the final score into the local board at game over.
	/// </summary>
	private bool ishiscore;
	void Awake()
	{
		// Only screens taller than 768 pixels change osize or touch the anchored texts. At 768 or
		// below osize stays 128 and orthoy is Screen.height/128.
		if (Screen.height > 768) {
			// Example: a height of 1536 gives osize 256 and orthoy 1536/256 = 6. Every height
			// above 768 gives orthoy 6.
			osize = Screen.height / 768f * 128f;
			float ratio = Screen.height / 768f;
			float ratio_width = Screen.width / 1024f;
			// A ratio below 1.5 keeps the existing fonts and only rescales offsets and spacing.
			// From 1.5 up to 2 the fonts swap to FontHD[4..7], and from 2 up to FontHD[0..3].
			if (ratio < 1.5f) {
				foreach (GameObject GUI in AnchoredText) {
					// x scales by the width ratio against 1024 and y by the height ratio against
					// 768, less 14*(ratio-1) pixels. Example: ratio 1.25 turns a y offset of 100
					// into 125 - 3.5 = 121.5.
					GUI.guiText.pixelOffset = new Vector2 (
						GUI.guiText.pixelOffset.x * ratio_width,
						GUI.guiText.pixelOffset.y * ratio - 14.0f * (ratio - 1.0f)
					);
					GUI.guiText.lineSpacing = GUI.guiText.lineSpacing * ratio;
				}
			}
			else if (ratio < 2f) {
				foreach (GameObject GUI in AnchoredText) {
					GUI.guiText.pixelOffset = new Vector2 (
						GUI.guiText.pixelOffset.x * ratio_width,
						GUI.guiText.pixelOffset.y * ratio
					);
					GUI.guiText.lineSpacing = GUI.guiText.lineSpacing * ratio;
					// Fonts are matched by name; a font with any other name is kept unchanged.
					switch (GUI.guiText.font.name) {
					case "Roboto_18":
						GUI.guiText.font = FontHD[4];
						break;
					case "Roboto_28":
						GUI.guiText.font = FontHD[5];
						break;
					case "Roboto_30":
						GUI.guiText.font = FontHD[6];
						break;
					case "Roboto_36":
						GUI.guiText.font = FontHD[7];
						break;
					default:
						break;
					}
				}
			}
			else {
				foreach (GameObject GUI in AnchoredText) {
					GUI.guiText.pixelOffset = new Vector2 (
						GUI.guiText.pixelOffset.x * ratio_width,
						GUI.guiText.pixelOffset.y * ratio
					);
					GUI.guiText.lineSpacing = GUI.guiText.lineSpacing * ratio;
					switch (GUI.guiText.font.name) {
					case "Roboto_18":
						GUI.guiText.font = FontHD[0];
						break;
					case "Roboto_28":
						GUI.guiText.font = FontHD[1];
						break;
					case "Roboto_30":
						GUI.guiText.font = FontHD[2];
						break;
					case "Roboto_36":
						GUI.guiText.font = FontHD[3];
						break;
					default:
						break;
					}
				}
			}
		}
		// camera.orthographicSize is the half height, so one mesh unit is osize/2 pixels on
		// screen.
		orthoy = Screen.height / osize;
		orthox = Screen.width / osize;
		camera.orthographicSize = orthoy;
		// aspect*orthoy equals Screen.width/osize, the same value as orthox, so the view spans
		// -orthox to +orthox.
		viewLeft = Camera.main.aspect * orthoy;
		viewRight = Camera.main.aspect * -orthoy;
		viewTop = orthoy;
		viewBottom = -orthoy;
	}

	/// <summary>
	/// Callback passed to Social.localUser.Authenticate in Start. On success it records the flag.
	/// Only while the stored name is still the placeholder does it adopt the platform user name,
	/// refresh all texts and save prefs. A failure only logs.
	/// </summary>
	private void ProcessAuthentication (bool success)
	{
		if (success) {
			Debug.Log ("Authenticated");
			_Game.GameCenterAuth = success;
			// This placeholder is also what case 11 in OwnMouseUp writes when the name is left
			// empty.
			if (string.Equals(_Game.playerName, "Player Name")) {
				_Game.playerName = Social.localUser.userName;
				UpdateText();
				_Game.SavePrefs();
			}
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}
	
	// Use this for initialization
	void Start () {
		// All three components are looked up once on the object named Game and cached for the life
		// of the menu.
		_Game = GameObject.Find ("Game").GetComponent<MainRoutine>();
		_Lang = GameObject.Find ("Game").GetComponent<Lang>();
		_Tutorial = GameObject.Find ("Game").GetComponent<Tutorial2>();
		InitLetters ();
		// Authentication completes later through ProcessAuthentication.
		Social.localUser.Authenticate (ProcessAuthentication);
	}
	/// <summary>
	/// Runs only in game state 2, the options screen. It lays an IMGUI text field exactly over box
	/// 4, using the inputrect computed in LateUpdate.
	/// </summary>
	void OnGUI() {
		if (_Game.gameState != 2)
			return;
		GUI.skin = _Game.skin;
		// The field is limited to 32 characters. The result is compared with the stored name, so
		// only real edits go further.
		string tmpname = GUI.TextField(inputrect, _Game.playerName, 32, _Game.skin.customStyles[12]);
		if (string.Compare(tmpname, _Game.playerName) != 0) {
			// An edit whose last character is a control character is discarded instead of stored.
			if ((tmpname.Length > 0)&&(System.Char.IsControl(tmpname[tmpname.Length-1])))
				return;
			_Game.playerName = tmpname;
			// mode true rewrites only AnchoredText[0], the options column that shows the name,
			// instead of every menu text on each keystroke.
			UpdateText(true);
		}
	}
	/// <summary>
	/// Runs once per frame. It does the one-time build, state-specific animation and HUD values,
	/// mouse polling, and finally CheckStates. Because CheckStates comes last, any isUpdating, size
	/// or part change made earlier here appears on screen in the same frame.
	/// </summary>
	private void LateUpdate()
	{
		// The menu is built once, only after MainRoutine reports it is initialized, because
		// MenuInit reads option flags such as optionMusic and isDeviceGloomy from it.
		if ((initialized == false)&&(_Game.initialized)) {
			_Game.GetOnlineScores();
			// Board filters start from the player's current options only on this first build.
			if (boardChance < 0) {
				boardChance = _Game.optionChance;
				boardTime = _Game.optionTimed ? 0 : 1;
			}
			// MenuInit must run before UpdateText. It creates the mesh and the element counts that
			// the achievement icon UV updates and the later uv upload depend on.
			MenuInit ();
			UpdateText ();
			initialized = true;
			// Converts box 4's centre and half extents into a top-left GUI rectangle with y
			// flipped. Example: 1024x768 with osize 128 and viewRight -8 gives centre (-4, -2.5)
			// and half size (3.425, 0.425). That yields x = (-4-3.425)*64+512 = 36.8, y =
			// (-2.5+0.425)*-64+384 = 516.8, and a size of 438.4 by 54.4 pixels.
			inputrect = new Rect((GUIBoxes [4].menuPosition.x - GUIBoxes [4].width) * osize / 2f + Screen.width / 2,
		                     (GUIBoxes [4].menuPosition.y + GUIBoxes [4].height) * -osize / 2f + Screen.height / 2,
		                     GUIBoxes [4].width * osize,
		                     GUIBoxes [4].height * osize);


		}

		// Until 300 seconds have passed in state 5 since button 29 entered it, dtMove of button 36
		// is reset to 0 every frame, keeping the button near its home position. Case 29 sets the
		// timer to 9999 when optionOldSchool is already on, so then the button appears at once.
		if (_Game.gameState == 5) {
			oldschooltimer += Time.deltaTime;
			if (oldschooltimer < 300f) {
				GUIButtons[36].dtMove = 0f;
			}
		}

		// Title screen animation. menuPosition is moved around basePosition, and the quads are
		// flagged so CheckStates redraws them.
		if (_Game.gameState == 0) {
			for (int i = 0; i < 7; i ++) 
			{
				// Each of the title letters (quads 8 to 14) bobs around its rest height. Example:
				// frequency 3 and amplitude 0.2 swing a letter ±0.2 units with a period of 2π/3,
				// about 2.1 s.
				GUIQuads[i+8].menuPosition.y = (GUIQuads[i+8].basePosition.y) + 
					Mathf.Sin(Time.time * lettersPos[i]) * lettersAmp[i];
				GUIQuads[i+8].isUpdating = true;
			}
			// Quad 15 jitters randomly by up to 1/32 unit each frame. Quad 16 circles its rest
			// point with radius 0.125 every 2π/3 seconds. Their labels stay still because
			// UpdateQuadMesh anchors text to basePosition.
			GUIQuads[15].menuPosition.x = GUIQuads[15].basePosition.x + Random.Range (-0.03125f, 0.03125f);
			GUIQuads[15].menuPosition.y = GUIQuads[15].basePosition.y + Random.Range (-0.03125f, 0.03125f);
			GUIQuads[15].isUpdating = true;
			GUIQuads[16].menuPosition.x = GUIQuads[16].basePosition.x + Mathf.Cos(Time.time * 3f) * 0.125f;
			GUIQuads[16].menuPosition.y = GUIQuads[16].basePosition.y - Mathf.Sin(Time.time * 3f) * 0.125f;
			GUIQuads[16].isUpdating = true;
		}
		if (_Game.gameState == 1) {
			// Lives at or below zero enable the game-over box and the two summary quads.
			if (_Game.gameLives <= 0) {
				GUIBoxes[10].isDisabled = false;
				GUIQuads[23].isDisabled = false;
				GUIQuads[24].isDisabled = false;
				if (_Game.isScores == false) {
					// Six values, matching the six labels UpdateText writes into AnchoredText[20]:
					// level, score, combos, best multiplier, best time, and time since totalTime.
					AnchoredText[21].guiText.text = HUDLevel + "\n" + 
													_Game.Score + "\n" + 
													_Game.gameMultipliers + "\n" + 
													"x" + _Game.gameMultiplier_max + "\n" + 
													FloatToTime(_Game.bestTime > 0f ? _Game.bestTime : 0f) + "\n" +
													FloatToTime(Time.time - _Game.totalTime);
					if (_Game.optionMusic) {
						_Game._Audio.channel_music.Stop();
					}
					_Game._Audio.SoundShot(_Game._Audio.s_gameEnd);
					// Setting isScores right after means the summary, the music stop, the end
					// sound and the score insert happen once per game over.
					ishiscore = _Game.InsertLocalScores(_Game.Score);
					_Game.isScores = true;
				}
			}
			else {
				// Positive lives disable the game-over elements again, which takes them out of
				// animation and hit-testing.
				ishiscore = false;
				GUIBoxes[10].isDisabled = true;
				GUIQuads[23].isDisabled = true;
				GUIQuads[24].isDisabled = true;
			}

			// AnchoredText[39] is also the anchored text of button 6, whose visibility
			// UpdateButtonMesh sets as well. Its alpha follows cos(Time.time).
			if (_Game.optionTutorial) {
				// show tutorial anchored text. Else - hide for old players
				AnchoredText[26].SetActive(true);
				AnchoredText[39].SetActive(true);
				AnchoredText[39].guiText.material.color = new Color(1f, 1f, 1f, Mathf.Cos(Time.time));
			}
			else {
				AnchoredText[26].SetActive(false);
				AnchoredText[39].SetActive(false);
			}

			// While the close-view blend is mid-way, buttons 3 to 11 are rebuilt every frame so
			// they follow gameview_dt. Outside the blend the flag is cleared here, but
			// CheckStates, which runs later in the same frame, sets it again for any button still
			// pressing or moving.
			if (0f < gameview_dt && gameview_dt < 1f) {
				for (int k = 3; k <= 11; k ++) {
					GUIButtons[k].isUpdating = true;
				}
			}
			else {
				for (int k = 3; k <= 11; k ++) {
					GUIButtons[k].isUpdating = false;
				}
			}
			// The blend moves at 1.5 per second, toward 1 with optionCloseView on and toward 0
			// with it off, so a full switch takes 2/3 s.
			gameview_dt += _Game.optionCloseView ? Time.deltaTime * 1.5f : -Time.deltaTime * 1.5f;
			if (gameview_dt < 0f) gameview_dt = 0f;
			if (gameview_dt > 1f) gameview_dt = 1f;

			// A level of 0 or below is shown as 1.
			int lvl = (_Game.level > 0) ? _Game.level : 1;
			// Closes 2*deltaTime of the gap each frame. Example: at 60 fps, a jump from 0 to 1000
			// shows about 33 after one frame.
			HUDScore = Mathf.Lerp(HUDScore, _Game.Score, Time.deltaTime * 2f);
			AnchoredText[3].guiText.text = "" + Mathf.RoundToInt(HUDScore);
			AnchoredText[4].guiText.text = "x" + _Game.gameLives;
			AnchoredText[5].guiText.text = "x" + _Game.gameMultiplier;
			// These timers are shown only while above 60 seconds; at or below 60 the text is
			// emptied.
			AnchoredText[6].guiText.text = (_Game.gameTimeBurst > 60f) ? FloatToTime(_Game.gameTimeBurst) : "";
			AnchoredText[7].guiText.text = (_Game.gameMultiplier_left > 60f) ? FloatToTime(_Game.gameMultiplier_left) : "";
			// A new level restarts the pulse. HUDLevelBeat runs from π down to -π at 5 per second,
			// about 1.26 s.
			if (HUDLevel != lvl) {
				HUDLevel = lvl;
				HUDLevelBeat = Mathf.PI;
				AnchoredText[2].guiText.text = "" + HUDLevel;
			}
			if (HUDLevelBeat > -Mathf.PI) {
				HUDLevelBeat -= Time.deltaTime * 5f;
				// 0.8 + |cos|*0.2 is 1 at π, 0.8 at π/2, 1 at 0 and 0.8 at -π/2, so the level
				// badge pulses twice and ends close to full size.
				GUIQuads[1].size = 0.8f + Mathf.Abs(Mathf.Cos(HUDLevelBeat)) * 0.2f;
				GUIQuads[1].isUpdating = true;
			}
			// movebar
			GUIQuads[2].size = 0.9f + (1f + Mathf.Cos(Time.time * 10f)) * 0.05f;
			GUIQuads[2].isUpdating = true;
			// timebar
			if (meter0 <= 0f) {
				GUIQuads[7].size = 0.8f + (1f + Mathf.Sin(Time.time * 10f)) * 0.1f;
				GUIQuads[7].isUpdating = true;
			}

			// mult meter
			tbar = (_Game.gameMultiplier_left > 60f) ? 1f : _Game.gameMultiplier_left / 60f;
			meter2 = Mathf.Lerp(meter2, tbar, Time.deltaTime * 2f);

			// burstbar
			if (_Game.optionTimed) {
				// The burst meter only moves in timed mode; otherwise it is held full.
				tbar = (_Game.gameTimeBurst > 60f) ? 1f : _Game.gameTimeBurst / 60f;
				meter1 = Mathf.Lerp(meter1, tbar, Time.deltaTime * 2f);
			}
			else {
				meter1 = 1f;
			}

			// timebar
			tbar = 1f - _Game.gameTime / _Game.gameTimeLimit;
			meter0 = Mathf.Lerp(meter0, tbar, Time.deltaTime * 2f);
			// part is written, and the bar flagged, only when the eased value has changed since
			// the last frame.
			if (GUIQuads[5].part != meter0) {
				GUIQuads[5].part = meter0;
				GUIQuads[5].isUpdating = true;
			}
			if (GUIQuads[4].part != meter1) {
				GUIQuads[4].part = meter1;
				GUIQuads[4].isUpdating = true;
			}
			if (GUIQuads[3].part != meter2) {
				GUIQuads[3].part = meter2;
				GUIQuads[3].isUpdating = true;
			}
		}
		else {
			// Outside play the displayed score resets, so the next game counts up from 0.
			HUDScore = 0f;
		}
		// OwnMouseDown tests vertices written by the previous frame's CheckStates. OwnMouseUp acts
		// on whatever that press recorded, wherever the pointer is released.
		if (Input.GetMouseButtonDown (0)) {
			OwnMouseDown();
		}
		if (Input.GetMouseButtonUp (0)) {
			OwnMouseUp();
		}

		CheckStates ();
	}
	/// <summary>
	/// Advances every element's animation, rebuilds the flagged vertices, then uploads each array
	/// at most once. Disabled elements skip the animation step but are still rebuilt if already
	/// flagged.
	/// </summary>
	void CheckStates() {
		for (int i=0; i<maxButtons; i++) {
			if (GUIButtons[i].isDisabled) continue;
			// The press animation runs at 10 per second both ways, so a full press or release
			// takes 0.1 s. UpdateButtonMesh clamps the overshoot.
			if ((GUIButtons[i].isPressed)&&(GUIButtons[i].dtPress<1)) {
				GUIButtons[i].dtPress += Time.deltaTime*10;
				GUIButtons[i].isUpdating = true;
			}
			if ((!GUIButtons[i].isPressed)&&(GUIButtons[i].dtPress>0)) {
				GUIButtons[i].dtPress -= Time.deltaTime*10;
				GUIButtons[i].isUpdating = true;
			}
			// An element moves toward its menu position at 2 per second, taking 0.5 s, while its
			// group equals the game state, and toward home otherwise. This is the rule that shows
			// and hides elements.
			if ((GUIButtons[i].group == _Game.gameState)&&(GUIButtons[i].dtMove<1)) {
				GUIButtons[i].dtMove += Time.deltaTime*2;
				GUIButtons[i].isUpdating = true;
			}
			if ((GUIButtons[i].group != _Game.gameState)&&(GUIButtons[i].dtMove>0)) {
				GUIButtons[i].dtMove -= Time.deltaTime*2;
				GUIButtons[i].isUpdating = true;
			}
		}
		for (int i=0; i<maxBoxes; i++) {
			if (GUIBoxes[i].isDisabled) continue;
			if ((GUIBoxes[i].group == _Game.gameState)&&(GUIBoxes[i].dtMove<1)) {
				GUIBoxes[i].dtMove += Time.deltaTime*2;
				GUIBoxes[i].isUpdating = true;
			}
			if ((GUIBoxes[i].group != _Game.gameState)&&(GUIBoxes[i].dtMove>0)) {
				GUIBoxes[i].dtMove -= Time.deltaTime*2;
				GUIBoxes[i].isUpdating = true;
			}
		}
		// Quads are not clamped here or in UpdateQuadMesh, so dtMove can pass 0 or 1 by one step.
		// Vector3.Lerp clamps its factor, and these comparisons stop further change.
		for (int i=0; i<maxQuads; i++) {
			if (GUIQuads[i].isDisabled) continue;
			if ((GUIQuads[i].group == _Game.gameState)&&(GUIQuads[i].dtMove<1)) {
				GUIQuads[i].dtMove += Time.deltaTime*2;
				GUIQuads[i].isUpdating = true;
			}
			if ((GUIQuads[i].group != _Game.gameState)&&(GUIQuads[i].dtMove>0)) {
				GUIQuads[i].dtMove -= Time.deltaTime*2;
				GUIQuads[i].isUpdating = true;
			}
		}
		// Rebuild order does not matter, because each method computes its own vertex offset.
		for (int i=0; i<maxButtons; i++) {
			if (GUIButtons[i].isUpdating == true) {
				refreshmesh = true;
				UpdateButtonMesh(i);
			}
		}
		for (int i=0; i<maxBoxes; i++) {
			if (GUIBoxes[i].isUpdating == true) {
				refreshmesh = true;
				UpdateBoxMesh(i);
			}
		}
		for (int i=0; i<maxQuads; i++) {
			if (GUIQuads[i].isUpdating == true) {
				refreshmesh = true;
				UpdateQuadMesh(i);
			}
		}
		// A single upload of the whole vertex array covers every element changed this frame.
		if (refreshmesh) {
			mesh.vertices = newVertices;
			refreshmesh = false;
		}
		// Set when a button reaches either end of its move, or a box reaches its menu position.
		// The full text refresh then runs once.
		if (refreshcollider) {
			UpdateText();
			refreshcollider = false;
		}
		// Set by any quad rebuild or UV change.
		if (refreshuv) {
			mesh.uv = newUV;
			refreshuv = false;
		}
	}
	/// <summary>
	/// Gives each letter a random frequency of 2 to 5 radians per second and an amplitude of 0.1 to
	/// 0.5 units, fixed for the session.
	/// </summary>
	void InitLetters() {
		for (int i=0; i<7; i++) {
			lettersPos[i] = Random.Range (2f, 5f);
			lettersAmp[i] = Random.Range (0.1f, 0.5f);
		}
	}
	/// <summary>
	/// Example: 75.5 seconds gives minutes 1 and seconds 15.5, shown as "01:15.50".
	/// </summary>
	string FloatToTime(float time)
	{
		float minutes = Mathf.Floor(time / 60);
		float seconds = time - minutes * 60;
		return string.Format("{0:00}:{1:00.00}", minutes, seconds);
	}
	/// <summary>
	/// seconds/3600 is already integer division, so FloorToInt changes nothing. Example: 3725 gives
	/// 1 hour, (3725-3600)/60 = 2 minutes and 5 seconds, shown as "01:02:05".
	/// </summary>
	string IntToTime(int seconds)
	{
		int hours = Mathf.FloorToInt(seconds / 3600);
		int minutes = Mathf.FloorToInt((seconds - hours * 3600) / 60);
		seconds = seconds - minutes * 60 - hours * 3600;
		return string.Format("{0,2:00}:{1,2:00}:{2,2:00}", hours, minutes, seconds);
	}
	/// <summary>
	/// Maps a cell number into a 16-column grid counted from the top row, with UV y measured from
	/// the bottom. Example: id 30 gives column 14, row 2, and Rect(0.875, 0.875, 0.0625, 0.0625).
	/// </summary>
	public Rect ButtonPosCalculate(int id) {
		int y = (id / 16) + 1;
		int x = id % 16;
		return new Rect(x*ELEMENT_UVW,1-y*ELEMENT_UVH,ELEMENT_UVW,ELEMENT_UVH);
	}
	/// <summary>
	/// Rebuilds one button's four vertices from its press and move progress and clamps both to the
	/// 0..1 range. It clears isUpdating when the animation settles and carries the anchored text
	/// along.
	/// </summary>
	private void UpdateButtonMesh(int id)
	{
		Vi = (id<<2) + (maxQuads<<2);
		// Stops rebuilding once the press has gone back to 0 and the button rests at either end of
		// its move. A button still mid-move is flagged again by CheckStates on the next frame.
		if ((GUIButtons[id].dtPress<0)||((GUIButtons[id].dtPress==0)&&((GUIButtons[id].dtMove==0)||(GUIButtons[id].dtMove==1)))) {
			GUIButtons[id].dtPress = 0;
			GUIButtons[id].isUpdating = false;
		}
		if (GUIButtons[id].dtPress>1) {
			GUIButtons[id].dtPress = 1;
			GUIButtons[id].isUpdating = false;
		}
		// Reaching either end of the move sets refreshcollider, which makes CheckStates rerun
		// UpdateText.
		if (GUIButtons[id].dtMove<0) {
			GUIButtons[id].dtMove = 0;
			GUIButtons[id].isUpdating = false;
			refreshcollider = true;
		}
		if (GUIButtons[id].dtMove>1) {
			GUIButtons[id].dtMove = 1;
			GUIButtons[id].isUpdating = false;
			refreshcollider = true;
		}
		// The half size goes from 100 percent at rest to 90 percent fully pressed. Example: a half
		// width of 0.5 gives 0.5 at dtPress 0, 0.475 at 0.5 and 0.45 at 1.
		float compress = 1f-GUIButtons[id].dtPress;
		compress *= 0.1f;
		float wgood = GUIButtons[id].width * 0.9f + GUIButtons[id].width * compress;
		float hgood = GUIButtons[id].height * 0.9f + GUIButtons[id].height * compress;
		// The position blends from home to menu by dtMove, then adds basePosition scaled by
		// gameview_dt. Buttons with a zero basePosition are unaffected by the second step.
		Vector3 tvec = Vector3.Lerp(GUIButtons[id].homePosition,GUIButtons[id].menuPosition,GUIButtons[id].dtMove);
		tvec = Vector3.Lerp(tvec, tvec + GUIButtons[id].basePosition, gameview_dt);
		// Converts mesh units to viewport 0..1 for GUIText: x = -orthox maps to 0 and +orthox to
		// 1. Example: x 4 with orthox 8 gives 0.75.
		if (GUIButtons[id].AnchoredGO != null) {
			Vector3 wpos = new Vector3(
				       tvec.x / orthox / 2f + 0.5f, 
				       tvec.y / orthoy / 2f + 0.5f, 
				       0
			);
			GUIButtons[id].AnchoredGO.transform.position = wpos;
			// The text stays active while the button belongs to the current state or is still
			// moving away. It turns off only once dtMove is back at 0.
			if ((_Game.gameState == GUIButtons[id].group)||(GUIButtons[id].dtMove>0)) {
				GUIButtons[id].AnchoredGO.SetActive(true);
			}
			else {
				GUIButtons[id].AnchoredGO.SetActive(false);
			}
			
		}
		// Vertex order is bottom-left, bottom-right, top-left, top-right. The triangle indices
		// from GenerateMenuMesh and the hit test in OwnMouseDown depend on this order.
		newVertices[Vi  ] = Vector3.left     * wgood + Vector3.down * hgood + tvec;
		newVertices[Vi+1] = Vector3.right    * wgood + Vector3.down * hgood + tvec;
		newVertices[Vi+2] = Vector3.left     * wgood + Vector3.up   * hgood + tvec;
		newVertices[Vi+3] = Vector3.right    * wgood + Vector3.up   * hgood + tvec;	
		// Leaves Vi just past this element. This matters when called from GenerateMenuMesh, where
		// Vi is the running cursor.
		Vi+=4;
	}

	/// <summary>
	/// Rebuilds the 16 vertices of one nine-slice box: four corner squares of BOX_BORDER size whose
	/// inner vertices are shared with the edge and centre fills.
	/// </summary>
	private void UpdateBoxMesh(int id)
	{
		Vi = (id<<4) + (maxButtons<<2) + (maxQuads<<2);
		// Returning home to 0 clears the flag but, unlike arriving at 1, does not set
		// refreshcollider.
		if (GUIBoxes[id].dtMove<0) {
			GUIBoxes[id].dtMove = 0;
			GUIBoxes[id].isUpdating = false;
		}
		if (GUIBoxes[id].dtMove>1) {
			GUIBoxes[id].dtMove = 1;
			GUIBoxes[id].isUpdating = false;
			refreshcollider = true;
		}				
		// wreal is the outer half extent and wrealw the inner one. Example: a half width of 2.5
		// puts the outer x at ±2.5 and the inner x at ±2.375.
		float wreal = GUIBoxes[id].width;
		float wrealw = GUIBoxes[id].width - BOX_BORDER;
		float hreal = GUIBoxes[id].height;
		float hrealh = GUIBoxes[id].height - BOX_BORDER;
		Vector3 tvec = Vector3.Lerp(GUIBoxes[id].homePosition,GUIBoxes[id].menuPosition,GUIBoxes[id].dtMove);
		if (GUIBoxes[id].AnchoredGO != null) {
			Vector3 wpos = new Vector3(
				tvec.x / orthox / 2f + 0.5f, 
				tvec.y / orthoy / 2f + 0.5f, 
				0
				);
			GUIBoxes[id].AnchoredGO.transform.position = wpos;
			if ((_Game.gameState == GUIBoxes[id].group)||(GUIBoxes[id].dtMove>0)) {
				GUIBoxes[id].AnchoredGO.SetActive(true);
			}
			else {
				GUIBoxes[id].AnchoredGO.SetActive(false);
			}
		}


		// Vertices 0-3 form the bottom-left corner, 4-7 the top-left, 8-11 the top-right and 12-15
		// the bottom-right. Each group is in bottom-left, bottom-right, top-left, top-right order.
		// The fill triangles in GenerateMenuMesh refer to these exact numbers.
		newVertices[Vi  ] = Vector3.left     * wreal + Vector3.down * hreal + tvec; // 0
		newVertices[Vi+1] = Vector3.left     * wrealw + Vector3.down * hreal + tvec; // 1
		newVertices[Vi+2] = Vector3.left     * wreal + Vector3.down * hrealh + tvec; // 2
		newVertices[Vi+3] = Vector3.left     * wrealw + Vector3.down * hrealh + tvec; // 3
		newVertices[Vi+4] = Vector3.left     * wreal + Vector3.up   * hrealh + tvec; // 4
		newVertices[Vi+5] = Vector3.left     * wrealw + Vector3.up  * hrealh + tvec; // 5
		newVertices[Vi+6] = Vector3.left     * wreal + Vector3.up   * hreal + tvec; // 6
		newVertices[Vi+7] = Vector3.left     * wrealw + Vector3.up   * hreal + tvec; // 7
		newVertices[Vi+8] = Vector3.right    * wrealw + Vector3.up   * hrealh + tvec; // 8
		newVertices[Vi+9] = Vector3.right    * wreal + Vector3.up   * hrealh + tvec; // 9
		newVertices[Vi+10] = Vector3.right    * wrealw + Vector3.up   * hreal + tvec; // 10
		newVertices[Vi+11] = Vector3.right    * wreal + Vector3.up * hreal + tvec; // 11
		newVertices[Vi+12] = Vector3.right    * wrealw + Vector3.down   * hreal + tvec; // 12
		newVertices[Vi+13] = Vector3.right    * wreal + Vector3.down   * hreal + tvec; // 13
		newVertices[Vi+14] = Vector3.right    * wrealw + Vector3.down * hrealh + tvec; // 14
		newVertices[Vi+15] = Vector3.right    * wreal + Vector3.down * hrealh + tvec; // 15
		Vi+=16;
	}

	/// <summary>
	/// Rebuilds one quad from its move progress, part and size, and rewrites its right-hand UVs so
	/// a partial bar shows only the matching left portion of its texture. It does not clear
	/// isUpdating, so a quad once flagged is rebuilt on every later CheckStates pass.
	/// </summary>
	private void UpdateQuadMesh(int id)
	{

		Vi = (id<<2);
		// Example: a 12-unit bar with part 0.25 is drawn 3 units wide.
		float wgood = GUIQuads[id].width * GUIQuads[id].part;
		float hgood = GUIQuads[id].height;
		// tvec is the drawn top-left corner. tvec2 uses basePosition, so anchored text ignores the
		// wobble LateUpdate applies to menuPosition.
		Vector3 tvec = Vector3.Lerp(GUIQuads[id].homePosition,GUIQuads[id].menuPosition,GUIQuads[id].dtMove);
		Vector3 tvec2 = Vector3.Lerp(GUIQuads[id].homePosition,GUIQuads[id].basePosition,GUIQuads[id].dtMove);
		// anchored text
		if (GUIQuads[id].AnchoredGO != null) {
			Vector3 wpos = new Vector3(
				tvec2.x / orthox / 2f + 0.5f, 
				tvec2.y / orthoy / 2f + 0.5f, 
				0
				);
			GUIQuads[id].AnchoredGO.transform.position = wpos;
			// Quads 34 to 43 have their text moved, but its active state is not changed here.
			if ((id < 34)||(id > 43)) {
				if ((_Game.gameState == GUIQuads[id].group)||(GUIQuads[id].dtMove>0)) {
					GUIQuads[id].AnchoredGO.SetActive(true);
				}
				else {
					GUIQuads[id].AnchoredGO.SetActive(false);
				}
			}
		}
		// The inset per side. Example: width 4 at size 0.9 moves each side in by 4*0.1/2 = 0.2.
		float w1 = wgood * (1f - GUIQuads[id].size) / 2f;
		float h1 = hgood * (1f - GUIQuads[id].size) / 2f;
		// For quad 2 the vertical inset is negated, so below size 1 it grows up and down by h1
		// while shrinking sideways.
		h1 = (id == 2) ? -h1 : h1;
		// Unlike the centred buttons and boxes, a quad hangs from tvec as its top-left corner,
		// extending right by wgood and down by hgood.
		newVertices[Vi  ] = Vector3.down * hgood          + tvec + new Vector3(w1,h1,0); // 0
		newVertices[Vi+1] = Vector3.right * wgood + Vector3.down * hgood  + tvec + new Vector3(-w1,h1,0); // 1
		newVertices[Vi+2] =                                 tvec + new Vector3(w1,-h1,0); // 2
		newVertices[Vi+3] = Vector3.right * wgood         + tvec + new Vector3(-w1,-h1,0); // 3
		
		// The right-side UVs are cut at part of the texture width, so texture and geometry shrink
		// together. The left UVs keep their earlier values.
		newUV[Vi+1] = new Vector2(GUIQuads[id].textureRect.x + GUIQuads[id].textureRect.width * GUIQuads[id].part, 
		                          GUIQuads[id].textureRect.y);
		newUV[Vi+3] = new Vector2(GUIQuads[id].textureRect.x + GUIQuads[id].textureRect.width * GUIQuads[id].part, 
		                          GUIQuads[id].textureRect.y + GUIQuads[id].textureRect.height);
		Vi+=4;
		// Any quad rebuild triggers a uv upload in CheckStates.
		refreshuv = true;
	}

	/// <summary>
	/// Sets a quad's UVs to exactly one atlas cell starting at the corner of textureRect, ignoring
	/// its size. The part cropping is applied again the next time UpdateQuadMesh runs for this
	/// quad.
	/// </summary>
	public void UpdateQuadUV(int id) {
		Vi = (id<<2);
		newUV[Vi] = new Vector2(GUIQuads[id].textureRect.x, 
		                        GUIQuads[id].textureRect.y);
		newUV[Vi+1] = new Vector2(GUIQuads[id].textureRect.x + ELEMENT_UVW, 
		                          GUIQuads[id].textureRect.y);
		newUV[Vi+2] = new Vector2(GUIQuads[id].textureRect.x, 
		                          GUIQuads[id].textureRect.y + ELEMENT_UVH);
		newUV[Vi+3] = new Vector2(GUIQuads[id].textureRect.x + ELEMENT_UVW, 
		                          GUIQuads[id].textureRect.y + ELEMENT_UVH);
		refreshuv = true;
	}

	/// <summary>
	/// Like UpdateQuadUV, but spans the full textureRect, for quads larger than one cell.
	/// </summary>
	public void UpdateQuadUVR(int id) {
		Vi = (id<<2);
		newUV[Vi] = new Vector2(GUIQuads[id].textureRect.x, 
		                        GUIQuads[id].textureRect.y);
		newUV[Vi+1] = new Vector2(GUIQuads[id].textureRect.x + GUIQuads[id].textureRect.width, 
		                          GUIQuads[id].textureRect.y);
		newUV[Vi+2] = new Vector2(GUIQuads[id].textureRect.x, 
		                          GUIQuads[id].textureRect.y + GUIQuads[id].textureRect.height);
		newUV[Vi+3] = new Vector2(GUIQuads[id].textureRect.x + GUIQuads[id].textureRect.width, 
		                          GUIQuads[id].textureRect.y + GUIQuads[id].textureRect.height);
		refreshuv = true;
	}

	/// <summary>
	/// Re-reads iconID into textureRect and rewrites the button's UVs. The toggles in OwnMouseUp
	/// change iconID, then call this to swap the icon.
	/// </summary>
	private void UpdateButtonUV(int id) {
		Vi = (id<<2) + (maxQuads<<2);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id].iconID);
		newUV[Vi  ] = new Vector2(GUIButtons[id].textureRect.x, 
		                          GUIButtons[id].textureRect.y);
		newUV[Vi+1] = new Vector2(GUIButtons[id].textureRect.x + ELEMENT_UVW, 
		                          GUIButtons[id].textureRect.y);
		newUV[Vi+2] = new Vector2(GUIButtons[id].textureRect.x, 
		                          GUIButtons[id].textureRect.y + ELEMENT_UVH);
		newUV[Vi+3] = new Vector2(GUIButtons[id].textureRect.x + ELEMENT_UVW, 
		                          GUIButtons[id].textureRect.y + ELEMENT_UVH);
		refreshuv = true;
	}
	
	/// <summary>
	/// Builds the whole mesh once, in the fixed order quads, buttons, boxes. UVs, normals and
	/// triangle indices are written here and positions through the per-kind update methods. The
	/// finished arrays are put on a new mesh assigned to the MeshFilter. This order must match the
	/// offsets those methods compute from maxQuads and maxButtons.
	/// </summary>
	private void GenerateMenuMesh()
	{
		Vi = 0;
		Ti = 0;
		for (int i=0; i<maxQuads; i++) {
			newUV[Vi] = new Vector2(GUIQuads[i].textureRect.x, 
			                        GUIQuads[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIQuads[i].textureRect.x + GUIQuads[i].textureRect.width, 
			                        GUIQuads[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIQuads[i].textureRect.x, 
			                        GUIQuads[i].textureRect.y + GUIQuads[i].textureRect.height);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIQuads[i].textureRect.x + GUIQuads[i].textureRect.width, 
			                        GUIQuads[i].textureRect.y + GUIQuads[i].textureRect.height);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			// Each quad is two triangles, built from its vertices as (3,1,2) and (2,1,0).
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			// Runs after the four UVs are written. It resets Vi to this quad's start and leaves it
			// just past the quad, keeping the cursor in step, and overwrites the right UVs with
			// the part-cropped values.
			UpdateQuadMesh(i);
		}
		// Buttons always map exactly one atlas cell.
		for (int i=0; i<maxButtons; i++) {
			newUV[Vi] = new Vector2(GUIButtons[i].textureRect.x, 
			                        GUIButtons[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIButtons[i].textureRect.x + ELEMENT_UVW, 
			                        GUIButtons[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIButtons[i].textureRect.x, 
			                        GUIButtons[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIButtons[i].textureRect.x + ELEMENT_UVW, 
			                        GUIButtons[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			UpdateButtonMesh(i);
		}


		for (int i=0; i<maxBoxes; i++) {
			// tmp keeps the box's first vertex so the fill triangles below can index the shared
			// corner vertices.
			int tmp = Vi;
			// Bottom-left corner: a BOX_UVH square at the bottom-left of the box's cell.
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x, 
			                        GUIBoxes[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + BOX_UVH, 
			                        GUIBoxes[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x, 
			                        GUIBoxes[i].textureRect.y + BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			// Top-left corner: the BOX_UVH square at the top-left of the cell.
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH - BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH - BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			// Top-right corner square of the cell.
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW - BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH - BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH - BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW - BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW, 
			                        GUIBoxes[i].textureRect.y + ELEMENT_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			// Bottom-right corner square of the cell.
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW - BOX_UVH, 
			                        GUIBoxes[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW, 
			                        GUIBoxes[i].textureRect.y);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW - BOX_UVH, 
			                        GUIBoxes[i].textureRect.y + BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newUV[Vi] = new Vector2(GUIBoxes[i].textureRect.x + ELEMENT_UVW, 
			                        GUIBoxes[i].textureRect.y + BOX_UVH);
			newNormals[Vi] = Vector3.forward;
			Vi++;
			newTriangles[Ti++] = Vi - 1; // First triangle (top)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 2;
			newTriangles[Ti++] = Vi - 2; // Second triangle (bottom)
			newTriangles[Ti++] = Vi - 3;
			newTriangles[Ti++] = Vi - 4;
			// Five fill quads reuse the corner vertices: the left edge (2,3,4,5), top edge
			// (5,7,8,10), right edge (8,9,14,15), bottom edge (1,3,12,14) and centre (3,5,8,14).
			// They sample between the corners' inner UVs, so the cell's edges and middle stretch
			// to any box size. Each box uses 18 triangles.
			newTriangles[Ti++] = tmp+5;
			newTriangles[Ti++] = tmp+3;
			newTriangles[Ti++] = tmp+4;
			newTriangles[Ti++] = tmp+4;
			newTriangles[Ti++] = tmp+3;
			newTriangles[Ti++] = tmp+2;
			newTriangles[Ti++] = tmp+10;
			newTriangles[Ti++] = tmp+8;
			newTriangles[Ti++] = tmp+7;
			newTriangles[Ti++] = tmp+7;
			newTriangles[Ti++] = tmp+8;
			newTriangles[Ti++] = tmp+5;
			newTriangles[Ti++] = tmp+9;
			newTriangles[Ti++] = tmp+15;
			newTriangles[Ti++] = tmp+8;
			newTriangles[Ti++] = tmp+8;
			newTriangles[Ti++] = tmp+15;
			newTriangles[Ti++] = tmp+14;
			newTriangles[Ti++] = tmp+14;
			newTriangles[Ti++] = tmp+12;
			newTriangles[Ti++] = tmp+3;
			newTriangles[Ti++] = tmp+3;
			newTriangles[Ti++] = tmp+12;
			newTriangles[Ti++] = tmp+1;
			newTriangles[Ti++] = tmp+8;
			newTriangles[Ti++] = tmp+14;
			newTriangles[Ti++] = tmp+5;
			newTriangles[Ti++] = tmp+5;
			newTriangles[Ti++] = tmp+14;
			newTriangles[Ti++] = tmp+3;
			// Positions come last, as for quads and buttons; this also leaves Vi at the next box.
			UpdateBoxMesh(i);
		}
		Debug.Log("Triangles: " + (Ti/3) + ", Vertices: " + ((maxBoxes<<4) + (maxButtons<<2) + (maxQuads<<2)));
		// All later changes go into this same Mesh through CheckStates. Vertices are assigned
		// before triangles, so every index is in range when the triangles are set.
		mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		mesh.vertices = newVertices;
		mesh.triangles = newTriangles;
		mesh.normals = newNormals;
		mesh.uv = newUV;
	}
	/// <summary>
	/// Lays out every element once, with hard-coded indices, groups and positions, then records the
	/// counts and builds the mesh. group is the state in which the element shows; 99 and -1 never
	/// equal a state OwnMouseUp sets. Because OwnMouseUp, LateUpdate and the text methods address
	/// elements by the index order used here, inserting an element shifts every later index.
	/// </summary>
	void MenuInit() 
	{
		float offx = 0; // left offset for android
		int id = 0;
		// Buttons 0-2, 28 and 29 belong to group 0. Buttons 3-10 are the in-game HUD (group 1).
		// Buttons 11-24 and 37-40 are the options (group 2), 25-27 the scoreboard (3), 30, 32 and
		// 33 the achievements (4), and 31 and 36 state 5.
		GUIButtons[id].group = 0;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		// The home position lies 2 units up and 2 to the right of the shown position, off screen.
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER+offx, viewTop-BORDER, 1) + new Vector3(2,2,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER+offx, viewTop-BORDER, 1);
		// The target GUIButtons[id] is evaluated before the argument's id++, so the rect goes into
		// the element just configured and id then advances.
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 0;
		GUIButtons[id].iconID = 1;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER-1.25f+offx, viewTop-BORDER, 1) + new Vector3(2,2,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-1.25f+offx, viewTop-BORDER, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 0;
		GUIButtons[id].iconID = 12;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER-2.5f+offx, viewTop-BORDER, 1) + new Vector3(2,2,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-2.5f+offx, viewTop-BORDER, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 13;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		// In-game buttons 3-6 get basePosition (0.65, 0.65) and buttons 7-10 get (-0.65, 0); these
		// are the offsets the close-view blend adds.
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER-3.75f, viewTop-BORDER, 1) + new Vector3(3.5f,3.5f,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-3.75f, viewTop-BORDER, 1);
		GUIButtons[id].basePosition = new Vector3(0.65f,0.65f,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		// Toggle icons reflect the option state at build time; OwnMouseUp swaps them afterwards.
		GUIButtons[id].iconID = _Game.optionMusic ? 4 : 5;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER-1.25f, viewTop-BORDER, 1) + new Vector3(2.5f,2.5f,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-1.25f, viewTop-BORDER, 1);
		GUIButtons[id].basePosition = new Vector3(0.65f,0.65f,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = _Game.optionSounds ? 2 : 3;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER-2.5f, viewTop-BORDER, 1) + new Vector3(3,3,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-2.5f, viewTop-BORDER, 1);
		GUIButtons[id].basePosition = new Vector3(0.65f,0.65f,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		// Button 6 carries AnchoredText[39], whose visibility LateUpdate also sets from
		// optionTutorial.
		GUIButtons[id].AnchoredGO = AnchoredText[39];
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER+offx, viewTop-BORDER, 1) + new Vector3(2,2,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER+offx, viewTop-BORDER, 1);
		GUIButtons[id].basePosition = new Vector3(0.65f,0.65f,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 25;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewRight+BORDER, 3, 1) + new Vector3(-2,0,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight+BORDER, 3, 1);
		GUIButtons[id].basePosition = new Vector3(-0.65f,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 11;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewRight+BORDER, ELEMENT_H+0.75f, 1) + new Vector3(-2,0,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight+BORDER, ELEMENT_H+0.75f, 1);
		GUIButtons[id].basePosition = new Vector3(-0.65f,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 7;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewRight+BORDER, 0.5f, 1) + new Vector3(-2,0,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight+BORDER, 0.5f, 1);
		GUIButtons[id].basePosition = new Vector3(-0.65f,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 1;
		GUIButtons[id].iconID = 0;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewRight+BORDER, -0.75f, 1) + new Vector3(-2,0,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight+BORDER, -0.75f, 1);
		GUIButtons[id].basePosition = new Vector3(-0.65f,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].homePosition = new Vector3(viewLeft-BORDER, viewTop-BORDER, 1) + new Vector3(2,2,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER, viewTop-BORDER, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// Buttons 12-19 are arrow pairs (cells 30 and 31) at viewRight/2 ∓ 3 on rows y 2.5, 1.25,
		// 0 and -1.25. They flank boxes 0-3 at viewRight/2 and step chance, set, language and
		// background.
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 30;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2-3, 0.5f+ELEMENT_H*2, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2-3, 0.5f+ELEMENT_H*2, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2+3, 0.5f+ELEMENT_H*2, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2+3, 0.5f+ELEMENT_H*2, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2-3, 1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2-3, 1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2+3, 1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2+3, 1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2-3, 0, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2-3, 0, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2+3, 0, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2+3, 0, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// With isDeviceGloomy, the background arrows get group 99 and never show. Case 1 in
		// OwnMouseUp then forces optionBG to 3.
		if (_Game.isDeviceGloomy) {
			GUIButtons[id].group = 99;
		}
		else {
			GUIButtons[id].group = 2;
		}
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2-3, -1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2-3, -1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		if (_Game.isDeviceGloomy) {
			GUIButtons[id].group = 99;
		}
		else {
			GUIButtons[id].group = 2;
		}
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewRight/2+3, -1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewRight/2+3, -1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// Buttons 20-24 form the options column on the viewLeft side. Buttons 20 and 21 share
		// their option with in-game buttons 4 and 5, and OwnMouseUp keeps both icons in step.
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = _Game.optionMusic ? 4 : 5;
		GUIButtons[id].AnchoredGO = AnchoredText[1];
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-3, 0.5f+ELEMENT_H*2, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-3, 0.5f+ELEMENT_H*2, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = _Game.optionSounds ? 2 : 3;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-3, 1.25f, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-3, 1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		// Toggle buttons show cell 9 when on and cell 8 when off.
		GUIButtons[id].iconID = _Game.optionOnline ? 9 : 8;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-3, 0, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-3, 0, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = _Game.optionReset ? 9 : 8;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-3, -1.25f, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-3, -1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = _Game.optionTutorial ? 9 : 8;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-3, -2.5f, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-3, -2.5f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// From here on, menuPosition is set first and homePosition is derived from it. The
		// scoreboard arrows enter from an offset of viewRight*2, which is negative.
		GUIButtons[id].group = 3;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(2,2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 3;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(-2.875f, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(viewRight*2,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 3;
		GUIButtons[id].iconID = 31;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(1.625f, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(viewRight*2,0,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// Title-screen buttons 28, which opens achievements, and 29, which opens state 5.
		GUIButtons[id].group = 0;
		GUIButtons[id].iconID = 29;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER-3.75f+offx, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(2,2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 0;
		GUIButtons[id].iconID = 24;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(viewRight+BORDER, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(-2,2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// Back buttons 30 (state 4) and 31 (state 5), and next the achievement page arrows 32 and
		// 33.
		GUIButtons[id].group = 4;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(2,2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 5;
		GUIButtons[id].iconID = 6;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(viewLeft-BORDER, viewTop-BORDER, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(2,2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 4;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(-3f, -4.25f, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(0,-ELEMENT_H*4,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 4;
		GUIButtons[id].iconID = 31;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(3f, -4.25f, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(0,-ELEMENT_H*4,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);

		// Group 99 never matches a state set by OwnMouseUp, so buttons 34 and 35 stay at home.
		GUIButtons[id].group = 99;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(-6f, ELEMENT_H, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(0,viewTop*2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 99;
		GUIButtons[id].iconID = 31;
		GUIButtons[id].width = ELEMENT_W2;
		GUIButtons[id].height = ELEMENT_H2;
		GUIButtons[id].menuPosition = new Vector3(6f, ELEMENT_H, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(0,viewTop*2,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);

		// Button 36 toggles optionOldSchool in state 5; LateUpdate delays its appearance.
		GUIButtons[id].group = 5;
		GUIButtons[id].iconID = _Game.optionOldSchool ? 9 : 8;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].AnchoredGO = AnchoredText[38];
		GUIButtons[id].menuPosition = new Vector3(viewRight+ELEMENT_W2, viewBottom+ELEMENT_H2, 1);
		GUIButtons[id].homePosition = GUIButtons[id].menuPosition + new Vector3(-ELEMENT_W*1.5f, -ELEMENT_H*1.5f,0);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);

		// Buttons 37-40 step the two volumes. OwnMouseUp maps them to bar quads 54 and 55.
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 30;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-2, 0.5f+ELEMENT_H*2, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-2, 0.5f+ELEMENT_H*2, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2+3, 0.5f+ELEMENT_H*2, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2+3, 0.5f+ELEMENT_H*2, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 30;
		GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2-2, 1.25f, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2-2, 1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		GUIButtons[id].group = 2;
		GUIButtons[id].iconID = 31;GUIButtons[id].width = ELEMENT_W2*0.85f;
		GUIButtons[id].height = ELEMENT_H2*0.85f;
		GUIButtons[id].homePosition = new Vector3(viewLeft/2+3, 1.25f, 1) + new Vector3(viewLeft,viewBottom,0);
		GUIButtons[id].menuPosition = new Vector3(viewLeft/2+3, 1.25f, 1);
		GUIButtons[id].textureRect = ButtonPosCalculate(GUIButtons[id++].iconID);
		// The button count fixes where boxes start in the vertex buffer.
		maxButtons = id;
		Debug.Log("maxButtons: " + id);
		id = 0;
		// Boxes 0-4 back the options rows on the viewRight side. Box 0 carries AnchoredText[0],
		// the multi-line text UpdateText fills for these rows.
		GUIBoxes [id].group = 2;
		GUIBoxes [id].iconID = 16;
		GUIBoxes [id].width = ELEMENT_W * 2.5f;
		GUIBoxes [id].height = ELEMENT_W2 * 0.85f;
		GUIBoxes [id].AnchoredGO = AnchoredText[0];
		GUIBoxes[id].homePosition = new Vector3 (viewRight/2, 0.5f + ELEMENT_H * 2, 1) + new Vector3 (viewRight, viewBottom, 0);
		GUIBoxes[id].menuPosition = new Vector3 (viewRight/2, 0.5f + ELEMENT_H * 2, 1);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		// Group -1 matches no state set here, so box 1 stays at home.
		GUIBoxes[id].group = -1;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W * 2.5f;
		GUIBoxes[id].height = ELEMENT_W2 * 0.85f;
		GUIBoxes[id].homePosition = new Vector3(viewRight/2, 1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIBoxes[id].menuPosition = new Vector3(viewRight/2, 1.25f, 1);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 2;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W * 2.5f;
		GUIBoxes[id].height = ELEMENT_W2 * 0.85f;
		GUIBoxes[id].homePosition = new Vector3(viewRight/2, 0, 1) + new Vector3(viewRight,viewBottom,0);
		GUIBoxes[id].menuPosition = new Vector3(viewRight/2, 0, 1);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 2;
		if (_Game.isDeviceGloomy) {
			GUIBoxes[id].iconID = 17;
		}
		else {
			GUIBoxes[id].iconID = 16;
		}
		GUIBoxes[id].width = ELEMENT_W * 2.5f;
		GUIBoxes[id].height = ELEMENT_W2 * 0.85f;
		GUIBoxes[id].homePosition = new Vector3(viewRight/2, -1.25f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIBoxes[id].menuPosition = new Vector3(viewRight/2, -1.25f, 1);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		// Box 4 is wider; LateUpdate and OnGUI lay the name text field over it.
		GUIBoxes[id].group = 2;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = 3.425f;
		GUIBoxes[id].height = ELEMENT_W2 * 0.85f;
		GUIBoxes[id].homePosition = new Vector3(viewRight/2, -2.5f, 1) + new Vector3(viewRight,viewBottom,0);
		GUIBoxes[id].menuPosition = new Vector3(viewRight/2, -2.5f, 1);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		// Boxes 5-9 are the scoreboard headers, with AnchoredText 10-14 filled by UpdateTextBoard.
		GUIBoxes[id].group = 3;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*2f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[10];
		GUIBoxes[id].menuPosition = new Vector3(-ELEMENT_W*7.5f+GUIBoxes[id].width,viewTop-BORDER, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(viewRight*2,0,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 3;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*1.75f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[11];
		GUIBoxes[id].menuPosition = new Vector3(-0.625f,viewTop-BORDER, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(viewRight*2,0,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 3;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*2f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[12];
		GUIBoxes[id].menuPosition = new Vector3(4.25f,viewTop-BORDER, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(viewRight*2,0,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 3;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*1.5f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[13];
		GUIBoxes[id].menuPosition = new Vector3(2.75f,viewTop-BORDER-ELEMENT_W*1.5f, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewBottom*2,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 3;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*1.5f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[14];
		GUIBoxes[id].menuPosition = new Vector3(6f,viewTop-BORDER-ELEMENT_W*1.5f, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewBottom*2,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		// Box 10 starts disabled. LateUpdate enables it, together with quads 23 and 24, when lives
		// run out.
		GUIBoxes[id].group = 1;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = ELEMENT_W * 4f;
		GUIBoxes[id].height = ELEMENT_W2 * 4f;
		GUIBoxes[id].isDisabled = true;
		GUIBoxes[id].AnchoredGO = AnchoredText[19];
		GUIBoxes[id].menuPosition = new Vector3 (0, 0f, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewBottom*2,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 18;
		// Centred at x 0.625 with half width viewLeft - 0.875, each row spans from viewRight + 1.5
		// to viewLeft - 0.25. With orthox 8 that is -6.5 to 7.75.
		GUIBoxes[id].width = viewLeft - 0.875f;
		GUIBoxes[id].height = 0.6f;
		GUIBoxes[id].menuPosition = new Vector3 (0.625f, 3*ELEMENT_H, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*3,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = viewLeft - 0.875f;
		GUIBoxes[id].height = 0.6f;
		GUIBoxes[id].menuPosition = new Vector3 (0.625f, 1.5f*ELEMENT_H, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*3,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = viewLeft - 0.875f;
		GUIBoxes[id].height = 0.6f;
		GUIBoxes[id].menuPosition = new Vector3 (0.625f, 0, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*3,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = viewLeft - 0.875f;
		GUIBoxes[id].height = 0.6f;
		GUIBoxes[id].menuPosition = new Vector3 (0.625f, -1.5f*ELEMENT_H, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*3,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = viewLeft - 0.875f;
		GUIBoxes[id].height = 0.6f;
		GUIBoxes[id].menuPosition = new Vector3 (0.625f, -3*ELEMENT_H, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*3,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		GUIBoxes[id].group = 4;
		GUIBoxes[id].iconID = 16;
		GUIBoxes[id].width = ELEMENT_W*2.5f;
		GUIBoxes[id].height = ELEMENT_W2;
		GUIBoxes[id].AnchoredGO = AnchoredText[25];
		GUIBoxes[id].menuPosition = new Vector3(0,-4.25f, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,-ELEMENT_H*4,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		// Box 17 holds the tutorial text; LateUpdate toggles AnchoredText[26] with optionTutorial.
		GUIBoxes[id].isDisabled = false;
		GUIBoxes[id].group = 1;
		GUIBoxes[id].iconID = 18;
		GUIBoxes[id].width = ELEMENT_W * 6f;
		GUIBoxes[id].height = ELEMENT_W2 * 2f;
		GUIBoxes[id].AnchoredGO = AnchoredText[26];
		GUIBoxes[id].menuPosition = new Vector3 (0, ELEMENT_H, 1);
		GUIBoxes[id].homePosition = GUIBoxes[id].menuPosition + new Vector3(0,viewTop*2,0);
		GUIBoxes[id].textureRect = ButtonPosCalculate(GUIBoxes[id++].iconID);
		maxBoxes = id;
		Debug.Log("maxBoxes: " + id);
		// Quads 0-7 form the in-game HUD and 8-14 the title letters. Quads 15-16 start a game;
		// 17-24 serve the scoreboard and game over. Quads 25-33 serve achievements and state 5,
		// and 34-53 are two runs of ten group-1 quads. Quads 54-55 are the volume bars, and 56-57
		// sit in the bottom corners of the title screen.
		id = 0;
		GUIQuads[id].group = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[3];
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W * 4;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(viewRight+ELEMENT_W2,viewTop-BORDER+ELEMENT_W2,1.1f) + new Vector3(-2,2,0);
		GUIQuads[id].menuPosition = new Vector3(viewRight+ELEMENT_W2,viewTop-BORDER+ELEMENT_W2,1.1f);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW*12, ELEMENT_UVH*12,ELEMENT_UVW*4,ELEMENT_UVH);
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[2];
		GUIQuads[id].width = ELEMENT_W * 1.5f;
		GUIQuads[id].height = ELEMENT_W * 1.5f;
		GUIQuads[id].homePosition = new Vector3(viewRight,viewTop,1) + new Vector3(-2,2,0);
		GUIQuads[id].menuPosition = new Vector3(viewRight,viewTop,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW*14.5f, ELEMENT_UVH*10.5f,ELEMENT_UVW*1.5f,ELEMENT_UVH*1.5f);
		// Screens narrower than 1024 pixels move the lives counter to x -7.5, one unit higher. The
		// meters below shift the same way through movex.
		Vector3 v3q = Screen.width < 1024 ? new Vector3(-7.5f, viewBottom+2f,1) : new Vector3(viewRight,viewBottom+1f,1);
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[4];
		GUIQuads[id].width = ELEMENT_W;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = v3q + new Vector3(-2,-2,0);
		GUIQuads[id].menuPosition = v3q;
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW*13.5f, ELEMENT_UVH*11,ELEMENT_UVW,ELEMENT_UVH);
		float movex = Screen.width < 1024 ? -6.9375f : -6.375f;
		// Quads 3-6 share one position and are drawn on top of each other. Their different widths
		// and parts let the three meters show at once.
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[7];
		GUIQuads[id].width = ELEMENT_W * 14.375f;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(movex,viewBottom+ELEMENT_W,1) + new Vector3(2,-2,0);
		GUIQuads[id].menuPosition = new Vector3(movex,viewBottom+ELEMENT_W,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW * 0, ELEMENT_UVH*10,ELEMENT_UVW*14.375f,ELEMENT_UVH);
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[6];
		GUIQuads[id].width = ELEMENT_W * 13.25f;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(movex,viewBottom+ELEMENT_W,1) + new Vector3(2,-2,0);
		GUIQuads[id].menuPosition = new Vector3(movex,viewBottom+ELEMENT_W,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW * 0, ELEMENT_UVH*11, ELEMENT_UVW*13.25f,ELEMENT_UVH);
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W * 12;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(movex,viewBottom+ELEMENT_W,1) + new Vector3(2,-2,0);
		GUIQuads[id].menuPosition = new Vector3(movex,viewBottom+ELEMENT_W,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW * 0, ELEMENT_UVH*12, ELEMENT_UVW*12,ELEMENT_UVH);
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[5];
		GUIQuads[id].width = ELEMENT_W * 14.375f;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(movex,viewBottom+ELEMENT_W,1) + new Vector3(2,-2,0);
		GUIQuads[id].menuPosition = new Vector3(movex,viewBottom+ELEMENT_W,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW * 0, ELEMENT_UVH*13, ELEMENT_UVW*14.375f,ELEMENT_UVH);
		// Quad 7 sits half a unit left of the meters; LateUpdate pulses it while the time meter is
		// empty.
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].homePosition = new Vector3(movex-ELEMENT_W2,viewBottom+ELEMENT_W,1) + new Vector3(2,-2,0);
		GUIQuads[id].menuPosition = new Vector3(movex-ELEMENT_W2,viewBottom+ELEMENT_W,1);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW * 15, ELEMENT_UVH*13,ELEMENT_UVW,ELEMENT_UVH);
		// **************ANIMATION!*******+
		float size = 160;
		// tile = 160*0.8/64 = 2, so the seven letters sit 2 units apart, from x -7.5 to 4.5, and
		// drop in from 20 units above.
		float tile = size * 0.8f / 64f;
		int k = 0;
		float ahx = -7.5f;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		// Letters k = 0-4 take 0.171875-wide cells along the row at 0.453125. Letters k = 5-6
		// restart at x 0 on the row at 0.28125.
		GUIQuads[id++].textureRect = new Rect(k*0.171875f, 0.453125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect(k*0.171875f, 0.453125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect(k*0.171875f, 0.453125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect(k*0.171875f, 0.453125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect(k*0.171875f, 0.453125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect((k-5)*0.171875f, 0.28125f, 0.171875f, 0.171875f);
		k++;
		ahx += tile;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_L;
		GUIQuads[id].height = ELEMENT_L;
		GUIQuads[id].homePosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1)  + new Vector3(0,ELEMENT_H*20,0);
		GUIQuads[id].menuPosition = new Vector3(ahx, viewTop-ELEMENT_W2, 1);
		GUIQuads[id++].textureRect = new Rect((k-5)*0.171875f, 0.28125f, 0.171875f, 0.171875f);
		// Quads 15 and 16 are clickable and slide in from 20 units to either side. OwnMouseUp
		// starts a timed game from quad 15 and an untimed one from quad 16.
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W*4;
		GUIQuads[id].isControl = true;
		GUIQuads[id].AnchoredGO = AnchoredText[8];
		GUIQuads[id].menuPosition = new Vector3(-5, 2, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(-20,0,0);
		GUIQuads[id++].textureRect = new Rect(0,0,ELEMENT_UVW*4,ELEMENT_UVH*4);
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W*4;
		GUIQuads[id].isControl = true;
		GUIQuads[id].AnchoredGO = AnchoredText[9];
		GUIQuads[id].menuPosition = new Vector3(1, 2, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(20,0,0);
		GUIQuads[id++].textureRect = new Rect(ELEMENT_UVW*4,0,ELEMENT_UVW*4,ELEMENT_UVH*4);
		// Quads 17 and 18 are click areas without a textureRect. Quad 17 switches between online
		// and local boards, quad 18 between timed and untimed.
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = true;
		GUIQuads[id].menuPosition = new Vector3(-7.5f,viewTop-0.25f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight*2,0,0);
		id++;
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = true;
		GUIQuads[id].menuPosition = new Vector3(2.25f,viewTop-0.25f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight*2,0,0);
		id++;
		// Quads 19-22 anchor the four board columns. Only 21 and 22 are clickable; they choose the
		// sort.
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*3;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = false;
		GUIQuads[id].AnchoredGO = AnchoredText[15];
		GUIQuads[id].menuPosition = new Vector3(-7f, viewTop-1.75f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*3;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = false;
		GUIQuads[id].AnchoredGO = AnchoredText[16];
		GUIQuads[id].menuPosition = new Vector3(-6f, viewTop-1.75f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*3;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = true;
		GUIQuads[id].AnchoredGO = AnchoredText[17];
		GUIQuads[id].menuPosition = new Vector3(1.25f, viewTop-1.75f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 3;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*3;
		GUIQuads[id].height = ELEMENT_W;
		GUIQuads[id].isControl = true;
		GUIQuads[id].AnchoredGO = AnchoredText[18];
		GUIQuads[id].menuPosition = new Vector3(4.5f, viewTop-1.75f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		// Quads 23 and 24 start disabled and are enabled at game over. Quad 23 is clickable and
		// returns to the title.
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*8;
		GUIQuads[id].height = ELEMENT_W*4;
		GUIQuads[id].isControl = true;
		GUIQuads[id].isDisabled = true;
		GUIQuads[id].AnchoredGO = AnchoredText[20];
		GUIQuads[id].menuPosition = new Vector3(-4, ELEMENT_H*2, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 1;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W*4;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = true;
		GUIQuads[id].AnchoredGO = AnchoredText[21];
		GUIQuads[id].menuPosition = new Vector3(0, ELEMENT_H*2, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		// Achievement icons 25-29 are stacked 1.5 units apart, from y 3.6 down to -2.4.
		// UpdateTextAchievements replaces their cells according to grade.
		float achy = 3.6f;
		GUIQuads[id].group = 4;
		GUIQuads[id].iconID = 26;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 1.2f;
		GUIQuads[id].height = 1.2f;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].menuPosition = new Vector3(viewRight+0.25f,achy , 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight,0,0);
		GUIQuads[id].textureRect = ButtonPosCalculate(GUIQuads[id++].iconID);
		achy -= ELEMENT_H + ELEMENT_H2;
		GUIQuads[id].group = 4;
		GUIQuads[id].iconID = 27;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 1.2f;
		GUIQuads[id].height = 1.2f;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].menuPosition = new Vector3(viewRight+0.25f,achy , 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight,0,0);
		GUIQuads[id].textureRect = ButtonPosCalculate(GUIQuads[id++].iconID);
		achy -= ELEMENT_H + ELEMENT_H2;
		GUIQuads[id].group = 4;
		GUIQuads[id].iconID = 28;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 1.2f;
		GUIQuads[id].height = 1.2f;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].menuPosition = new Vector3(viewRight+0.25f,achy , 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight,0,0);
		GUIQuads[id].textureRect = ButtonPosCalculate(GUIQuads[id++].iconID);
		achy -= ELEMENT_H + ELEMENT_H2;
		GUIQuads[id].group = 4;
		GUIQuads[id].iconID = 29;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 1.2f;
		GUIQuads[id].height = 1.2f;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].menuPosition = new Vector3(viewRight+0.25f,achy , 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight,0,0);
		GUIQuads[id].textureRect = ButtonPosCalculate(GUIQuads[id++].iconID);
		achy -= ELEMENT_H + ELEMENT_H2;
		GUIQuads[id].group = 4;
		GUIQuads[id].iconID = 30;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 1.2f;
		GUIQuads[id].height = 1.2f;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].menuPosition = new Vector3(viewRight+0.25f,achy , 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewRight,0,0);
		GUIQuads[id].textureRect = ButtonPosCalculate(GUIQuads[id++].iconID);
		// Quads 30-33 have zero size; they exist to move and show their anchored texts with the
		// state.
		GUIQuads[id].group = 4;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 0;
		GUIQuads[id].height = 0;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].AnchoredGO = AnchoredText[22];
		GUIQuads[id].menuPosition = new Vector3(viewRight+1.75f, 3.5f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 4;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 0;
		GUIQuads[id].height = 0;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].AnchoredGO = AnchoredText[23];
		GUIQuads[id].menuPosition = new Vector3(viewRight+1.75f, 3f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		GUIQuads[id].group = 4;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 0;
		GUIQuads[id].height = 0;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].AnchoredGO = AnchoredText[24];
		GUIQuads[id].menuPosition = new Vector3(viewLeft-ELEMENT_W2, 3.25f, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(viewLeft*2,0,0);
		id++;
		GUIQuads[id].group = 5;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = 0;
		GUIQuads[id].height = 0;
		GUIQuads[id].isControl = false;
		GUIQuads[id].isDisabled = false;
		GUIQuads[id].AnchoredGO = AnchoredText[27];
		GUIQuads[id].menuPosition = new Vector3(0, 0, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
		id++;
		// Ten quads, ids 34-43, one for each of AnchoredText 28-37, all placed at y -10 with the
		// same texture strip.
		for (int i=28; i<38; i++) {
			GUIQuads[id].group = 1;
			GUIQuads[id].part = 1;
			GUIQuads[id].size = 1;
			GUIQuads[id].width = 5.25f;
			GUIQuads[id].height = ELEMENT_W*0.65625f;
			GUIQuads[id].isControl = false;
			GUIQuads[id].isDisabled = false;
			GUIQuads[id].AnchoredGO = AnchoredText[i];
			GUIQuads[id].menuPosition = new Vector3(-2.625f, -10, 1);
			GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
			GUIQuads[id].textureRect = new Rect(0.671875f,0f,0.328125f,0.041015625f);
			id++;
		}
		// Ten more unit quads, ids 44-53, placed at y -10 without a textureRect.
		for (int i=0; i<10; i++) {
			GUIQuads[id].group = 1;
			GUIQuads[id].part = 1;
			GUIQuads[id].size = 1;
			GUIQuads[id].width = ELEMENT_W;
			GUIQuads[id].height = ELEMENT_W;
			GUIQuads[id].isControl = false;
			GUIQuads[id].isDisabled = false;
			GUIQuads[id].menuPosition = new Vector3(-3.375f, -10, 1);
			GUIQuads[id].homePosition = GUIQuads[id].menuPosition + new Vector3(0,viewBottom*2,0);
			id++;
		}
		// The volume bars start with part equal to the saved volume, so a volume of 0.5 draws half
		// of the 4-unit bar.
		GUIQuads[id].group = 2;
		GUIQuads[id].part = _Game.optionVolumeM;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W*0.8f;
		GUIQuads[id].homePosition = new Vector3(viewLeft/2-1.5f, 3*ELEMENT_H - 0.1f, 1)  + new Vector3(viewLeft,viewBottom,0);
		GUIQuads[id].menuPosition = new Vector3(viewLeft/2-1.5f, 3*ELEMENT_H - 0.1f, 1);
		GUIQuads[id++].textureRect = new Rect(0.34375f, 200/512f,125/512f,32/512f);
		GUIQuads[id].group = 2;
		GUIQuads[id].part = _Game.optionVolumeS;
		GUIQuads[id].size = 1;
		GUIQuads[id].width = ELEMENT_W*4;
		GUIQuads[id].height = ELEMENT_W*0.8f;
		GUIQuads[id].homePosition = new Vector3(viewLeft/2-1.5f, 1.65f, 1)  + new Vector3(viewLeft,viewBottom,0);
		GUIQuads[id].menuPosition = new Vector3(viewLeft/2-1.5f, 1.65f, 1);
		GUIQuads[id++].textureRect = new Rect(0.34375f, 200/512f,125/512f,32/512f);
		// Quads 56 and 57 sit at y viewBottom + 0.5, at x viewRight and viewLeft. They leave by a
		// full view width sideways and 2 units down. Quad 56 is clickable.
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].isControl = true;
		GUIQuads[id].AnchoredGO = AnchoredText[41];
		GUIQuads[id].width = ELEMENT_W * 4 - ELEMENT_W * 0.125f;
		GUIQuads[id].height = ELEMENT_W * 0.5f;
		GUIQuads[id].menuPosition = new Vector3(viewRight, viewBottom + GUIQuads[id].height, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition - new Vector3(viewLeft, 2, 0);
		id++;
		GUIQuads[id].group = 0;
		GUIQuads[id].part = 1;
		GUIQuads[id].size = 1;
		GUIQuads[id].AnchoredGO = AnchoredText[42];
		GUIQuads[id].width = ELEMENT_W * 4 - ELEMENT_W * 0.125f;
		GUIQuads[id].height = ELEMENT_W * 0.5f;
		GUIQuads[id].menuPosition = new Vector3(viewLeft, viewBottom + GUIQuads[id].height, 1);
		GUIQuads[id].homePosition = GUIQuads[id].menuPosition - new Vector3(viewRight, 2, 0);
		id++;

		// Every quad's basePosition is copied only now, once all positions are final. LateUpdate's
		// wobble and the text anchor in UpdateQuadMesh both read it.
		maxQuads = id;
		for (int i=0; i<maxQuads; i++) {
			GUIQuads[i].basePosition = GUIQuads [i].menuPosition;
		}
		Debug.Log("maxQuads: " + id);
		// The mesh is built last because GenerateMenuMesh needs all three counts.
		GenerateMenuMesh ();
	}

	/// <summary>
	/// Rewrites the localized menu texts from the current options. mode true stops after the
	/// options column, keeping typing in the name field cheap. The full pass ends by refreshing the
	/// board and achievement texts, so boardChance must already be set.
	/// </summary>
	void UpdateText(bool mode = false)
	{
		// The lines are, in order: chance, an empty line, language name, background, and player
		// name, followed by padding newlines and a row of @ characters.
		AnchoredText[0].guiText.text = _Lang.GetText("option_chance_v" + _Game.optionChance, -1)
									+ "\n\n"
									+ _Lang.GetText("option_lang_name", _Game.optionLanguage)
									+ "\n"
									+ _Lang.GetText("option_bg_v" + _Game.optionBG, -1)
									+ "\n" + _Game.playerName +
									"\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n" +
									"@@@@@@@@@@@@@@@@@@@@";
		// The player name only appears in AnchoredText[0], so that is all a name edit needs.
		if (mode) return;
		AnchoredText[1].guiText.text = "\n\n" + 
										_Lang.GetText("option_online", -1) + "\n" + 
										_Lang.GetText("option_reset", -1) + "\n" +
										_Lang.GetText("option_tutorial", -1);
		AnchoredText[8].guiText.text = _Lang.GetText("menu_start", -1);
		AnchoredText[9].guiText.text = _Lang.GetText("menu_zenmode", -1);
		AnchoredText[19].guiText.text = _Lang.GetText("hud_gameover", -1);
		AnchoredText[20].guiText.text = _Lang.GetText("score_level", -1) +
										"\n" +
										_Lang.GetText("score_score", -1) +
										"\n" +
										_Lang.GetText("score_combos", -1) +
										"\n" +
										_Lang.GetText("score_bestcombo", -1) +
										"\n" +
										_Lang.GetText("score_besttime", -1) +
										"\n" +
										_Lang.GetText("score_time", -1);
		AnchoredText[27].guiText.text = _Lang.GetText("about", -1);
		AnchoredText[42].guiText.text = _Lang.GetText("gamesign", -1);
		UpdateTextBoard ();
		UpdateTextAchievements ();
	}

	int achievementPage = 0;

	/// <summary>
	/// Fills three text columns for the five achievements of one page, indices page*5 to page*5+4.
	/// It also sets each row's icon to cell 26 plus its grade.
	/// </summary>
	void UpdateTextAchievements(int page = 0)
	{
		string textDesc = string.Empty;
		string textCounter = string.Empty;
		string textAchName = string.Empty;

		for (int i=0; i<5; i++) {
			int ind = page * 5 + i;
			textAchName += _Lang.GetText("achievement"+ind, -1) + "\n";
			textDesc += _Lang.GetText("achievement"+ind+"_desc", -1) + "\n";
			string tmpStr = string.Empty;
			// Achievements 11 and 12 count seconds and are printed through IntToTime.
			if ((ind == 11)||(ind == 12)) {
				// Below grade 3 the counter is shown against the current grade's limit; for
				// example, 7 against a limit of 10 reads "7/10". From grade 3 on, time counters
				// show alone and the others show the grade-2 limit followed by "+".
				if (_Game.AchievementGrade[ind] < 3) {
					tmpStr = IntToTime(_Game.AchievementCounter[ind]) + "/" + IntToTime(_Game._Achievement.AchievementLimit[ind, _Game.AchievementGrade[ind]]);
				}
				else {
					tmpStr = IntToTime(_Game.AchievementCounter[ind]);
				}
			}
			else {
				if (_Game.AchievementGrade[ind] < 3) {
					tmpStr = _Game.AchievementCounter[ind] + "/" + _Game._Achievement.AchievementLimit[ind,_Game.AchievementGrade[ind]];
				}
				else {
					tmpStr = _Game._Achievement.AchievementLimit[ind, 2] + "+";
				}
			}
			textCounter += tmpStr + "\n";
			// The new cell is pushed to the mesh at once through UpdateQuadUV and the next uv
			// upload.
			GUIQuads[25+i].textureRect = ButtonPosCalculate(26+_Game.AchievementGrade[ind]);
			UpdateQuadUV(25+i);
		}
		AnchoredText [22].guiText.text = textAchName;
		AnchoredText [23].guiText.text = textDesc;
		AnchoredText [24].guiText.text = textCounter;
		// The heading uses the achievementPage field, not the page argument. OwnMouseUp passes the
		// field, while UpdateText's call uses page 0.
		AnchoredText [25].guiText.text = _Lang.GetText("score_achievements", -1) +" ("+(achievementPage+1)+"/4)";
	}

	/// <summary>
	/// Fills the ten board rows from the local or online board for the current chance, timing and
	/// sort filters, plus the header labels.
	/// </summary>
	void UpdateTextBoard()
	{
		string column1 = string.Empty;
		string column2 = string.Empty;
		string column3 = string.Empty;
		string column4 = string.Empty;
		// Boards are blocks of ten entries: chance steps by 10, timing by 30 and sort by 60, so
		// 120 entries cover every combination. Example: chance 2, untimed, sort 1 reads entries
		// 110 to 119.
		int current = boardChance*10 + boardTime*30 + boardSort*60;
		// This also makes the chosen board the game's CurrentScoreBoard.
		_Game.CurrentScoreBoard = boardOnline ? _Game.OnlineBoard : _Game.LocalBoard;
		for (int i=1; i<=10; i++) {
			column1 += i + ". \n";
			column2 += _Game.CurrentScoreBoard[current+i-1].name + "\n";
			column3 += _Game.CurrentScoreBoard[current+i-1].score + "\n";
			column4 += _Game.CurrentScoreBoard[current+i-1].besttime.ToString("0.000") + "\n";
		}
		AnchoredText [10].guiText.text = boardOnline ? _Lang.GetText("score_online", -1) : _Lang.GetText("score_local", -1);
		AnchoredText [11].guiText.text = _Lang.GetText("option_chance_v" + boardChance, -1);
		AnchoredText [12].guiText.text = boardTime == 0 ? _Lang.GetText("option_timed_on", -1) : _Lang.GetText("option_timed_off", -1);
		AnchoredText [13].guiText.text = _Lang.GetText("score_score", -1);
		AnchoredText [14].guiText.text = _Lang.GetText("score_time", -1);
		AnchoredText [15].guiText.text = column1;
		AnchoredText [16].guiText.text = column2;
		AnchoredText [17].guiText.text = column3;
		AnchoredText [18].guiText.text = column4;
	}

	/// <summary>
	/// Records which button or clickable quad lies under the pointer. Buttons are tested first and
	/// the first hit wins, so overlaps resolve by array order.
	/// </summary>
	void OwnMouseDown() {
		int i, k;
		Vector2 v2;
		// Converts pixels to mesh units: one unit is osize/2 pixels, and the origin shifts by the
		// view's negative edges. Example: osize 128 with a half view of 8 by 6 maps pixel (512,
		// 384) to (0, 0).
		v2.x = Input.mousePosition.x/(osize/2) + viewRight;
		v2.y = Input.mousePosition.y/(osize/2) - viewTop;
		for (i = 0; i < maxButtons; i++) {
			// A button that is still animating cannot be pressed, including while it slides in or
			// out.
			if ((GUIButtons[i].isUpdating)||(GUIButtons[i].isDisabled)) continue;
			k = (i<<2) + (maxQuads<<2);
			// The hit area is the button's current drawn rectangle, including any press shrink.
			if ((newVertices[k].x <= v2.x)&&(newVertices[k+1].x >= v2.x)&&
			    (newVertices[k].y <= v2.y)&&(newVertices[k+2].y >= v2.y)) {
				lastHitElement = i;
				GUIButtons[lastHitElement].isPressed = true;
				// dtPress restarts from 0 so CheckStates animates the press-in.
				GUIButtons[lastHitElement].dtPress = 0f;
				return;
			}
		}

		// Quads count only when isControl and enabled, and, unlike buttons, even while isUpdating.
		// Their drawn area, after part and size, is the hit area.
		for (i = 0; i < maxQuads; i++) {
			if ((!GUIQuads[i].isControl)||(GUIQuads[i].isDisabled)) continue;
			k = (i<<2);
			if ((newVertices[k].x <= v2.x)&&(newVertices[k+1].x >= v2.x)&&
			    (newVertices[k].y <= v2.y)&&(newVertices[k+2].y >= v2.y)) {
				lastHitQuad = i;
				GUIQuads[lastHitQuad].isPressed = true;
				GUIQuads[lastHitQuad].dtPress = 0f;
				return;
			}
		}
	}

	/// <summary>
	/// Creates five example tiles spaced evenly between buttons 14 and 15. Each position is
	/// converted from mesh units to pixels and then to a world point at depth 12.2.
	/// </summary>
	private void ExamplesSpawn()
	{
		GameObject go;
		// Those buttons are 6 units apart, so the step is 6/(5+1) = 1 unit.
		float step = (GUIButtons[15].menuPosition.x - GUIButtons[14].menuPosition.x) / (EXAMPLES + 1);
		for (int i = 0; i < EXAMPLES; i ++) {
			go = Instantiate(_Game.Tile, 
			                 Camera.main.ScreenToWorldPoint( 
			           new Vector3((GUIButtons[14].menuPosition.x + viewLeft + step*(i+1) ) * osize / 2f, 
			                      (GUIButtons[14].menuPosition.y + viewTop) * osize / 2f, 
			                      12.2f)), Quaternion.identity) as GameObject;
			_exampleSquard[i] = go.GetComponent<sq_logic>();
			// SetExample gets 0.1 more per index, and InitSquard a random type from 0 to 8.
			_exampleSquard[i].SetExample(i * 0.1f);
			_exampleSquard[i].InitSquard(Random.Range (0,9), 0, 0);
		}
	}

	/// <summary>
	/// Dismisses and forgets the five tiles. It needs them to exist, which holds when state 2 was
	/// entered through button 1.
	/// </summary>
	private void ExamplesDismiss()
	{
		for (int i = 0; i < EXAMPLES; i ++) {
			_exampleSquard[i].Dismiss(0f);
			_exampleSquard[i] = null;
		}
	}

	/// <summary>
	/// Runs the action of the button or quad pressed at the last mouse down, wherever the pointer
	/// is released, then clears both press flags. Actions are chosen by element index and change
	/// options, the game state or the board filters, refreshing icons or texts afterwards.
	/// </summary>
	void OwnMouseUp() {
		// cn is true, so x ^= cn flips a bool option.
		bool cn = true;
		// If this press hit nothing, the old index remains, but its isPressed was cleared at the
		// last release, so nothing repeats.
		if (GUIButtons[lastHitElement].isPressed) {
			Debug.Log ("Button #" + lastHitElement + " affected");
			switch (lastHitElement) {
			case 0:
				Application.Quit();
				break;
			// Enters options (state 2) and spawns the example tiles. On isDeviceGloomy it forces
			// the background option, whose arrows are hidden there.
			case 1:
				_Game.gameState = 2;
				ExamplesSpawn();
				if (_Game.isDeviceGloomy) {
					_Game.optionBG = 3;
				}
				break;
			case 2:
				_Game.gameState = 3;
				break;
			// The close-view toggle is ignored during the tutorial.
			case 3:
				if (!_Game.optionTutorial)
					_Game.optionCloseView ^= cn;
				break;
			case 6:
				// In the tutorial this exits it and refreshes the tutorial toggle (button 24).
				// Otherwise it sets lives to 0, which LateUpdate turns into the game-over screen.
				if (_Game.optionTutorial) {
					_Tutorial.TutorialExit();
					GUIButtons[24].iconID = _Game.optionTutorial ? 9 : 8;
					UpdateButtonUV(24);
				}
				else {
					_Game.gameLives = 0;
				}
				break;
			case 7:
				// Regeneration needs an unpaused, non-tutorial game with TTRegen at or below 0.
				if ((!_Game.isPaused) && (!_Game.optionTutorial) && (_Game.TTRegen <= 0f)) _Game.RegenerationField (false, false);
				break;
			case 8:
				if ((!_Game.isPaused) && (!_Game.optionTutorial)) _Game.GameUndo ();
				break;
			case 9:
				if ((!_Game.isPaused) && (!_Game.optionTutorial)) _Game.GameHint ();
				break;
			case 10:
				if (!_Game.optionTutorial) _Game.GamePause ();
				break;
			// Leaving options: optionally resets the scores, replaces an empty name with the
			// placeholder, saves, returns to state 0, applies the language and removes the example
			// tiles.
			case 11:
				if (_Game.optionReset) {
					_Game.InitLocalScores ();
				}
				if (_Game.playerName.Length == 0) {
					_Game.playerName = "Player Name";
				}
				_Game.SavePrefs ();
				_Game.gameState = 0;
				_Lang.SetLang(_Game.optionLanguage);
				ExamplesDismiss();
				break;
			// Ranges: chance and set 0-2, language 0-1, background 0-3. Each step clamps instead
			// of wrapping, then refreshes the texts.
			case 12:
				_Game.optionChance--;
				_Game.optionChance = _Game.optionChance < 0 ? 0 : _Game.optionChance;
				UpdateText();
				break;
			case 13:
				_Game.optionChance++;
				_Game.optionChance = _Game.optionChance > 2 ? 2 : _Game.optionChance;
				UpdateText();
				break;
			case 14:
				_Game.optionSet--;
				_Game.optionSet = _Game.optionSet < 0 ? 0 : _Game.optionSet;
				UpdateText();
				break;
			case 15:
				_Game.optionSet++;
				_Game.optionSet = _Game.optionSet > 2 ? 2 : _Game.optionSet;
				UpdateText();
				break;
			case 16:
				_Game.optionLanguage--;
				_Game.optionLanguage = _Game.optionLanguage < 0 ? 0 : _Game.optionLanguage;
				UpdateText();
				break;
			case 17:
				_Game.optionLanguage++;
				_Game.optionLanguage = _Game.optionLanguage > 1 ? 1 : _Game.optionLanguage;
				UpdateText();
				break;
			case 18:
				_Game.optionBG--;
				_Game.optionBG = _Game.optionBG < 0 ? 0 : _Game.optionBG;
				UpdateText();
				break;
			case 19:
				_Game.optionBG++;
				_Game.optionBG = _Game.optionBG > 3 ? 3 : _Game.optionBG;
				UpdateText();
				break;
			// Music has an in-game button and an options button, and both icons are updated so
			// they agree. Turning music on restarts playback; turning it off pauses it.
			case 4:
			case 20:
				_Game.optionMusic ^= cn;
				if (_Game.optionMusic) {
					_Game._Audio.channel_music.PlayDelayed(0f);
				}
				else {
					_Game._Audio.channel_music.Pause();
				}
				GUIButtons[4].iconID = _Game.optionMusic ? 4 : 5;
				GUIButtons[20].iconID = GUIButtons[4].iconID;
				UpdateButtonUV(4);
				UpdateButtonUV(20);
				break;
			// Sounds follow the same two-button scheme as music.
			case 5:
			case 21:
				_Game.optionSounds ^= cn;
				GUIButtons[5].iconID = _Game.optionSounds ? 2 : 3;
				GUIButtons[21].iconID = GUIButtons[5].iconID;
				UpdateButtonUV(5);
				UpdateButtonUV(21);
				break;
			case 22:
				_Game.optionOnline ^= cn;
				GUIButtons[lastHitElement].iconID = _Game.optionOnline ? 9 : 8;
				UpdateButtonUV(lastHitElement);
				break;
			case 23:
				_Game.optionReset ^= cn;
				GUIButtons[lastHitElement].iconID = _Game.optionReset ? 9 : 8;
				UpdateButtonUV(lastHitElement);
				break;
			case 24:
				_Game.optionTutorial ^= cn;
				GUIButtons[lastHitElement].iconID = _Game.optionTutorial ? 9 : 8;
				UpdateButtonUV(lastHitElement);
				break;
			// The back buttons of states 3, 4 and 5 save prefs and return to the title.
			case 25:
			case 30:
			case 31:
				_Game.SavePrefs();
				_Game.gameState = 0;
				break;
			// The board chance filter stays within 0-2: button 26 maps 0, 1, 2 to 0, 0, 1, and
			// button 27 maps them to 1, 2, 2.
			case 26:
				boardChance = boardChance <= 1 ? 0 : boardChance-1;
				UpdateTextBoard ();
				break;
			case 27:
				boardChance = boardChance > 1 ? 2 : boardChance+1;
				UpdateTextBoard ();
				break;
			// Opening achievements always starts on page 0.
			case 28:
				achievementPage = 0;
				UpdateTextAchievements (achievementPage);
				_Game.gameState = 4;
				break;
			// State 5. The old-school toggle appears at once if already on, otherwise after 300 s.
			case 29:
				_Game.gameState = 5;
				oldschooltimer = (_Game.optionOldSchool) ? 9999f : 0f;
				break;
			// There are four pages, 0 to 3, of five achievements each.
			case 32:
				achievementPage --;
				achievementPage = achievementPage < 0 ? 0 : achievementPage;
				UpdateTextAchievements (achievementPage);
				break;
			case 33:
				achievementPage ++;
				achievementPage = achievementPage > 3 ? 3 : achievementPage;
				UpdateTextAchievements (achievementPage);
				break;
			case 36:
				_Game.optionOldSchool ^= cn;
				GUIButtons[36].iconID = (_Game.optionOldSchool) ? 9 : 8;
				UpdateButtonUV(36);
				break;
			// Music volume steps by 0.1. Decreases floor at 0. Increases add 0.1 while below 1 and
			// otherwise set 1. Quad 54 shows the value and InitVolume applies it. Sound volume,
			// buttons 39 and 40, only updates quad 55.
			case 37:
				_Game.optionVolumeM = Mathf.Max (_Game.optionVolumeM - 0.1f, 0f);
				GUIQuads[54].part = _Game.optionVolumeM;
				GUIQuads[54].isUpdating = true;
				_Game._Audio.InitVolume();
				break;
			case 38:
				_Game.optionVolumeM = (_Game.optionVolumeM < 1f) ? _Game.optionVolumeM + 0.1f : 1f;
				GUIQuads[54].part = _Game.optionVolumeM;
				GUIQuads[54].isUpdating = true;
				_Game._Audio.InitVolume();
				break;
			case 39:
				_Game.optionVolumeS = Mathf.Max (_Game.optionVolumeS - 0.1f, 0f);
				GUIQuads[55].part = _Game.optionVolumeS;
				GUIQuads[55].isUpdating = true;
				break;
			case 40:
				_Game.optionVolumeS = (_Game.optionVolumeS < 1f) ? _Game.optionVolumeS + 0.1f : 1f;
				GUIQuads[55].part = _Game.optionVolumeS;
				GUIQuads[55].isUpdating = true;
				break;
			}
			// The click sound plays for any released button press, including indices without a
			// case.
			_Game._Audio.SoundShot(_Game._Audio.s_menuClick);
		}
		// The flag is cleared even when nothing was pressed, so the next release cannot repeat
		// this action.
		GUIButtons[lastHitElement].isPressed = false;
		// The same release also checks the last pressed quad.
		if (GUIQuads[lastHitQuad].isPressed) {
			Debug.Log ("Quad #" + lastHitQuad + " affected");
			switch (lastHitQuad) {
			// The start buttons store the chosen timing mode and save before GameInit.
			case 15:
				_Game.optionTimed = true;
				_Game.SavePrefs();
				_Game.GameInit(false, false);
				break;
			case 16:
				_Game.optionTimed = false;
				_Game.SavePrefs();
				_Game.GameInit(false, false);
				break;
			case 17:
				// Quad 17 flips online and local, quad 18 flips boardTime between 0 and 1, and
				// quads 21 and 22 choose the sort offset used in UpdateTextBoard.
				boardOnline ^= cn;
				UpdateTextBoard ();
				break;
			case 18:
				boardTime ^= 1;
				UpdateTextBoard ();
				break;
			case 21:
				boardSort = 0;
				UpdateTextBoard ();
				break;
			case 22:
				boardSort = 1;
				UpdateTextBoard ();
				break;
			// The game-over panel returns to the title, saves, and restarts the music with
			// MusicInit(0).
			case 23:
				_Game.gameState = 0;
				_Game.SavePrefs();
				_Game._Audio.MusicInit(0);
				break;
			// The text of AnchoredText[41] is handed to Application.OpenURL.
			case 56:
				Application.OpenURL(AnchoredText[41].guiText.text);
				break;
			}
			_Game._Audio.SoundShot(_Game._Audio.s_menuClick);
		}
		// Cleared unconditionally, as for buttons.
		GUIQuads[lastHitQuad].isPressed = false;
	}
}
