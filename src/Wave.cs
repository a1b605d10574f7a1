/*
 * Drives one ripple across a WaveMatrix grid, starting at one block and spreading outward one ring
 * of cells at a time. InitWave takes the origin block, its parent matrix and the matrix's block
 * grid. It scales delay and damping by the matrix settings and may load a coordinate pattern used
 * for coloring. TriggerWave seeds the first ring with the origin. PropagateWave pushes each block
 * in the ring and collects the next ring, while WaitToPropagateWave waits, damps the force and
 * repeats. When no further cells are reached, the wave destroys its own GameObject, so each
 * instance is used once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wave : MonoBehaviour
{
    /// <summary>
    /// Block the wave starts from; its index gives the starting grid cell.
    /// </summary>
    WaveBlock origin;
    /// <summary>
    /// Matrix that owns the origin block, read from the origin's parent transform; it supplies the
    /// grid size and the timing and damping factors.
    /// </summary>
    WaveMatrix field;

    /// <summary>
    /// The same list object as the matrix's grid, indexed [width][length], so blocks are reached by
    /// reference.
    /// </summary>
    List<List<GameObject>> blocks;

    /// <summary>
    /// Upward force for the current ring, multiplied by damp before each later ring: with 100 and
    /// damp 0.5 the rings get 100, 50, 25. A negative value pushes downward.
    /// </summary>
    float magnitude;
    /// <summary>
    /// Seconds between rings: pDelay times the matrix waveDelay, e.g. 2 × 0.1 = 0.2.
    /// </summary>
    float delay;
    /// <summary>
    /// Per-ring force multiplier: pDamp times the matrix waveDamp.
    /// </summary>
    float damp;

    /// <summary>
    /// Per-cell arrival flags, all zero at start. A component set to 1 means the wave reached this
    /// cell from that side, and the cell won't send the wave back that way: x means from the +width
    /// neighbour, z from the −width neighbour, y from the +length neighbour and w from the −length
    /// neighbour.
    /// </summary>
    List<List<Vector4>> directions;

    /// <summary>
    /// Cells being pushed in the current step.
    /// </summary>
    List<Vector2> ring;
    /// <summary>
    /// Cells gathered for the next step, held without duplicates.
    /// </summary>
    List<Vector2> nextRing;

    /// <summary>
    /// Color keyword applied to pattern cells: "red", "blue" or "gray"; null or any other value
    /// leaves block states as they are.
    /// </summary>
    string colorize;

    /// <summary>
    /// Grid cells the wave recolors as it passes; empty unless InitWave gets a known pattern
    /// number.
    /// </summary>
    public List<Vector2> numPatterns;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Must run before TriggerWave, because it sets the origin, field, grid reference, flags and
    /// pattern that PropagateWave reads. originTransform has to be a block whose parent carries the
    /// WaveMatrix. A numPattern below zero skips the pattern.
    /// </summary>
    public void InitWave(Transform originTransform, float mag, float pDelay, float pDamp, string color = null, int numPattern = -1)
    {
        // Starts empty so the Contains check in PropagateWave works when no pattern is chosen.
        numPatterns = new List<Vector2>();

        origin = originTransform.GetComponent<WaveBlock>();
        field = originTransform.parent.GetComponent<WaveMatrix>();

        magnitude = mag;
        delay = pDelay * field.waveDelay;
        damp = pDamp * field.waveDamp;

        blocks = field.blocks;

        // Builds a width × length grid of zeroed flags that matches the [width][length] indexing
        // of blocks.
        directions = new List<List<Vector4>>();
        for (int w = 0; w < field.width; w++)
        {
            List<Vector4> row = new List<Vector4>();
            for (int l = 0; l < field.length; l++)
            {
                row.Add(new Vector4(0.0f, 0.0f, 0.0f, 0.0f));
            }
            directions.Add(row);
        }

        colorize = color;
        if (numPattern >= 0) SetNumPattern(numPattern);
    }

    /// <summary>
    /// Seeds the first ring with only the origin cell. The origin has no flags set, so it spreads
    /// in all four directions where the grid has room.
    /// </summary>
    public void TriggerWave()
    {
        ring = new List<Vector2>();
        nextRing = new List<Vector2>();

        ring.Add(origin.index);
        PropagateWave();
    }

    /// <summary>
    /// Handles one ring in order: force, coloring, then neighbour expansion. Example with origin
    /// (2,2) on a 5×5 grid: ring {(2,2)} yields {(3,2),(1,2),(2,3),(2,1)}. Cell (3,2) now has z
    /// set, so it skips (2,2) and spreads to (4,2), (3,3) and (3,1). Cell (3,3) is queued once even
    /// though (2,3) reaches it too.
    /// </summary>
    void PropagateWave()
    {
        for (int i = 0; i < ring.Count; i++)
        {
            Vector2 ID = ring[i];
            int IDx = (int)ID.x;
            int IDy = (int)ID.y;

            // actual wave force
            Vector3 force = new Vector3(0.0f, magnitude, 0.0f);
            // AddRelativeForce applies the force along the block's own up axis, not world up.
            blocks[IDx][IDy].GetComponent<Rigidbody>().AddRelativeForce(force);

            // coloring numbers
            if (numPatterns.Count >= 0 && numPatterns.Contains(ID))
            {
                if(colorize == "red")
                {
                    blocks[IDx][IDy].GetComponent<WaveBlock>().redState = WaveBlock.PlayerState.Primary;
                }
                else if(colorize == "blue")
                {
                    blocks[IDx][IDy].GetComponent<WaveBlock>().blueState = WaveBlock.PlayerState.Primary;
                }
                else if(colorize == "gray")
                {
                    blocks[IDx][IDy].GetComponent<WaveBlock>().redState = WaveBlock.PlayerState.Neutral;
                    blocks[IDx][IDy].GetComponent<WaveBlock>().blueState = WaveBlock.PlayerState.Neutral;
                }
            }

            // Each of the four checks sends the wave to one neighbour unless the current cell was
            // reached from that side or sits on that grid edge. It then flags the neighbour with
            // the side it was reached from, so the neighbour won't send the wave back.
            if (directions[IDx][IDy].x == 0.0f && IDx < field.width - 1) // not overlap + not on edge
            {
                Vector2 IDn = new Vector2(IDx + 1, IDy);
                // A cell reached by two ring cells in the same step is queued once, but both set
                // their flag on it.
                if (!nextRing.Contains(IDn))
                {
                    nextRing.Add(IDn);
                }
                directions[IDx + 1][IDy] = new Vector4(directions[IDx + 1][IDy].x, directions[IDx + 1][IDy].y, 1.0f, directions[IDx + 1][IDy].w);
            }
            if (directions[IDx][IDy].z == 0.0f && IDx > 0) // not overlap + not on edge
            {
                Vector2 IDn = new Vector2(IDx - 1, IDy);
                if (!nextRing.Contains(IDn))
                {
                    nextRing.Add(IDn);
                }
                directions[IDx - 1][IDy] = new Vector4(1.0f, directions[IDx - 1][IDy].y, directions[IDx - 1][IDy].z, directions[IDx - 1][IDy].w);
            }
            if (directions[IDx][IDy].y == 0.0f && IDy < field.length - 1) // not overlap + not on edge
            {
                Vector2 IDn = new Vector2(IDx, IDy + 1);
                if (!nextRing.Contains(IDn))
                {
                    nextRing.Add(IDn);
                }

                directions[IDx][IDy + 1] = new Vector4(directions[IDx][IDy + 1].x, directions[IDx][IDy + 1].y, directions[IDx][IDy + 1].z, 1.0f);
            }
            if (directions[IDx][IDy].w == 0.0f && IDy > 0) // not overlap + not on edge
            {
                Vector2 IDn = new Vector2(IDx, IDy - 1);
                if (!nextRing.Contains(IDn))
                {
                    nextRing.Add(IDn);
                }

                directions[IDx][IDy - 1] = new Vector4(directions[IDx][IDy - 1].x, 1.0f, directions[IDx][IDy - 1].z, directions[IDx][IDy - 1].w);
            }
        }

        // An empty next ring means no cell could pass the wave further, so the instance removes
        // itself; otherwise the next ring runs after the delay.
        if (nextRing.Count > 0)
        {
            StartCoroutine(WaitToPropagateWave());
        }
        else
        {
            DestroyWave();
        }
    }

    /// <summary>
    /// Runs between rings: waits delay seconds, moves nextRing into ring, damps the force and calls
    /// PropagateWave again. ring is refilled element by element because nextRing is cleared and
    /// reused right after; assigning the list instead would make both names share one list.
    /// </summary>
    IEnumerator WaitToPropagateWave()
    {
        yield return new WaitForSeconds(delay);

        ring.Clear();
        for (int j = 0; j < nextRing.Count; j++)
        {
            ring.Add(nextRing[j]);
        }
        magnitude = magnitude * damp;

        nextRing.Clear();
        PropagateWave();
    }

    /// <summary>
    /// Values 0 to 9 each give a fixed list of cells, 999 gives every cell of the field, and any
    /// other value leaves the list empty. The fixed lists use width coordinates 1 to 3 and length
    /// coordinates 1 to 5. On a smaller grid, cells outside it are never reached and never colored.
    /// </summary>
    void SetNumPattern(int value)
    {
        numPatterns = new List<Vector2>();
        switch (value)
        {
            case 0:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 2));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 1:
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 2));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 4));
                numPatterns.Add(new Vector2(2, 5));
                break;
            case 2:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 2));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 3:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 4:
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 5:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 6:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 2));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 7:
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 8:
                numPatterns.Add(new Vector2(1, 1));
                numPatterns.Add(new Vector2(1, 2));
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 1));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 9:
                numPatterns.Add(new Vector2(1, 3));
                numPatterns.Add(new Vector2(1, 4));
                numPatterns.Add(new Vector2(1, 5));
                numPatterns.Add(new Vector2(2, 3));
                numPatterns.Add(new Vector2(2, 5));
                numPatterns.Add(new Vector2(3, 1));
                numPatterns.Add(new Vector2(3, 2));
                numPatterns.Add(new Vector2(3, 3));
                numPatterns.Add(new Vector2(3, 4));
                numPatterns.Add(new Vector2(3, 5));
                break;
            case 999:
                for (int w = 0; w < field.width; w++)
                {
                    for (int l = 0; l < field.length; l++)
                    {
                        numPatterns.Add(new Vector2(w, l));
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Destroys the whole wave GameObject after the last ring, which also ends its coroutine.
    /// </summary>
    void DestroyWave()
    {
        Destroy(gameObject);
    }
}
