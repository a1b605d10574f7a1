using UnityEngine;

public class Ball : MonoBehaviour
{
	public GameObject ballnadeFab;

	// Use this for initialization
	void Start ()
	{
		
	}
    
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Explode()
	{
		// The effect object is spawned before this ball is destroyed so it takes the ball's last
		// position and rotation.
		Instantiate(ballnadeFab, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
