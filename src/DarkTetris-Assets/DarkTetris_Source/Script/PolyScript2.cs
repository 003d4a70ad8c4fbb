/*
 * Builds and animates a background of 25 by 16 tiles as one generated mesh, where rows below 4 lie
 * flat as a floor and the rest stand upright. Once the MainRoutine on the "Game" object reports
 * initialized, Update calls BGvars to pick hue settings and GenerateBGMesh to fill the vertex,
 * normal, color and triangle arrays and upload them. Every few seconds InitFlip picks one of ten
 * patterns and gives each idle tile a start time through TileRandomize. Each frame UpdateBGTile
 * then turns started tiles through 180 degrees and blends them to a new color over one second,
 * writing into the same arrays. A click flips the tile under it at once if that tile is idle, and
 * a "-gloomy" command-line flag switches to flat 4-vertex quads with no clicking or animation.
 */
using UnityEngine;

public class PolyScript2 : MonoBehaviour {
	/// <summary>
	/// Vertices per box tile: four for each of six faces, so each face keeps its own normals; 25 ×
	/// 16 tiles × 24 = 9600, the 40*240 size of the vertex arrays.
	/// </summary>
	public const int VERTS = 24;
	/// <summary>
	/// Triangle indices per box tile: two triangles of three indices on each of six faces; 400
	/// tiles × 36 = 14400, the 60*240 size of newTriangles.
	/// </summary>
	public const int TRIS = 36;
	/// <summary>
	/// Write cursors used while GenerateBGMesh builds the mesh: Vi for newVertices and newColors,
	/// Ti for newTriangles, Ni for newNormals.
	/// </summary>
	private int Vi;
	private int Ti;
	private int Ni;

	/// <summary>
	/// Rest positions of every vertex, copied once at the end of GenerateBGMesh; OnMouseDown
	/// hit-tests against these, so a tile caught mid-flip is still found at its resting place.
	/// </summary>
	private Vector3[] orgVertices = new Vector3[40 * 240];
	/// <summary>
	/// Working buffers uploaded to the mesh; a tile's data starts at index (y * bg_x + x) *
	/// cubeverts, e.g. tile (2,5) with 24 vertices starts at (5*25+2)*24 = 3048.
	/// </summary>
	private Vector3[] newVertices = new Vector3[40 * 240];
	private Vector3[] newNormals = new Vector3[40 * 240];
	private Vector2[] newUV = new Vector2[40 * 240];
	private Color[] newColors = new Color[40 * 240];
	private int[] newTriangles = new int[60 * 240];
	/// <summary>
	/// Row offsets shared by GenerateBGMesh and UpdateBGMesh, recomputed from the row before each
	/// use.
	/// </summary>
	private float ry, rz;
	private Mesh mesh;
	/// <summary>
	/// Half thickness of a box tile along its local forward axis; front faces sit at -depth and
	/// back faces at +depth.
	/// </summary>
	private float depth = 0.1f;
	private float baseBrightness = 0.3f;
	private float baseSatuaration = 0.8f;

	/// <summary>
	/// Set by any UpdateBGTile call during a frame, so Update re-uploads vertices, normals and
	/// colors only when something moved.
	/// </summary>
	private bool needupdate = false;
	/// <summary>
	/// Vertices per tile: VERTS for boxes, 4 after -gloomy; it fixes the per-tile stride in every
	/// array and decides which faces are built.
	/// </summary>
	private int cubeverts = VERTS;
	private bool isDeviceGloomy = false;

	/// <summary>
	/// Grid size: bg_x columns by bg_y rows, where rows below bg_floor form the floor and the rest
	/// stand upright.
	/// </summary>
	public const int bg_floor = 4;
	public const int bg_x = 25;
	public const int bg_y = 16;

	/// <summary>
	/// Animation state of one tile: nextupdate is when its current flip starts, isReady is true
	/// while it is idle and may be flipped again, a and b are the end angles in degrees of the
	/// rotation (only one is nonzero), and oldColor blends to newColor.
	/// </summary>
	public struct Tile{
		public float nextupdate;
		public bool isReady;
		public HSBColor oldColor, newColor;
		public float a, b;
	}
	/// <summary>
	/// Indexed [column, row]; only rows below bg_y are read or written here.
	/// </summary>
	private Tile[,] BGTile = new Tile[bg_x, bg_y + 2];
	/// <summary>
	/// Time at which Update starts the next flip pattern; InitFlip sets it from the end of the
	/// pattern it schedules.
	/// </summary>
	public double nextFlip = 0;
	private MainRoutine _Game;

