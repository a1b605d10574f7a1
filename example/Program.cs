// The host's part, which Unity does for the game: loads a scene, runs frames of 1/60 s and reads
// input lines from standard input until they end or the game quits (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

const float frame = 1f / 60f;
Scenes.Register();
// The first command-line argument names a scene registered in Scenes.Register, or WaveBall when
// there is none; an unregistered name throws from the dictionary lookup in Host.Load.
Host.Load(args.Length > 0 ? args[0] : "WaveBall");
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    // Dropping empty entries makes repeated spaces harmless; a blank line has no first word, so,
    // like an unknown command, it matches no case.
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (word.FirstOrDefault())
    {
        case "axis":
            Input.axes[word[1]] = Number(word[2]);
            break;
        // The name stays in Input.pressed for this one frame only, because Host.Frame clears the
        // set at its end.
        case "press":
            Input.pressed.Add(word[1]);
            Host.Frame(frame);
            break;
        case "click":
            Input.pressed.Add("mouse" + word[1]);
            Input.mousePosition = new Vector3(Number(word[2]), Number(word[3]), 0f);
            Host.Frame(frame);
            break;
        case "place":
            // This takes the first scene object whose name matches exactly and runs no frame;
            // prefabs are never found because Host.Prefab removes them from the list, and no match
            // throws.
            Host.objects.First(o => o.name == word[1]).transform.position = new Vector3(Number(word[2]), Number(word[3]), Number(word[4]));
            break;
        case "wait":
            // Seconds become a whole number of frames, so 0.5 / (1/60) rounds to 30; a quit ends
            // the wait early.
            for (int i = (int)Math.Round(Number(word[1]) / frame); i > 0 && !Host.quit; i--)
            {
                Host.Frame(frame);
            }
            break;
        case "show":
            Show();
            break;
    }
}

static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

static void Show()
{
    Console.WriteLine($"time {Time.time:F2} scale {Time.timeScale}");
    foreach (Game game in Host.All<Game>())
    {
        Console.WriteLine($"round {game.currentRound} red {game.redScore} blue {game.blueScore} over {game.over}");
    }
    foreach (WaveMatrix matrix in Host.All<WaveMatrix>())
    {
        Console.WriteLine($"{matrix.name} {matrix.width} x {matrix.length}");
        for (int l = matrix.length - 1; l >= 0; l--)
        {
            Console.WriteLine("  " + string.Join(" ", matrix.blocks.Select(row => Cell(row[l]))));
        }
    }
    foreach (Rigidbody body in Host.All<Rigidbody>().Where(b => b.GetComponent<WaveBlock>() == null))
    {
        Console.WriteLine($"body {body.name} {body.transform.position}");
    }
    Console.WriteLine($"waves {Host.All<Wave>().Count}");
    foreach (Cursor cursor in Host.All<Cursor>())
    {
        Console.WriteLine($"{cursor.ID} shots " + string.Join(" ", cursor.shots.Select(s => s.localScale.x.ToString("F2"))));
    }
}

/// <summary>Colour letter (G gray, R red, B blue, M both; lower case at half saturation) and brightness 0-9.</summary>
static string Cell(GameObject block)
{
    // For example, (1, 0, 0) has hue 0 and full saturation, giving R9, and (0.5, 0.5, 0.5) has no
    // saturation, giving G and 4.5 rounded away from zero, so G5.
    Color.RGBToHSV(block.GetComponent<Renderer>().material.color, out float h, out float s, out float v);
    char letter = s < 0.01f ? 'G' : "RYGCBM"[(int)Math.Round(h * 6f) % 6];
    return (s > 0.01f && s <= 0.5f ? char.ToLower(letter) : letter) + ((int)Math.Round(v * 9f, MidpointRounding.AwayFromZero)).ToString();
}
