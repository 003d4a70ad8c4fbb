// Stand-in replacement for the community script HSBColor: a colour as hue, saturation, brightness and alpha, each 0..1.
using UnityEngine;

public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor (float h, float s, float b, float a = 1f)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor (Color color)
	{
		float max = Mathf.Max (color.r, Mathf.Max (color.g, color.b));
		float min = Mathf.Min (color.r, Mathf.Min (color.g, color.b));
		float delta = max - min;

		h = 0f;
		if (delta > 0f) {
			if (max == color.r) {
				h = (color.g - color.b) / delta;
			} else if (max == color.g) {
				h = 2f + (color.b - color.r) / delta;
			} else {
				h = 4f + (color.r - color.g) / delta;
			}
			h = Wrap (h / 6f);
		}
		s = max > 0f ? delta / max : 0f;
		b = max;
		a = color.a;
	}

	public Color ToColor ()
	{
		float sector = Wrap (h) * 6f;
		float f = sector - Mathf.Floor (sector);
		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));

		switch (Mathf.FloorToInt (sector)) {
		case 0:
			return new Color (b, t, p, a);
		case 1:
			return new Color (q, b, p, a);
		case 2:
			return new Color (p, b, t, a);
		case 3:
			return new Color (p, q, b, a);
		case 4:
			return new Color (t, p, b, a);
		default:
			return new Color (b, p, q, a);
		}
	}

	// Hue takes the short way round the wheel, so red to magenta does not pass through green
	public static HSBColor Lerp (HSBColor a, HSBColor b, float t)
	{
		t = Mathf.Clamp01 (t);
		float hueStep = Wrap (b.h - a.h + 0.5f) - 0.5f;
		return new HSBColor (Wrap (a.h + hueStep * t), Mathf.Lerp (a.s, b.s, t), Mathf.Lerp (a.b, b.b, t), Mathf.Lerp (a.a, b.a, t));
	}

	static float Wrap (float hue)
	{
		return hue - Mathf.Floor (hue);
	}
}