	void Awake () {
		Application.targetFrameRate = 60;
		mesh = new Mesh ();

		string[] args = System.Environment.GetCommandLineArgs ();
		// Starts at 1 to skip the program path; unknown arguments are ignored, and a later
		// resolution flag overrides an earlier one.
		for (int i = 1; i < args.Length; i++) {
			switch (args [i]) {
			case "-gloomy":
				// Flat mode: single quads with no thickness and no antialiasing, which also turns
				// off clicking and animation below.
				cubeverts = 4;
				depth = 0;
				QualitySettings.antiAliasing = 0;
				isDeviceGloomy = true;
				break;
			case "-960":
				Screen.SetResolution (960, 640, false);
				break;
			case "-1024":
				Screen.SetResolution (1024, 768, false);
				break;
			case "-1136":
				Screen.SetResolution (1136, 640, false);
				break;
			case "-1536":
				Screen.SetResolution (1536, 1152, false);
				break;
			case "-2048":
				Screen.SetResolution (2048, 1536, false);
				break;
			}
		}
	}

	void Start () {
		// Needs a scene object named "Game" carrying MainRoutine; Update reads its initialized
		// flag, optionBG and hue settings through this reference.
		_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();
		_Game.isDeviceGloomy = isDeviceGloomy;
	}

	private bool initialized = false;

