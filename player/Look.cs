/*
 * Builds a text snapshot of the running game for the look command: the game state and screen size,
 * then one line per visible anchored text, tappable menu button or control quad, field tile and
 * present bonus, then whatever lines Engine.GuiDrawn holds. Positions are whole pixels, each
 * worked out from the object's own placement: viewport fractions plus offsets for texts, the
 * inverse of MenuLayer's mapping for menu mesh elements, and the main camera's WorldToScreenPoint
 * for tiles and bonuses.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// The screen as text, one greppable line per thing a player sees or can tap; pixels have their origin bottom left.
public static class Look
{
	/// <summary>
	/// Indexed by MainRoutine.gameState; a state outside the table is printed as its number.
	/// </summary>
	static readonly string[] States = { "menu", "game", "options", "scores", "achievements", "about" };
	/// <summary>
	/// Indexed by sq_logic.sqType, with the same fallback to the number when out of range.
	/// </summary>
	static readonly string[] Symbols = { "circle", "star", "triangle", "square", "cross", "F", "Y", "Г", "invert" };
	/// <summary>
	/// In the order of MainRoutine.Bonuses, the same order touchMode counts from (mode k uses bonus
	/// k - 1).
	/// </summary>
	static readonly string[] BonusKinds = { "swap", "remove", "shuffle", "revert", "skip" };

	public static string Screen ()
	{
		StringBuilder s = new StringBuilder ();
		MainRoutine game = GameObject.Find ("Game").GetComponent<MainRoutine> ();
		GameObject guiCamera = GameObject.Find ("GUI Camera");
		MenuLayer menu = guiCamera.GetComponent<MenuLayer> ();
		int state = game.gameState;
		s.AppendLine ("state " + (state >= 0 && state < States.Length ? States[state] : state.ToString ()));
		s.AppendLine ("screen " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height);

		for (int i = 0; i < menu.AnchoredText.Length; i++) {
			GameObject text = menu.AnchoredText[i];
			GUIText guiText = text.guiText;
			// Hidden or blank texts are skipped, so the number after "text" is the AnchoredText
			// slot, not a running count.
			if (!text.activeSelf || string.IsNullOrEmpty (guiText.text)) continue;
			// GUIText positions are viewport fractions: x 0.5 on a 1024-wide screen with
			// pixelOffset.x 10 prints 522.
			Vector3 viewport = text.transform.position;
			s.AppendLine ("text " + i + " at "
				+ Pixel (viewport.x * UnityEngine.Screen.width + guiText.pixelOffset.x,
					viewport.y * UnityEngine.Screen.height + guiText.pixelOffset.y)
				+ " " + guiText.text.Replace ("\n", " | "));
		}

		// MenuLayer's own hit test (OwnMouseDown) reads the vertices it writes into the GUI camera's mesh.
		Mesh mesh = guiCamera.GetComponent<MeshFilter> ().sharedMesh;
		// The mesh only holds element vertices once MenuLayer has initialized.
		if (menu.initialized && mesh != null) {
			Vector3[] vertices = mesh.vertices;
			// Read by reflection; GetField returns null for a name it cannot find, so a renamed
			// field makes this throw.
			int maxQuads = Private<int> (menu, "maxQuads");
			int maxButtons = Private<int> (menu, "maxButtons");
			float osize = Private<float> (menu, "osize");
			// Each element owns four consecutive vertices, quads first and buttons after, so
			// button i starts at vertex (i + maxQuads) * 4.
			for (int i = 0; i < maxButtons; i++) {
				MenuLayer.GUIElem b = menu.GUIButtons[i];
				if (b.group == state && !b.isDisabled && !b.isUpdating)
					s.AppendLine ("button " + i + " at " + Centre (menu, vertices, (i + maxQuads) * 4, osize));
			}
			for (int i = 0; i < maxQuads; i++) {
				MenuLayer.GUIElem q = menu.GUIQuads[i];
				if (q.group == state && q.isControl && !q.isDisabled)
					s.AppendLine ("quad " + i + " at " + Centre (menu, vertices, i * 4, osize));
			}
		}

		// Only field tiles with status 0 that are not flagged isOptions, listed row by row (y,
		// then x) so the output order is stable.
		IEnumerable<sq_logic> squards = Object.FindObjectsOfType<sq_logic> ()
			.Where (q => q.status == 0 && !q.isOptions)
			.OrderBy (q => q.fieldpos_y).ThenBy (q => q.fieldpos_x);
		foreach (sq_logic q in squards) {
			Vector3 p = Camera.main.WorldToScreenPoint (q.transform.position);
			s.AppendLine ("squard " + q.fieldpos_x + "," + q.fieldpos_y + " "
				+ (q.sqType >= 0 && q.sqType < Symbols.Length ? Symbols[q.sqType] : q.sqType.ToString ())
				+ " at " + Pixel (p.x, p.y) + (q.isTaken ? " taken" : ""));
		}

		// Stops at the shorter of the two arrays.
		for (int i = 0; i < game.Bonuses.Length && i < BonusKinds.Length; i++) {
			if (!game.Bonuses[i].isPresent || game.Bonuses[i].bonusObject == null) continue;
			Vector3 p = Camera.main.WorldToScreenPoint (game.Bonuses[i].bonusObject.transform.position);
			s.AppendLine ("bonus " + BonusKinds[i] + " at " + Pixel (p.x, p.y) + (game.Bonuses[i].isActive ? " active" : ""));
		}

		foreach (string line in Engine.GuiDrawn)
			s.AppendLine (line);
		return s.ToString ();
	}

	// The inverse of OwnMouseDown's pixel-to-world mapping, at the middle of the element's first and last vertex.
	static string Centre (MenuLayer menu, Vector3[] vertices, int k, float osize)
	{
		// "?" when the element's vertices lie past the end of the mesh.
		if (k + 3 >= vertices.Length) return "?";
		Vector3 v = (vertices[k] + vertices[k + 3]) * 0.5f;
		// With osize 640, a midpoint at (viewRight + 1, 0.5 - viewTop) maps to 320,160.
		return Pixel ((v.x - menu.viewRight) * osize / 2f, (v.y + menu.viewTop) * osize / 2f);
	}

	static string Pixel (float x, float y)
	{
		// Invariant culture keeps the digits and minus sign independent of the machine's locale.
		return Mathf.RoundToInt (x).ToString (CultureInfo.InvariantCulture) + "," + Mathf.RoundToInt (y).ToString (CultureInfo.InvariantCulture);
	}

	static T Private<T> (MenuLayer menu, string field)
	{
		return (T)typeof (MenuLayer).GetField (field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (menu);
	}
}
