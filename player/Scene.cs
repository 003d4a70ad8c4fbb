/*
 * Assembles the game's starting scene inside Engine.LoadScene: a perspective main camera, the
 * background object with PolyScript2, a block with bg_logic, the GUI camera carrying MenuLayer
 * with 43 anchored texts and its HD fonts, the Game object with MainRoutine and its helper
 * components, and the PlayDesk. Art is replaced by generated box meshes, blank textures, fonts
 * that carry only a size in their name, and empty audio clips, so components that look up these
 * references find objects rather than null. The tile, bonus and pointer prefabs come from
 * Engine.NewPrefab and are handed to the components that instantiate them.
 */
using UnityEngine;

// The scene Unity would load for the game, with blank art.
public static class Scene
{
	/// <summary>
	/// scoresURL is null when no -scores argument was given; MainRoutine only goes online when it
	/// is non-empty.
	/// </summary>
	public static void Build (string scoresURL)
	{
		Engine.LoadScene (() => {
			GameObject mainCamera = new GameObject ("Main Camera");
			// Camera.main finds the camera by this tag, and Look's tile and bonus positions go
			// through it.
			mainCamera.tag = "MainCamera";
			Camera view = mainCamera.AddComponent<Camera> ();
			view.orthographic = false;
			view.fieldOfView = 60f;
			mainCamera.transform.position = new Vector3 (0f, 0f, -12.2f);

			// Before the GUI camera, so that PolyScript2's resolution options apply before MenuLayer.Awake reads the screen.
			GameObject background = new GameObject ("Background");
			background.AddComponent<MeshFilter> ();
			background.AddComponent<MeshRenderer> ();
			background.AddComponent<PolyScript2> ();
			background.transform.position = new Vector3 (0f, 0f, 2f);

			// A 14 x 1 x 1 box with a collider, below the field.
			GameObject block = Solid ("Block", Cube (new Vector3 (14f, 1f, 1f)));
			block.AddComponent<bg_logic> ();
			block.transform.position = new Vector3 (0f, -3.5f, 1.5f);

			GameObject guiCamera = new GameObject ("GUI Camera");
			guiCamera.AddComponent<Camera> ().orthographic = true;
			guiCamera.AddComponent<MeshFilter> ();
			guiCamera.AddComponent<MeshRenderer> ();
			MenuLayer menu = guiCamera.AddComponent<MenuLayer> ();
			// Indexed by FontRole, so text 8 gets Roboto_36 and text 30 gets Roboto_18.
			string[] sizes = { "18", "28", "30", "36" };
			menu.AnchoredText = new GameObject[43];
			for (int i = 0; i < menu.AnchoredText.Length; i++) {
				GameObject text = new GameObject ("AnchoredText " + i);
				GUIText guiText = text.AddComponent<GUIText> ();
				guiText.font = new Font { name = "Roboto_" + sizes[FontRole (i)] };
				menu.AnchoredText[i] = text;
			}
			menu.AnchoredText[38].guiText.text = "Old school";
			// Placeholder: the game's real web address is not known.
			menu.AnchoredText[41].guiText.text = "http://squards.example/";
			// The same faces at 2x (2048x1536) and 1.5x (1536x1152), in MenuLayer.Awake's order.
			string[] hd = { "36", "56", "60", "72", "27", "42", "45", "54" };
			// Entries i and i + 4 are the same face at the two scales: 18 becomes 36 at 2x and 27
			// at 1.5x, 28 becomes 56 and 42.
			menu.FontHD = new Font[hd.Length];
			for (int i = 0; i < hd.Length; i++)
				menu.FontHD[i] = new Font { name = "Roboto_" + hd[i] };

			GameObject game = new GameObject ("Game");
			MainRoutine routine = game.AddComponent<MainRoutine> ();
			// MainRoutine.Spawn instantiates this prefab for every field tile.
			routine.Tile = TilePrefab ();
			routine.skin = new GUISkin ();
			// Thirteen blank styles, so any customStyles index from 0 to 12 finds a style.
			routine.skin.customStyles = new GUIStyle[13];
			for (int i = 0; i < routine.skin.customStyles.Length; i++)
				routine.skin.customStyles[i] = new GUIStyle ();
			// Passed on as given, null included.
			routine.scoresURL = scoresURL;
			game.AddComponent<Lang> ();
			game.AddComponent<Tutorial2> ().Pointer = PointerPrefab ();
			Audio audio = game.AddComponent<Audio> ();
			// Empty clips, so Audio always has a clip to pass to its sources.
			audio.s_gameBonus = new AudioClip ();
			audio.s_gameEnd = new AudioClip ();
			audio.s_menuClick = new AudioClip ();
			audio.s_squardAppear = new AudioClip ();
			audio.s_squardHover = new AudioClip ();
			audio.s_squardReturn = new AudioClip ();
			audio.s_squardTake = new AudioClip ();
			audio.m_menu = new AudioClip ();
			audio.m_game = new AudioClip ();
			game.AddComponent<Achievement> ();
			game.AddComponent<Notify> ();
			game.AddComponent<bonus_logic> ().Bonus = BonusPrefab ();
			game.AddComponent<draw_stats> ();

			GameObject desk = new GameObject ("PlayDesk");
			desk.AddComponent<PlayDesk> ();
			desk.transform.position = new Vector3 (0f, -3f, 0.5f);
		});
	}