	/// <summary>
	/// Called by Unity on a click over this object's collider, which this class adds only for box
	/// tiles. The raycast hit is matched against the resting corners of each tile; the first tile
	/// whose bounds contain it is flipped now if idle, and the click is consumed even if that tile
	/// is still busy.
	/// </summary>
	void OnMouseDown(){
		if (cubeverts == 4) return;

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		int v;

		if (Physics.Raycast (ray, out hit)) {
			// Upright rows: front-face corner 0 is top-left, 1 top-right and 2 bottom-left, so the
			// hit must lie between their x values and between their y values.
			for (int i = 0; i < bg_x; i++) {
				for (int j = bg_floor; j < bg_y; j++) {
					v = (j * bg_x + i) * cubeverts;
					if ( orgVertices [v].x <= hit.point.x && orgVertices [v + 1].x >= hit.point.x && orgVertices [v].y >= hit.point.y && orgVertices [v + 2].y <= hit.point.y){
						if (BGTile [i, j].isReady) {
							TileRandomize (i, j, -1);
							// A click that flips a tile while gameState is 1 adds to
							// AchievementCounter[10].
							if( _Game.gameState == 1 ) _Game.AchievementCounter[10]++;
						}
						return;
					}
				}
			}

			// Floor rows: the test uses the back-face corners starting at offset 4, comparing x
			// directly and z after subtracting 3 from the stored value.
			for (int i = 0; i < bg_x; i++) {
				for (int j = 0; j < bg_floor; j++) {
					v = (j * bg_x + i) * cubeverts + 4;
					if ( orgVertices [v].x <= hit.point.x && orgVertices [v + 1].x >= hit.point.x && orgVertices [v].z - 3 <= hit.point.z && orgVertices [v + 2].z - 3 >= hit.point.z){
						if (BGTile [i, j].isReady) {
							TileRandomize (i, j, -1);
							if( _Game.gameState == 1 ) _Game.AchievementCounter[10]++;
						}
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the mesh on the first frame after MainRoutine is initialized, then drives the flip
	/// cycle unless in flat mode or when optionBG is 3.
	/// </summary>
	void Update(){
		if (!initialized && _Game.initialized) {
			BGvars ();
			// The first pattern starts five seconds after the mesh appears.
			nextFlip = Time.time + 5;

			GenerateBGMesh ();

			initialized = true;
		}

		if (cubeverts == 4 || _Game.optionBG == 3) return;

		// BGvars runs before each pattern so the colors TileRandomize picks follow the current hue
		// option.
		if( nextFlip < Time.time ){
			BGvars ();
			InitFlip();
		}

		needupdate = false;

		// Only tiles that are busy and whose start time has passed are advanced; tiles still
		// waiting for their start time are left untouched.
		for (int i = 0; i < bg_x; i++) {
			for (int j = 0; j < bg_y; j++) {
				if (!BGTile [i, j].isReady && BGTile [i, j].nextupdate < Time.time) {
					UpdateBGTile (i, j);
				}
			}
		}

		// Triangles and UVs stay as set in GenerateBGMesh; only the data that changes is
		// reassigned.
		if (needupdate) {
			mesh.vertices = newVertices;
			mesh.normals = newNormals;
			mesh.colors = newColors;
		}

	}

	/// <summary>
	/// Output of RandomizeDirection, read by InitFlip right after each call.
	/// </summary>
	int tx, ty;
	/// <summary>
	/// Mirrors a grid cell so one pattern can run from any corner: 0 keeps it, 1 flips x, 2 flips
	/// y, 3 flips both; e.g. direction 3 maps (0,0) to (24,15). Other values leave tx and ty
	/// unchanged.
	/// </summary>
	private void RandomizeDirection(int x, int y, int direction){
		switch (direction) {
		case 0:
			tx = x;
			ty = y;
			break;
		case 1:
			tx = (bg_x - 1) - x;
			ty = y;
			break;
		case 2:
			tx = x;
			ty = (bg_y - 1) - y;
			break;
		case 3:
			tx = (bg_x - 1) - x;
			ty = (bg_y - 1) - y;
			break;
		}
	}

	/// <summary>
	/// Schedules a flip for idle tiles, the first ones half a second from now, in one of ten
	/// patterns (Range with int bounds gives 0 to 9) and one of four mirror directions. _dt tracks
	/// the end of the schedule, and the next pattern starts 3.5 seconds after it.
	/// </summary>
	private void InitFlip(){
		float interval = 0.03f;
		float _dt = Time.time + 0.5f;
		int i = 0, j = 0;
		int fliptype = UnityEngine.Random.Range (0, 10);
		int direction = UnityEngine.Random.Range (0, 4);

		switch (fliptype) {
		case 0:// 横列
			interval = 0.0075f;

			// Row by row, 0.0075 s apart: 400 tiles take 3 s, so the sweep ends 3.5 s from now and
			// the next pattern comes 7 s from now.
			for (j = 0; j < bg_y; j++) {
				for (i = 0; i < bg_x; i++) {
					RandomizeDirection (i, j, direction);
					TileRandomize (tx, ty, _dt);
					_dt += interval;
				}
			}
			break;
		case 1:// 縦列
			interval = 0.0075f;

			for (i = 0; i < bg_x; i++) {
				for (j = 0; j < bg_y; j++) {
					RandomizeDirection (i, j, direction);
					TileRandomize (tx, ty, _dt);
					_dt += interval;
				}
			}
			break;
		case 2:// 斜めフェードイン
			interval = 0.04f;

			for (j = 0; j < bg_y; j++) {
				for (i = 0; i < bg_x; i++) {
					RandomizeDirection (i, j, direction);
					// Delay grows with i + j, so a diagonal wave runs from one corner; the far
					// corner waits 0.04 * (24 + 15) = 1.56 s.
					TileRandomize (tx, ty, _dt + interval * i + interval * j);
				}
			}
			// i is 25 after the loops, so _dt advances by 1.0 s.
			_dt += i * interval;
			break;
		case 3:// 横ラインフェードイン
			interval = 0.04f;
			// Only one random row flips here, and one random column in the next case; the other
			// tiles stay as they are.
			j = UnityEngine.Random.Range (0, bg_y);
			for (i = 0; i < bg_x; i++) {
				RandomizeDirection (i, j, direction);
				TileRandomize (tx, ty, _dt + interval * i);
			}
			_dt += interval * bg_x;
			break;
		case 4:// 縦ラインフェードイン
			interval = 0.04f;
			i = UnityEngine.Random.Range (0, bg_x);
			for (j = 0; j < bg_y; j++) {
				RandomizeDirection (i, j, direction);
				TileRandomize (tx, ty, _dt + interval * j);
			}
			_dt += interval * bg_y;
			break;
		case 5:
			interval = 0.075f;

			// Each row flips all at once, rows 0.075 s apart; 16 rows move _dt by 1.2 s.
			for (j = 0; j < bg_y; j++) {
				for (i = 0; i < bg_x; i++) {
					RandomizeDirection (i, j, direction);
					TileRandomize (tx, ty, _dt);
				}
				_dt += interval;
			}
			break;
		case 6:
			interval = 0.075f;

			// Each column flips all at once, columns 0.075 s apart; 25 columns move _dt by 1.875
			// s.
			for (i = 0; i < bg_x; i++) {
				for (j = 0; j < bg_y; j++) {
					RandomizeDirection (i, j, direction);
					TileRandomize (tx, ty, _dt);
				}
				_dt += interval;
			}
			break;
		case 7:// 円
			interval = 0.075f;

			int cx = 12, cy = 8; // Center
			// mdist uses i = j = 0 before the loops, a corner distance of sqrt(12² + 8²) ≈ 14.42,
			// times 0.075 ≈ 1.08 s. No cell is farther from (12,8), so mdist - dist in the
			// reversed case never goes negative.
			float dist = 0f, mdist = Mathf.Sqrt ((cx - i) * (cx - i) + (cy - j) * (cy - j)) * interval;

			for (i = 0; i < bg_x; i++) {
				for (j = 0; j < bg_y; j++) {
					dist = Mathf.Sqrt ((cx - i) * (cx - i) + (cy - j) * (cy - j)) * interval;
					// Directions 0 and 1 spread outward from the center; 2 and 3 reverse it so the
					// edges move first and the center last. This pattern does not mirror cells.
					if (direction > 1) dist = mdist - dist;
					TileRandomize (i, j, _dt + dist);
				}
			}
			_dt += mdist;
			break;
		case 8:// 横列すべて
			interval = 0.075f;

			for (i = 0; i < bg_x; i++) {
				for (j = 0; j < bg_y; j++) {
					// Every idle tile starts at the same moment.
					TileRandomize (i, j, _dt);
				}
			}
			break;
		case 9:// ランダム
			interval = 0.075f;
			float dr = 0;
			for (i = 0; i < bg_x; i++) {
				for (j = 0; j < bg_y; j++) {
					// The delay is uniform in [0, 1.5) s, or for about half the tiles floor(dr *
					// 2), a whole 0, 1 or 2 s, so those tiles move together in groups.
					dr = UnityEngine.Random.Range (0f, 1.5f);
					if (UnityEngine.Random.value > 0.5) dr = Mathf.Floor (dr * 2f);
					TileRandomize (i, j, _dt + dr);
				}
			}
			// Covers the longest delay, 2 s, plus the one-second flip.
			_dt += 3;
			break;
		}

		nextFlip = _dt + 3.5f;
	}

	/// <summary>
	/// Claims an idle tile for one flip; busy tiles are ignored, so overlapping patterns and repeat
	/// clicks leave them alone. A negative t starts the flip now, otherwise at time t. One of a or
	/// b receives ±180, so the tile turns half a turn about a single axis, and the target color is
	/// drawn with ±0.1 saturation and brightness.
	/// </summary>
	private void TileRandomize(int x, int y, float t = -1){
		if (BGTile [x, y].isReady == false)
			return;
		else
			BGTile [x, y].isReady = false;

		if (t < 0)
			BGTile [x, y].nextupdate = Time.time;
		else
			BGTile [x, y].nextupdate = t;

			float a = UnityEngine.Random.value < 0.5 ? 180 : -180;
			if (UnityEngine.Random.value < 0.5) {
				BGTile [x, y].a = a;
				BGTile [x, y].b = 0;
			} else {
				BGTile [x, y].a = 0;
				BGTile [x, y].b = a;
			}

		BGTile [x, y].newColor = GenHSBColor (0.1f, 0.1f);
	}

	/// <summary>
	/// Advances one flip from its elapsed time: before one second the angle and color are scaled by
	/// that fraction, e.g. 0.25 s into a 180° flip gives 45°. At one second or more the tile
	/// returns to its rest pose with the new color and becomes idle.
	/// </summary>
	private void UpdateBGTile(int x, int y){
		// This is a copy of the struct, so changes must go through BGTile[x, y].
		Tile t = BGTile[x, y];
		float dt;
		if (t.nextupdate < Time.time) {
			dt = Time.time - t.nextupdate;
			if (dt >= 1) {
				UpdateBGMesh (x, y, 0, 0);
				UpdateBGColor (x, y, 1);
				BGTile [x, y].isReady = true;
				BGTile [x, y].oldColor = BGTile [x, y].newColor;
			} else {
				UpdateBGColor (x, y, dt);
				UpdateBGMesh (x, y, t.a * dt, t.b * dt);
			}
		}
		needupdate = true;
	}

	/// <summary>
	/// Writes one blended color to all of a tile's vertices, with HSBColor.Lerp using dt as the
	/// fraction.
	/// </summary>
	private void UpdateBGColor(int x, int y, float dt){
		int vcount = (y * bg_x + x) * cubeverts;
		// At the end of a flip, old and new colors are made equal, so the blend yields the new
		// color.
		if (dt >= 1) BGTile [x, y].oldColor = BGTile [x, y].newColor;
		Color _c = HSBColor.Lerp (BGTile[x, y].oldColor, BGTile[x, y].newColor, dt).ToColor ();
		for (int i = 0; i < cubeverts; i++) {
			newColors [vcount++] = _c;
		}
	}

	/// <summary>
	/// Rebuilds the vertices and normals of one tile in place, at the same positions as
	/// GenerateBGMesh but turned by slant about X and by slantB about Y (upright rows) or Z (floor
	/// rows). The vertex order matches GenerateBGMesh, so the triangles stay valid.
	/// </summary>
	private void UpdateBGMesh(int x, int y, float slant = 0, float slantB = 0){
		int vcount = (y * bg_x + x) * cubeverts;
		// Floor rows sit below the wall and step toward the viewer: with depth 0.1, y 0 gives ry
		// -4.6 and rz 3.85, and y 3 gives rz 0.55. Upright rows use y - 8, so y 4 sits at -4 and y
		// 15 at 7, all scaled by the 1.1 pitch below.
		if (y < bg_floor) {
			ry = -(bg_floor + 0.5f) - depth;
			rz = -0.55f + (bg_floor - y) * 1.1f;
		} else {
			ry = y - 4 - bg_floor;
			rz = 0;
		}

		Quaternion _q;
		if( y >= bg_floor )
			_q = Quaternion.Euler (slant, slantB, 0);
		else
			_q = Quaternion.Euler (slant, 0, slantB) * Quaternion.Euler (90, 0, 0);

		// Corners 0 to 3 form the front face at -depth: top-left, top-right, bottom-left and
		// bottom-right of a 1 by 1 square. The x offset places column 0 at -13.25 and column 24 at
		// 13.15, leaving a 0.1 gap between tiles.
		newVertices [vcount] = _q * ( -Vector3.right * 0.5f + Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
		newVertices [vcount + 1] = _q * ( Vector3.right * 0.5f + Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
		newVertices [vcount + 2] = _q * ( -Vector3.right * 0.5f - Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
		newVertices [vcount + 3] = _q * ( Vector3.right * 0.5f - Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
		newNormals [vcount] = _q * Vector3.back;
		newNormals [vcount + 1] = newNormals [vcount];
		newNormals [vcount + 2] = newNormals [vcount];
		newNormals [vcount + 3] = newNormals [vcount];

		// The back face sits at +depth, with normals opposite the front.
		if (cubeverts > 4) {
			newVertices [vcount + 4] = _q * ( -Vector3.right * 0.5f + Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
			newVertices [vcount + 5] = _q * ( Vector3.right * 0.5f + Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
			newVertices [vcount + 6] = _q * ( -Vector3.right * 0.5f - Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
			newVertices [vcount + 7] = _q * ( Vector3.right * 0.5f - Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (x * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
			newNormals [vcount + 4] = -newNormals [vcount];
			newNormals [vcount + 5] = -newNormals [vcount];
			newNormals [vcount + 6] = -newNormals [vcount];
			newNormals [vcount + 7] = -newNormals [vcount];
		}

		// Side faces reuse corner positions so each face can keep its own flat normal: 8 to 11
		// top, 12 to 15 bottom, 16 to 19 right, 20 to 23 left.
		if (cubeverts == VERTS) {
			newVertices [vcount + 8] = newVertices [vcount]; // Up
			newVertices [vcount + 9] = newVertices [vcount + 1];
			newVertices [vcount + 10] = newVertices [vcount + 4];
			newVertices [vcount + 11] = newVertices [vcount + 5];
			newVertices [vcount + 12] = newVertices [vcount + 2]; // Down
			newVertices [vcount + 13] = newVertices [vcount + 3];
			newVertices [vcount + 14] = newVertices [vcount + 6];
			newVertices [vcount + 15] = newVertices [vcount + 7];
			newVertices [vcount + 16] = newVertices [vcount + 1]; // Right
			newVertices [vcount + 17] = newVertices [vcount + 3];
			newVertices [vcount + 18] = newVertices [vcount + 5];
			newVertices [vcount + 19] = newVertices [vcount + 7];
			newVertices [vcount + 20] = newVertices [vcount]; // Left
			newVertices [vcount + 21] = newVertices [vcount + 2];
			newVertices [vcount + 22] = newVertices [vcount + 4];
			newVertices [vcount + 23] = newVertices [vcount + 6];
			
			newNormals [vcount + 8] = _q * Vector3.up;
			newNormals [vcount + 9] = newNormals [vcount + 8];
			newNormals [vcount + 10] = newNormals [vcount + 8];
			newNormals [vcount + 11] = newNormals [vcount + 8];
			newNormals [vcount + 12] = -newNormals [vcount + 8];
			newNormals [vcount + 13] = -newNormals [vcount + 8];
			newNormals [vcount + 14] = -newNormals [vcount + 8];
			newNormals [vcount + 15] = -newNormals [vcount + 8];
			newNormals [vcount + 16] = _q * Vector3.right;
			newNormals [vcount + 17] = newNormals [vcount + 16];
			newNormals [vcount + 18] = newNormals [vcount + 16];
			newNormals [vcount + 19] = newNormals [vcount + 16];
			newNormals [vcount + 20] = -newNormals [vcount + 16];
			newNormals [vcount + 21] = -newNormals [vcount + 16];
			newNormals [vcount + 22] = -newNormals [vcount + 16];
			newNormals [vcount + 23] = -newNormals [vcount + 16];
		}

	}

	/// <summary>
	/// Builds the whole tile mesh once and uploads it. Each tile gets its front quad and, for
	/// boxes, its back quad and four side quads, each with its own triangles. Floor rows are turned
	/// by vertQ; upright rows are not.
	/// </summary>
	private void GenerateBGMesh(){
		Vi = 0; Ti = 0;
		rz = 0; ry = 0;

		if (cubeverts == 4)
			depth = 0;

		Quaternion vertQ = Quaternion.Euler (270, 0, 0);
		for (int j = 0; j < bg_y; j++) {
			if (j > bg_floor - 1) vertQ = Quaternion.identity;
			if (j < bg_floor) {
				ry = -(bg_floor + 0.5f) - depth;
				rz = -0.55f + (bg_floor - j) * 1.1f;
			} else {
				ry = j - 4 - bg_floor;
				rz = 0;
			}

			for (int i = 0; i < bg_x; i++) {
				// Start of this tile's vertices, so the side faces can copy its front and back
				// corners.
				int vsCursor = Vi;
				BGTile [i, j].isReady = true;
				// Each tile starts idle with a random color near the current hue settings.
				BGTile[i, j].oldColor = GenHSBColor (0.1f, 0.1f);
				Color _c = BGTile[i, j].oldColor.ToColor ();
				Quaternion _q = Quaternion.AngleAxis (0, Vector3.up) * vertQ;

				newColors [Vi] = _c;
				newVertices [Vi++] = _q * ( -Vector3.right * 0.5f + Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
				newColors [Vi] = _c;
				newVertices [Vi++] = _q * ( Vector3.right * 0.5f + Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
				newColors [Vi] = _c;
				newVertices [Vi++] = _q * ( -Vector3.right * 0.5f - Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
				newColors [Vi] = _c;
				newVertices [Vi++] = _q * ( Vector3.right * 0.5f - Vector3.up * 0.5f - Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);

				// Flat quads face +forward with the opposite winding; box front faces point
				// -forward.
				if (cubeverts == 4) {
					newNormals [Ni++] = _q * Vector3.forward.normalized;
					newNormals [Ni++] = _q * Vector3.forward.normalized;
					newNormals [Ni++] = _q * Vector3.forward.normalized;
					newNormals [Ni++] = _q * Vector3.forward.normalized;
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 4;
				} else {
					newNormals [Ni++] = _q * (-Vector3.forward).normalized;
					newNormals [Ni++] = _q * (-Vector3.forward).normalized;
					newNormals [Ni++] = _q * (-Vector3.forward).normalized;
					newNormals [Ni++] = _q * (-Vector3.forward).normalized;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 1;
				}


				if (cubeverts > 4) {
					newColors [Vi] = _c;
					newVertices [Vi++] = _q * ( -Vector3.right * 0.5f + Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
					newColors [Vi] = _c;
					newVertices [Vi++] = _q * ( Vector3.right * 0.5f + Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
					newColors [Vi] = _c;
					newVertices [Vi++] = _q * ( -Vector3.right * 0.5f - Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
					newColors [Vi] = _c;
					newVertices [Vi++] = _q * ( Vector3.right * 0.5f - Vector3.up * 0.5f + Vector3.forward * depth ) + new Vector3 (i * 1.1f - 13.25f, ry * 1.1f, rz * 1.1f);
					// The left index is taken before the right side is evaluated, so with Ni
					// already advanced these read front normals N-1, N-2, N-3 and N-4 while
					// writing N to N+3. All four front normals are equal, so each back normal is
					// the negated front one.
					newNormals [Ni++] = -newNormals [Ni - 2];
					newNormals [Ni++] = -newNormals [Ni - 4];
					newNormals [Ni++] = -newNormals [Ni - 6];
					newNormals [Ni++] = -newNormals [Ni - 8];
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 4;

				}

				// Side faces copy corners from vsCursor: top uses 0,1,4,5; bottom 2,3,6,7; right
				// 1,3,5,7; left 0,2,4,6. Opposite faces use reversed index order, matching their
				// opposite normals.
				if (cubeverts == VERTS) {
					// Up
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 1];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 4];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 5];
					newNormals [Ni++] = _q * Vector3.up.normalized;
					newNormals [Ni++] = _q * Vector3.up.normalized;
					newNormals [Ni++] = _q * Vector3.up.normalized;
					newNormals [Ni++] = _q * Vector3.up.normalized;
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 4;

					// Down
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 2];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 3];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 6];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 7];
					newNormals [Ni++] = _q * (-Vector3.up).normalized;
					newNormals [Ni++] = _q * (-Vector3.up).normalized;
					newNormals [Ni++] = _q * (-Vector3.up).normalized;
					newNormals [Ni++] = _q * (-Vector3.up).normalized;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 1;

					//Right
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 1];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 3];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 5];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 7];
					newNormals [Ni++] = _q * Vector3.right.normalized;
					newNormals [Ni++] = _q * Vector3.right.normalized;
					newNormals [Ni++] = _q * Vector3.right.normalized;
					newNormals [Ni++] = _q * Vector3.right.normalized;
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 4;

					// Left
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 2];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 4];
					newColors [Vi] = _c;
					newVertices [Vi++] = newVertices [vsCursor + 6];
					newNormals [Ni++] = _q * (-Vector3.right).normalized;
					newNormals [Ni++] = _q * (-Vector3.right).normalized;
					newNormals [Ni++] = _q * (-Vector3.right).normalized;
					newNormals [Ni++] = _q * (-Vector3.right).normalized;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 1;


				}

				// With 8 vertices per tile, the sides are drawn from the shared front and back
				// corners instead of separate copies, adding four faces of two triangles each.
				if (cubeverts == 8) {
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 7;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 7;
					newTriangles [Ti++] = Vi - 8;
					newTriangles [Ti++] = Vi - 6;
					newTriangles [Ti++] = Vi - 5;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 5;
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 8;
					newTriangles [Ti++] = Vi - 6;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 4;
					newTriangles [Ti++] = Vi - 6;
					newTriangles [Ti++] = Vi - 2;
					newTriangles [Ti++] = Vi - 1;
					newTriangles [Ti++] = Vi - 5;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 3;
					newTriangles [Ti++] = Vi - 5;
					newTriangles [Ti++] = Vi - 7;
				}
			}
		}

		// Logs the vertex and index counts written: 9600 : 14400 for box tiles, 1600 : 2400 for
		// flat quads.
		Debug.Log (Vi + " : " + Ti);

		GetComponent<MeshFilter> ().mesh = mesh;
		// Vertices go in before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.normals = newNormals;
		mesh.colors = newColors;

		// The collider is what lets OnMouseDown receive clicks.
		if (cubeverts > 4) {
			gameObject.AddComponent<MeshCollider> ();
			gameObject.GetComponent<MeshCollider> ().sharedMesh = mesh;
		}

		// Copies the Vi written vertices into orgVertices, counting down to 0.
		while (Vi > 0) {
			orgVertices [Vi - 1] = newVertices [Vi - 1];
			Vi--;
		}
	}

	/// <summary>
	/// Draws each mesh normal from its vertex as a ray 0.3 long, colored by direction by mapping
	/// each component from [-1, 1] to [0, 1]; a normal of (0, 1, 0) gives the color (0.5, 1, 0.5).
	/// </summary>
	private void OnDrawGizmos_()
	{
		Mesh mesh = GetComponent<MeshFilter> ().sharedMesh;
		Vector3[] normals = mesh.normals;
		Vector3[] vertices = mesh.vertices;

		for( int i = 0; i < normals.Length; i++ )
		{
			Vector3 n = normals[i];
			Gizmos.color = new Color (0.5f + n.x * 0.5f, 0.5f + n.y * 0.5f, 0.5f + n.z * 0.5f);
			Gizmos.DrawRay(transform.position + vertices[i], n * 0.3f );
		}
	}

	/// <summary>
	/// Sets MainRoutine's hue settings from optionBG: 0 fixes the base hue at 0.55, 2 draws a new
	/// random base on every call, and other values keep the base. 1 widens the spread to ±0.5; all
	/// other values use ±0.05.
	/// </summary>
	private void BGvars(){
		if (_Game.optionBG == 2) {
			_Game.optionsHueBase = UnityEngine.Random.value;
		}
		if (_Game.optionBG == 0) {
			_Game.optionsHueBase = 0.55f;
		}
		_Game.optionsHueSpread = _Game.optionBG == 1 ? 0.5f : 0.05f;
	}

	/// <summary>
	/// Draws a random color around the base saturation and brightness and around MainRoutine's hue
	/// base and spread, wrapping the hue once into [0, 1]; e.g. base 0.55 with spread 0.5 can give
	/// 1.03, stored as 0.03.
	/// </summary>
	private Color GenColor(float spectrumSaturation = 0, float spectrumBrightness = 0){

		float sat = UnityEngine.Random.Range (baseSatuaration - spectrumSaturation, baseSatuaration + spectrumSaturation);
		float bri = UnityEngine.Random.Range (baseBrightness - spectrumBrightness, baseBrightness + spectrumBrightness);
		var hue = UnityEngine.Random.Range (_Game.optionsHueBase - _Game.optionsHueSpread, _Game.optionsHueBase + _Game.optionsHueSpread);
		hue = (hue > 1) ? (hue - 1) : ( hue < 0 ) ? (1 + hue) : hue;
		return new HSBColor (hue , sat, bri ).ToColor();
	}

	/// <summary>
	/// Same draw as GenColor, but kept as an HSBColor so tiles can blend in HSB space.
	/// </summary>
	private HSBColor GenHSBColor(float spectrumSaturation = 0, float spectrumBrightness = 0){
		float sat = UnityEngine.Random.Range (baseSatuaration - spectrumSaturation, baseSatuaration + spectrumSaturation);
		float bri = UnityEngine.Random.Range (baseBrightness - spectrumBrightness, baseBrightness + spectrumBrightness);
		var hue = UnityEngine.Random.Range (_Game.optionsHueBase - _Game.optionsHueSpread, _Game.optionsHueBase + _Game.optionsHueSpread);
		hue = (hue > 1) ? (hue - 1) : ( hue < 0 ) ? (1 + hue) : hue;
		return new HSBColor (hue , sat, bri );
	}

	/// <summary>
	/// Moves c a Time.deltaTime fraction of the way toward a random hue at base saturation and
	/// brightness, blending in HSB space.
	/// </summary>
	private Color GenColorSmooth(Color c){
		HSBColor hsbCol = new HSBColor (c);
		HSBColor n = new HSBColor (UnityEngine.Random.Range (0f, 1f), baseSatuaration, baseBrightness);
		return HSBColor.Lerp (hsbCol, n, Time.deltaTime).ToColor ();
	}

	/// <summary>
	/// Blends c toward n by the fraction dt in HSB space.
	/// </summary>
	private Color GenColorSmooth_v2(Color c, Color n, float dt){
		HSBColor c_hsb = new HSBColor (c);
		HSBColor n_hsb = new HSBColor (n);
		return HSBColor.Lerp (c_hsb, n_hsb, dt).ToColor ();
	}
}
