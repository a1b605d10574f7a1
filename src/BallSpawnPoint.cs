using System.Collections.Generic;
using UnityEngine;

public class BallSpawnPoint : MonoBehaviour
{
	/// <summary>
	/// Rounds during which this point spawns a ball; a point may list several rounds.
	/// </summary>
	public List<int> roundNumber;

	// Use this for initialization
	void Start ()
	{
		// Hidden at runtime so the marker only shows in the editor.
		GetComponent<Renderer>().enabled = false;
	}
    
	// Update is called once per frame
	void Update ()
	{
		
	}
}
