/*
 * Starts waves from mouse clicks on blocks: a left click sends an upward wave and a right click a
 * downward one, both from the clicked block. Only colliders on the "WaveBlock" layer count.
 */
using UnityEngine;

public class WaveTest : MonoBehaviour
{

    public Transform waveFab;
    public float magnitude;
    public float delay;
    public float damp;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("WaveBlock"))
                {
                    // Spawns the wave object at the clicked block, then InitWave and TriggerWave
                    // start it with no color and no pattern.
                    Transform wave = Instantiate<Transform>(waveFab, hit.collider.transform.position, hit.collider.transform.rotation);
                    wave.GetComponent<Wave>().InitWave(hit.collider.transform, magnitude, delay, damp);
                    wave.GetComponent<Wave>().TriggerWave();
                }
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("WaveBlock"))
                {
                    Transform wave = Instantiate<Transform>(waveFab, hit.collider.transform.position, hit.collider.transform.rotation);
                    // Negating magnitude makes every ring push the blocks down instead of up;
                    // delay and damp match the left click.
                    wave.GetComponent<Wave>().InitWave(hit.collider.transform, -magnitude, delay, damp);
                    wave.GetComponent<Wave>().TriggerWave();
                }
            }
        }
    }

}
