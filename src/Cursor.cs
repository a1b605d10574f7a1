/*
 * Runs one player's cursor: it moves by input axes named with its ID, finds the wave block beneath
 * it with a downward ray, and spawns waves from that block. Update moves, then highlights, then
 * checks fire, so a shot uses the block found in the same frame. Shots are capped at maxShots with
 * a timed refill, and a disabled cursor fires without limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cursor : MonoBehaviour
{
	public string ID;
	public float vel;
	public WaveMatrix field;
	public Transform waveFab;
	public Game game;

	private Transform currentBlock;
	private bool triggerInUse;
	private int numShots;
	public int maxShots = 3;
	public WaveMatrix shotCounter;
	public List<Transform> shots;
	public float reloadTime;
	private bool reloading;
	public bool disabled;


	// Use this for initialization
	void Start ()
	{
		numShots = maxShots;
	}
    
	// Update is called once per frame
	void Update ()
	{
		Move();
		SetHighlight();
		CheckFire();
	}

	private void Move()
	{
		float horizMove = 0f;
		float vertMove = 0f;

		horizMove = Input.GetAxis("Horizontal_" + ID);
		vertMove = Input.GetAxis("Vertical_" + ID);

		Vector3 move = new Vector3(horizMove, 0f, vertMove);

		move *= vel;

		GetComponent<Rigidbody>().velocity = move;
	}

	private void SetHighlight()
	{
		int layer = LayerMask.GetMask("WaveBlock");

		// The ray starts at height 50 and reaches 200 units down, so it only finds blocks whose y
		// lies between 50 and -150.
		Vector3 origin = new Vector3(transform.position.x, 50f, transform.position.z);

		Ray ray = new Ray(origin, Vector3.down);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 200f, layer))
		{
			if (!disabled)
			{
				field.SetCursorCenter(ID, hit.collider.GetComponent<WaveBlock>().index);
			}
			// If the ray misses, currentBlock keeps the last block hit, and Fire uses that block.
			currentBlock = hit.collider.transform;
		}
	}

	private void CheckFire()
	{
		int direction = 0;
		
		if (Input.GetButtonDown("FireUp_" + ID))
		{
			direction = 1;
		}

		// When up and down are pressed in the same frame, down wins because it is assigned second.
		if (Input.GetButtonDown("FireDown_" + ID))
		{
			direction = -1;
		}
		else if (Input.GetAxisRaw("FireDownAxis_" + ID) > 0f && !triggerInUse)
		{
			triggerInUse = true;
			direction = -1;
		}
		
		if (Input.GetAxisRaw("FireDownAxis_" + ID) == 0f)
		{
			triggerInUse = false;
		}
		
		if (direction != 0)
		{
			if (numShots > 0 || disabled)
			{
				Fire(direction);
			}
			else
			{
				// With no shots left, a wave still spawns, but from the shot counter's first block
				// instead of the field.
				ShootBlank();
			}
        }
	}

	private void ShootBlank()
	{
		Transform wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		wave.GetComponent<Wave>().InitWave(shotCounter.blocks[0][0].transform, game.magnitude, game.delay, 
			game.damp, null, -1);
		wave.GetComponent<Wave>().TriggerWave();
	}

	private void Fire(float direction)
	{
		Transform wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		wave.GetComponent<Wave>().InitWave(currentBlock, game.magnitude * direction, game.delay, game.damp, null, -1);
		wave.GetComponent<Wave>().TriggerWave();

		if (!disabled)
		{
			// The count drops before indexing, so with maxShots 3 the shots hide shots[2], then
			// [1], then [0]; shots needs at least maxShots entries.
			numShots--;
			shots[numShots].GetComponent<Shots>().Disappear();
			// Only one refill runs at a time, and its timer starts at the first shot, so later
			// shots do not delay it.
			if (!reloading)
			{
				StartCoroutine(Reload());
			}
		}
	}

	private IEnumerator Reload()
	{
		reloading = true;
		yield return new WaitForSeconds(reloadTime);
		reloading = false;
		numShots = maxShots;
		
		for (int i = 0; i < shots.Count; i++)
		{
			shots[i].GetComponent<Shots>().Appear();
		}
	}
}
