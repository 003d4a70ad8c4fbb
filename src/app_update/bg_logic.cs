/*
 * A background tile flips 180 degrees about its X or Y axis over one second, once a click or
 * SetActionTime triggers it, and then picks its next flip and colour. During the middle half of
 * the flip, its material colour blends in HSB space from the previous generated colour to the
 * next. Colours are drawn around the hue base and spread read from MainRoutine. The tile
 * deactivates itself when optionBG is 3.
 */
using System;
using UnityEngine;

public class bg_logic : MonoBehaviour
{
	Transform _thisTransform;
	float actionTime;
	float actionTimeOld;
	bool actionFlag;
	Quaternion targetRotation;
	Quaternion origRotation;
	float rotx, roty, rotz;
	float fttl;
	float angleX, angleY;

	MainRoutine _Game;

	float baseBrightness = 0.3f;
	float baseSatuaration = 0.8f;
	Color nextColor = new Color ();
	Color prevColor = new Color ();


	// Use this for initialization
	void Start ()
	{
		_thisTransform = transform;
		_Game = GameObject.Find ("Game").GetComponent<MainRoutine> ();

		nextColor = GenColor (0.1f, 0.1f);
		gameObject.renderer.material.color = nextColor;
		prevColor = nextColor;
		nextColor = GenColor (0.1f, 0.1f);

		// Picks one of four flips: about the X or Y axis, each with either sign.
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

		// The target is relative to the current rotation, so successive flips build on each other.
		targetRotation = _thisTransform.rotation * UnityEngine.Quaternion.Euler (new Vector3 (180 * rotx, 180 * roty, 0));
		origRotation = _thisTransform.rotation;
			
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if (_Game.optionBG == 3) {
			gameObject.SetActive (false);
		}

		// A pending flip waits until its scheduled time, so a caller that passes a future time
		// delays the flip.
		if (!actionFlag || actionTime > Time.time) {
			return;
		}

		fttl += Time.deltaTime;

		if (fttl < 1f) {
			// fttl is used directly as the lerp factor, so the flip lasts one second.
			_thisTransform.rotation = Quaternion.Lerp (origRotation, targetRotation, fttl);
			if (fttl < 0.75f && fttl > 0.25f) {
				// Maps fttl from 0.25..0.75 onto 0..1; for example, fttl 0.5 gives 0.5, halfway
				// between the two colours.
				gameObject.renderer.material.color = GenColorSmooth_v2 (prevColor, nextColor, ((fttl - 0.25f) * 2f));
			}
		} else {
			_thisTransform.rotation = targetRotation;
			origRotation = targetRotation;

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
			// Clearing the flag lets the next SetActionTime call start another flip.
			actionFlag = false;

			prevColor = nextColor;
			nextColor = GenColor (0.1f, 0.1f);
		}

	}

	void OnMouseDown ()
	{
		if (_Game.gameState == 1) {
			_Game.AchievementCounter [10]++;
		}
		SetActionTime (Time.time);
	}

	public void SetActionTime (float t)
	{
		// Calls are ignored while a flip is pending or running.
		if (actionFlag) {
			return;
		}

		actionTime = t;
		actionFlag = true;
		fttl = 0;
	}

	Color GenColor (float spectrumSaturation = 0, float spectrumBrightness = 0)
	{

		float s = UnityEngine.Random.Range (baseSatuaration - spectrumSaturation, baseSatuaration + spectrumSaturation);
		float v = UnityEngine.Random.Range (baseBrightness - spectrumBrightness, baseBrightness + spectrumBrightness);
		float h = UnityEngine.Random.Range (_Game.optionsHueBase - _Game.optionsHueSpread, _Game.optionsHueBase + _Game.optionsHueSpread);
		// Wraps the hue into 0..1 once; for example, 1.05 becomes 0.05 and -0.1 becomes 0.9.
		h = h > 1 ? h - 1 : h;
		h = h < 0 ? h + 1 : h;

		return new HSBColor (h, s, v).ToColor ();

	}

	Color GenColorSmooth (Color c)
	{
		HSBColor a = new HSBColor (c);
		HSBColor b = new HSBColor (UnityEngine.Random.Range (0f, 1f), baseSatuaration, baseBrightness);
		return HSBColor.Lerp (a, b, UnityEngine.Time.deltaTime).ToColor ();
	}

	Color GenColorSmooth_v2 (Color c, Color n, float dt)
	{
		HSBColor a = new HSBColor (c);
		HSBColor b = new HSBColor (n);
		return HSBColor.Lerp (a, b, dt).ToColor ();
	}
}
