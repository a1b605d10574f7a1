/*
 * Runs the match: it spawns balls for each round, counts goals, redraws scoreboards with timed
 * waves, and ends the game with two waves across the field. Score is the entry point from outside;
 * it updates one side, removes the ball, then either ends the game or, once no balls remain,
 * starts the next round. Update handles Escape to quit, and the Start button pauses during play
 * and restarts once over is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
	public float magnitude;
	public float delay;
	public float damp;
	public int redScore;
	public int blueScore;
	public int maxPoints = 7;
	public Transform ballFab;
	public List<Transform> spawnPoints;
	public int currentRound;
	public int maxRounds;
	public WaveMatrix redScoreboard;
	public WaveMatrix blueScoreboard;
	public Transform waveFab;
	public WaveMatrix field;
	private List<Transform> balls;
	public bool over;
	public Cursor redCursor;
	public Cursor blueCursor;

	public Vector3 ballSpawnForce;
	public float ballSpawnTorque;

	// Use this for initialization
	void Awake ()
	{
		// The list exists from Awake, so Score can use it even if a goal arrives before this
		// object's Start.
		balls = new List<Transform>();
	}

	// Use this for initialization
	void Start () {
		StartGame();
	}

	// Update is called once per frame
	void Update ()
	{
		CheckQuit();
		if (!over)
		{
			CheckPause();
		}
		else
		{
			CheckRestart();
		}
	}

	private void CheckQuit()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			QuitGame();
        }
	}

	private void CheckRestart()
	{
		if (Input.GetButtonDown("Start"))
		{
			RestartGame();
        }
	}

	private void CheckPause()
	{
		if (Input.GetButtonDown("Start"))
		{
			PauseGame();
        }
	}

	private void PauseGame()
	{
		// This toggles the time scale between 1 and 0. Any other value is mirrored instead; for
		// example, 0.3 becomes 0.7.
		Time.timeScale = 1f - Time.timeScale;
	}

	private void RestartGame()
	{
		SceneManager.LoadScene("WaveBall"); 
	}

	private void QuitGame()
	{
		Application.Quit();
	}

	void StartGame()
	{
		StartCoroutine(SetScoreboard(0, redScoreboard, "red"));
		StartCoroutine(SetScoreboard(0, blueScoreboard, "blue"));
		StartRound();
	}

	/// <summary>
	/// Each pass sends gray waves, then the team colors, then the given score to both boards, about
	/// 4 seconds in all. It then starts itself again with score + 1 until it has shown 9.
	/// </summary>
	IEnumerator TestScoreboard(int score)
	{
		Transform wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(redScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "gray", 10);
		wave.GetComponent<Wave>().TriggerWave();
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(blueScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "gray", 10);
		wave.GetComponent<Wave>().TriggerWave();
		
		yield return new WaitForSeconds(0.5f);
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(redScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "red", 10);
		wave.GetComponent<Wave>().TriggerWave();
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(blueScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "blue", 10);
		wave.GetComponent<Wave>().TriggerWave();
		
		yield return new WaitForSeconds(0.5f);
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(redScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "gray", score);
		wave.GetComponent<Wave>().TriggerWave();
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(blueScoreboard.blocks[0][0].transform, this.magnitude, this.delay, this.damp, "gray", score);
		wave.GetComponent<Wave>().TriggerWave();
		
		yield return new WaitForSeconds(3f);
		
		if (score < 9)
		{
			score++;
			StartCoroutine(TestScoreboard(score));
		}
	}
	
	private void StartRound()
	{
		// A fresh list replaces the old one, so only this round's balls are counted.
		balls = new List<Transform>();
		foreach (Transform point in spawnPoints)
		{
			// A spawn point only drops a ball when its roundNumber list contains currentRound, and
			// one point can serve several rounds.
			if (point.GetComponent<BallSpawnPoint>().roundNumber.Contains(currentRound))
			{
				Transform ball = Instantiate(ballFab, point.position, Random.rotation);
				ball.GetComponent<Rigidbody>().AddForce(ballSpawnForce);
				Vector3 spin = Random.rotation.eulerAngles;
				ball.GetComponent<Rigidbody>().AddRelativeTorque(spin*ballSpawnTorque);
				balls.Add(ball);
			}
		}
	}

	/// <summary>
	/// A player other than "red" or "blue" changes no score or scoreboard, but the ball is still
	/// removed and exploded and the end checks still run.
	/// </summary>
	public void Score(string player, Transform ball)
	{
		int playerScore = 0;
		WaveMatrix scoreboard = null;
		if (player == "red")
		{
			redScore++;
			playerScore = redScore;
			scoreboard = redScoreboard;
		}
		else if (player == "blue")
		{
			blueScore++;
			playerScore = blueScore;
			scoreboard = blueScoreboard;
		}
		
		if (scoreboard != null)
		{
			StartCoroutine(SetScoreboard(playerScore, scoreboard, player));
		}
		
		// The ball is removed from the list before Explode destroys it, so the count below no
		// longer includes it.
		balls.Remove(ball);
		ball.GetComponent<Ball>().Explode();

		// The game-end check comes first, so a winning goal on the last ball does not also start a
		// new round.
		if (redScore >= maxPoints || blueScore >= maxPoints)
		{
			EndGame();
		}
		else if (balls.Count == 0)
		{
			EndRound();
		}
	}
	
	
	/// <summary>
	/// Three waves leave the board's first block half a second apart: gray, then the player's
	/// color, both with 999, then gray with the score.
	/// </summary>
	IEnumerator SetScoreboard(int score, WaveMatrix scoreboard, string player)
	{
		Transform wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(scoreboard.blocks[0][0].transform, magnitude, delay, damp, "gray", 999);
		wave.GetComponent<Wave>().TriggerWave();
		
		yield return new WaitForSeconds(0.5f);
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(scoreboard.blocks[0][0].transform, magnitude, delay, damp, player, 999);
		wave.GetComponent<Wave>().TriggerWave();
		
		yield return new WaitForSeconds(0.5f);
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);
		
		wave.GetComponent<Wave>().InitWave(scoreboard.blocks[0][0].transform, magnitude, delay, damp, "gray", score);
		wave.GetComponent<Wave>().TriggerWave();
    }

	private void EndRound()
	{

		// Rounds wrap around: with maxRounds 3 they run 0, 1, 2, 0.
		currentRound++;
		if (currentRound >= maxRounds)
		{
			currentRound = 0;
		}

		StartRound();
	}
	
	private void EndGame()
	{
		// Remaining balls explode, but their entries stay in the list.
		foreach (Transform ball in balls)
		{
			ball.GetComponent<Ball>().Explode();
		}
		
		over = true;
		
		redCursor.disabled = true;
		blueCursor.disabled = true;
		
		// These defaults stand when the scores are equal, so red plays as the loser then.
		string losers = "red";
		string winners = "blue";
		// The two end waves start from the first and last width index at length / 2. For example,
		// a length of 9 gives index 4. Both waves use 70% magnitude and a damp of 1.
		int lastWidth = field.width - 1;
		int middle = field.length / 2;
		if (redScore > blueScore)
		{
			winners = "red";
			losers = "blue";
		}
		else if (blueScore > redScore)
		{
			winners = "blue";
		}
		else
		{
		}
		
		Transform wave = Instantiate(waveFab, transform.position, Quaternion.identity);		
		wave.GetComponent<Wave>().InitWave(field.blocks[0][middle].transform, magnitude * 0.7f, delay, 1f, losers, 999);
		wave.GetComponent<Wave>().TriggerWave();
		
		wave = Instantiate(waveFab, transform.position, Quaternion.identity);		
		wave.GetComponent<Wave>().InitWave(field.blocks[lastWidth][middle].transform, magnitude * 0.7f, delay, 1f, winners, 999);
		wave.GetComponent<Wave>().TriggerWave();
	}
}
