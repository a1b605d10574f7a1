/*
 * Animates a shot indicator shrinking away and growing back. Disappear or Appear records the
 * current scale, rotation and time and sets a state. Update then lerps over lerpTime seconds,
 * either toward zero scale and alteredRot, or back to the scale and rotation saved in Start.
 */
using UnityEngine;

public class Shots : MonoBehaviour
{

	public float lerpTime = 0.75f;
	
	enum AnimState { here, gone, appearing, going };
	private AnimState lerpState;
	private Vector3 maxScale;
	private float startTime;
	private Vector3 startScale;
	private Vector3 defaultRot;
	public Vector3 alteredRot;
	private Vector3 startRot;

	// Use this for initialization
	void Start ()
	{
		maxScale = transform.localScale;
		defaultRot = transform.localEulerAngles;
		// alteredRot is set as an offset, and adding the rest rotation makes the vanish tilt
		// relative to the rest pose.
		alteredRot += defaultRot;
	}
    
	// Update is called once per frame
	void Update ()
	{
		// Lerp clamps t to the range 0..1, so once lerpTime has passed (for example 0.75 s) the
		// end values hold, and the state settles on the next check.
		float t = (Time.time - startTime) / lerpTime;
		switch (lerpState)
		{
			case AnimState.here:
				break;
			case AnimState.gone:
				break;
			case AnimState.going:
				transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t);
				transform.localEulerAngles = Vector3.Lerp(startRot, alteredRot, t);
				if (t >= 1f)
				{
					lerpState = AnimState.gone;
				}
				break;
			case AnimState.appearing:
				transform.localScale = Vector3.Lerp(startScale, maxScale, t);
				transform.localEulerAngles = Vector3.Lerp(startRot, defaultRot, t);
				if (t >= 1f)
				{
					lerpState = AnimState.here;
				}
				break;
        }
	}

	public void Disappear()
	{
		// Starting from the current scale and rotation lets a reversal in mid-animation continue
		// smoothly instead of jumping.
		if (lerpState != AnimState.gone)
		{
			lerpState = AnimState.going;
			startTime = Time.time;
			startScale = transform.localScale;
			startRot = transform.localEulerAngles;
		}
	}
	
	public void Appear()
	{
		if (lerpState != AnimState.here)
		{
			lerpState = AnimState.appearing;
			startTime = Time.time;
			startScale = transform.localScale;
			startRot = transform.localEulerAngles;
		}
	}
}
