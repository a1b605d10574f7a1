/*
 * Scatters a set of fragment bodies once on spawn, then removes the whole object after a delay.
 * Start calls Explode, which pushes and spins each listed fragment and starts a countdown of
 * dieTime seconds before Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallNade : MonoBehaviour
{
	public List<Transform> fragments;
	public float explodeForce;
	public float explodeTorque;
	public float dieTime;

	// Use this for initialization
	void Start ()
	{
		Explode();
	}

	private void Explode()
	{
		foreach (Transform fragment in fragments)
		{
			// insideUnitSphere has length at most 1, so explodeForce is the upper bound on each
			// fragment's push.
			Vector3 force = Random.insideUnitSphere;
			force *= explodeForce;
			fragment.GetComponent<Rigidbody>().AddForce(force);
			Vector3 spin = Random.rotation.eulerAngles;
			fragment.GetComponent<Rigidbody>().AddRelativeTorque(spin*explodeTorque);
		}

		StartCoroutine(WaitToDie());
	}
    
	// Update is called once per frame
	void Update ()
	{
		
	}

	private IEnumerator WaitToDie()
	{
		yield return new WaitForSeconds(dieTime);
		Destroy(gameObject);
	}
}
