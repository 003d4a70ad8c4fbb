/*
 * Shows a GUI label with the average frame rate, antialiasing level, quality preset name and
 * system language.
 */
using UnityEngine;

public class draw_stats : MonoBehaviour
{

	float afps;
	float frame;
	float dt;


	// Use this for initialization
	void Start ()
	{
	}
	
	void OnGUI ()
	{
		frame++;
		dt += Time.deltaTime;

		// Averages over windows just over five seconds; for example, 301 calls in 5.01 s gives
		// about 60.08, and 0 shows until the first window ends.
		if (dt > 5) {
			afps = frame / dt;
			frame = 0;
			dt = 0;
		}

		GUI.Label (new Rect (0.0f, 0.0f, 960.0f, 56.0f), 
           string.Format ("<b>{0:F2} FPS, AA x{1:D}, Preset: {2:S}, Buildinfo: 20140419_195849 (sys lang: {3:S})</b>", 
		               afps,
		               QualitySettings.antiAliasing,
		               QualitySettings.names [QualitySettings.GetQualityLevel ()],
		               Application.systemLanguage.ToString ()));
	}
}
