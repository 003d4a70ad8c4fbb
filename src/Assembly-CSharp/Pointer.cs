/*
 * Bobs the object along its local up axis by up to 0.5 units in one-second cycles, then destroys
 * it after three seconds.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
	private Vector3 startPosition;

	private Transform _thisTransform;

	private float ttl = 3f;

	private float fttl;

	private void Start()
	{
		this._thisTransform = base.transform;
		this.startPosition = this._thisTransform.position;
	}

	private void Update()
	{
		this.ttl -= Time.deltaTime;
		this.fttl += Time.deltaTime;
		if (this.ttl < 0f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// Past 1 s the phase restarts from 0, so each cycle starts and ends at the rest position.
		this.fttl = ((this.fttl <= 1f) ? this.fttl : 0f);
		float lift = Mathf.Sin(this.fttl * Mathf.PI) / 2f;
		this._thisTransform.position = this.startPosition + this._thisTransform.up * lift;
	}
}
