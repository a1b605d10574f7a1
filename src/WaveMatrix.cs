/*
 * Builds and owns the grid of wave blocks. On Awake it creates width × length copies of the block
 * prefab as children, spaces them by scale plus gap, records each block's grid index and gives
 * every block a spring joint. Wave shares the blocks list and reads its size, timing and damping
 * from this component. SetCursorCenter repaints one player's color channel around a cursor cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveMatrix : MonoBehaviour
{
    // Associated prefabs
    public GameObject blockPrefab;

    /// <summary>
    /// Indexed blocks[w][l], width first, matching WaveBlock.index.
    /// </summary>
    public List<List<GameObject>> blocks;

    // Field attribute values
    public int width;
    public int length;

    public Vector3 blockScale;

    public float gap;

    /// <summary>
    /// Factors that Wave multiplies into its own delay and damping.
    /// </summary>
    public float waveDelay;
    public float waveDamp;

    public Vector2 P1Center;
    public Vector2 P2Center;

    //spring attributes
    public float springiness;
    public float springDamper;

    /// <summary>
    /// Blocks and springs are made in Awake, so the grid exists before any Start method or wave
    /// reads it.
    /// </summary>
    void Awake()
    {
        BuildMatrix();
        AddSprings();
    }

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// "P1" writes red states and "P2" writes blue; any other string changes no block. Every cell
    /// of that player's channel is rewritten: the cursor cell becomes Primary, the up to eight
    /// touching cells (diagonals included) become Secondary, and all others become Neutral. This
    /// also clears that channel on cells a wave colored earlier.
    /// </summary>
    public void SetCursorCenter(string player, Vector2 pos)
    {
        if (player == "P1")
        {
            P1Center = pos;
        }
        else if (player == "P2")
        {
            P2Center = pos;
        }

        for (int w = 0; w < width; w++)
        {
            for (int l = 0; l < length; l++)
            {
                if(w == pos.x && l == pos.y)
                {
                    if (player == "P1")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().redState = WaveBlock.PlayerState.Primary;
                    }
                    else if (player == "P2")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().blueState = WaveBlock.PlayerState.Primary;
                    }
                }
                else if (Mathf.Abs(w - pos.x) <= 1 && Mathf.Abs(l - pos.y) <= 1)
                {
                    if (player == "P1")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().redState = WaveBlock.PlayerState.Secondary;
                    }
                    else if (player == "P2")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().blueState = WaveBlock.PlayerState.Secondary;
                    }
                }
                else
                {
                    if (player == "P1")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().redState = WaveBlock.PlayerState.Neutral;
                    }
                    else if (player == "P2")
                    {
                        blocks[w][l].GetComponent<WaveBlock>().blueState = WaveBlock.PlayerState.Neutral;
                    }
                }
            }
        }
    }

    void BuildMatrix()
    {
        blocks = new List<List<GameObject>>();
        for (int w = 0; w < width; w++)
        {
            List<GameObject> widthRow = new List<GameObject>();
            for (int l = 0; l < length; l++)
            {
                GameObject go = Instantiate<GameObject>(blockPrefab);
                go.transform.localScale = blockScale;
                go.transform.parent = transform;
                go.transform.localRotation = Quaternion.identity;

                // With blockScale.x of 1 and a gap of 0.1, column w = 3 sits at x = 3.3; rows step
                // along z the same way.
                go.transform.localPosition = new Vector3((blockScale.x + gap) * w, 0, (blockScale.z + gap) * l);
                go.name = name + "_" + w + "_" + l;
 
                go.GetComponent<WaveBlock>().index = new Vector2(w, l);

                widthRow.Add(go);
            }

            blocks.Add(widthRow);
        }
    }

    /// <summary>
    /// Adds a SpringJoint to each block with its anchor at the block's local origin. The joint's
    /// default spring is divided by springiness and its default damper is multiplied by
    /// springDamper.
    /// </summary>
    void AddSprings()
    {
        for (int l = 0; l < length; l++)
        {
            for (int w = 0; w < width; w++)
            {
                blocks[w][l].AddComponent<SpringJoint>();
                blocks[w][l].GetComponent<SpringJoint>().anchor = Vector3.zero;
                blocks[w][l].GetComponent<SpringJoint>().spring /= springiness;
                blocks[w][l].GetComponent<SpringJoint>().damper *= springDamper;
            }
        }
    }
}