	// Font size by role: 0 small lists and notices, 1 panels, 2 HUD, 3 Start, Zen and game over.
	static int FontRole (int i)
	{
		if (i == 8 || i == 9 || i == 19) return 3;
		if (i >= 2 && i <= 7) return 2;
		// Worked cases: 3 gives 2 (Roboto_30), 12 gives 1 (Roboto_28), 0 gives 1, and 15 falls
		// through to 0 (Roboto_18).
		if (i <= 1 || (i >= 10 && i <= 14) || i == 20 || i == 21 || (i >= 25 && i <= 27)) return 1;
		return 0;
	}

	static GameObject TilePrefab ()
	{
		GameObject tile = Engine.NewPrefab ("Tile");
		Mesh cube = Cube (new Vector3 (0.9f, 0.9f, 0.9f));
		// The same mesh draws and collides, so a tap hits the visible cube.
		tile.AddComponent<MeshFilter> ().sharedMesh = cube;
		tile.AddComponent<MeshRenderer> ();
		tile.AddComponent<MeshCollider> ().sharedMesh = cube;
		sq_logic logic = tile.AddComponent<sq_logic> ();
		// Eight blank textures fill sq_logic's Setting slots.
		logic.Setting = new Texture[8];
		for (int i = 0; i < logic.Setting.Length; i++)
			logic.Setting[i] = new Texture ();
		// The score balloon is a prefab of its own, referenced from the tile.
		logic.ScoreBaloon = Engine.NewPrefab ("ScoreBaloon");
		logic.ScoreBaloon.AddComponent<TextMesh> ();
		logic.ScoreBaloon.AddComponent<MeshRenderer> ();
		logic.ScoreBaloon.AddComponent<baloon_logic> ();
		return tile;
	}

	static GameObject BonusPrefab ()
	{
		GameObject bonus = Engine.NewPrefab ("Bonus");
		bonus.AddComponent<MeshRenderer> ();
		// The root has a collider but no MeshFilter; its only visible geometry is the symbol face
		// below.
		bonus.AddComponent<MeshCollider> ().sharedMesh = Cube (new Vector3 (1f, 1f, 0.25f));
		bonus.AddComponent<sq_bonus> ();
		// sq_bonus.InitBonus finds the symbol as the second renderer of the object's tree.
		GameObject symbol = new GameObject ("Symbol");
		symbol.transform.parent = bonus.transform;
		// 0.13 toward the camera, just in front of the collider's front face at z -0.125 (half of
		// 0.25).
		symbol.transform.position = new Vector3 (0f, 0f, -0.13f);
		symbol.AddComponent<MeshRenderer> ();
		// A single 0.9 x 0.9 face, so all its uvs lie in the symbol cell.
		symbol.AddComponent<MeshFilter> ().sharedMesh = Faces (new Vector3 (0.9f, 0.9f, 0f), 1);
		return bonus;
	}

