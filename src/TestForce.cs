/*
 * Waits four seconds after start, then gives the rigidbody a fixed push. Each physics step
 * multiplies its velocity by timeSpeed, so a value such as 0.9 bleeds speed away every step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestForce : MonoBehaviour {

	public float timeSpeed = 1f;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(WaitToKick());
	}

	private void FixedUpdate()
	{
		AdjustGravity();	
	}

	private void AdjustGravity()
	{
		GetComponent<Rigidbody>().velocity *= timeSpeed;
	}

	IEnumerator WaitToKick()
	{
		yield return new WaitForSeconds(4f);
		Vector3 kickForce = new Vector3(3f, 300f, 100f);
		GetComponent<Rigidbody>().AddForce(kickForce);
	}


}
