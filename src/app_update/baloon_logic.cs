/*
 * Makes its object rise at riseSpeed units per second while its material fades from startColor to
 * clear, then destroys it once lifeTime seconds have passed.
 */
using UnityEngine;

public class baloon_logic : MonoBehaviour
{
	Transform _thisTransform;

	public Color startColor;
	public float riseSpeed = 2f;
	public float lifeTime = 1f;

	float fttl;

	void Start ()
	{
		_thisTransform = transform;
	}

	void Update ()
	{
		fttl += Time.deltaTime;
		_thisTransform.position += Vector3.up * riseSpeed * Time.deltaTime;
		renderer.material.color = Color.Lerp (startColor, Color.clear, fttl / lifeTime);

		if (fttl >= lifeTime) {
			UnityEngine.Object.Destroy (gameObject);
		}
	}
}