	static GameObject PointerPrefab ()
	{
		GameObject pointer = Engine.NewPrefab ("Pointer");
		pointer.AddComponent<Pointer> ();
		pointer.AddComponent<MeshRenderer> ();
		return pointer;
	}

	static GameObject Solid (string name, Mesh mesh)
	{
		GameObject solid = new GameObject (name);
		solid.AddComponent<MeshFilter> ().sharedMesh = mesh;
		solid.AddComponent<MeshRenderer> ();
		solid.AddComponent<MeshCollider> ().sharedMesh = mesh;
		return solid;
	}

	static Mesh Cube (Vector3 size)
	{
		return Faces (size, 6);
	}

	// The first face looks at the camera (-z) and carries the symbol: sq_logic and sq_bonus move the uvs
	// with y >= 0.74 to a symbol's cell, so that face has the top-left cell and the others a cell below.
	// Each face is wound clockwise seen from outside, as Unity's front faces are.
	static Mesh Faces (Vector3 size, int faces)
	{
		// Per face: the outward normal, then the face's right and up directions as seen from
		// outside; scaled by half the size they give the centre and half-extents.
		Vector3[] normal = { Vector3.back, Vector3.forward, Vector3.right, Vector3.left, Vector3.up, Vector3.down };
		Vector3[] across = { Vector3.right, Vector3.left, Vector3.forward, Vector3.back, Vector3.right, Vector3.right };
		Vector3[] upward = { Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.forward, Vector3.back };
		Vector3 half = size * 0.5f;
		Vector3[] vertices = new Vector3[faces * 4];
		Vector3[] normals = new Vector3[faces * 4];
		Vector2[] uv = new Vector2[faces * 4];
		int[] triangles = new int[faces * 6];
		for (int f = 0; f < faces; f++) {
			Vector3 centre = Vector3.Scale (normal[f], half);
			Vector3 u = Vector3.Scale (across[f], half);
			Vector3 v = Vector3.Scale (upward[f], half);
			// Each face uses a 0.25 x 0.25 cell: face 0 spans u 0 to 0.25 and v 0.75 to 1, the
			// others u 0.75 to 1 and v 0 to 0.25, so only face 0 has v >= 0.74.
			Vector2 cell = f == 0 ? new Vector2 (0f, 0.75f) : new Vector2 (0.75f, 0f);
			for (int c = 0; c < 4; c++) {
				// Corners run bottom-left, top-left, top-right, bottom-right, (a, b) = (-1,-1),
				// (-1,1), (1,1), (1,-1); for face 0 of a unit cube that is (-0.5,-0.5,-0.5),
				// (-0.5,0.5,-0.5), (0.5,0.5,-0.5), (0.5,-0.5,-0.5), with uvs (0,0.75), (0,1),
				// (0.25,1), (0.25,0.75).
				float a = c < 2 ? -1f : 1f;
				float b = c == 1 || c == 2 ? 1f : -1f;
				vertices[f * 4 + c] = centre + u * a + v * b;
				normals[f * 4 + c] = normal[f];
				uv[f * 4 + c] = new Vector2 (cell.x + (a + 1f) * 0.125f, cell.y + (b + 1f) * 0.125f);
			}
			// Two triangles per face, 0-1-2 and 0-2-3, offset by the face's first vertex.
			int[] quad = { 0, 1, 2, 0, 2, 3 };
			for (int t = 0; t < 6; t++)
				triangles[f * 6 + t] = f * 4 + quad[t];
		}
		Mesh mesh = new Mesh ();
		// Vertices go in before triangles, since Unity checks triangle indices against the vertex
		// count when they are assigned.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.triangles = triangles;
		return mesh;
	}
}
