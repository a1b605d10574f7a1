using UnityEngine;

public class Goal : MonoBehaviour
{
	public Game game;
	public string side;
	
	// Use this for initialization
	void Start ()
	{
		
	}
    
	// Update is called once per frame
	void Update ()
	{
		
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only objects on the Ball layer score; the side string is passed on as the scoring
		// player.
		if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
		{
			game.Score(side, other.transform);
		}
	}
}
