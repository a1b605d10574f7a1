/*
 * Drives the game's scenes through the Host's frame loop and asserts on scores, block states,
 * colours, velocities and spawned objects. Each test begins with Load, which clears the static
 * time, input and quit state left by earlier tests, loads a scene and steps one frame. Time then
 * moves only in whole 1/60 s steps through Run and Press. Host, Input and Time are static and
 * shared by every test, so parallel test runs are turned off for the assembly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, run through the example's scenes on the engine stand-in.</summary>
public class GameTests
{
    /// <summary>
    /// Length of one simulated frame; every duration below is rounded to a whole number of these.
    /// </summary>
    const float Frame = 1f / 60f;

    /// <summary>
    /// Resets shared statics before loading so input or a pause from a previous test cannot leak
    /// into the new scene. The trailing frame lets start-up logic run before the test reads any
    /// object.
    /// </summary>
    static void Load(string scene)
    {
        Scenes.Register();
        Time.timeScale = 1f;
        Input.axes.Clear();
        Host.quit = false;
        Host.Load(scene);
        Host.Frame(Frame);
    }

    static void Run(float seconds)
    {
        // Rounds to the nearest frame count, e.g. 0.75 s gives 45 frames and 0.05 s gives 3;
        // anything under half a frame runs nothing.
        for (int i = (int)System.Math.Round(seconds / Frame); i > 0; i--)
        {
            Host.Frame(Frame);
        }
    }

    static void Press(string name)
    {
        // The press is registered first so the single frame that follows sees it.
        Input.pressed.Add(name);
        Host.Frame(Frame);
    }

    /// <summary>
    /// LINQ First throws if no object of that type exists.
    /// </summary>
    static T One<T>() => Host.All<T>().First();

    /// <summary>
    /// Single throws if no matrix, or more than one, carries the name.
    /// </summary>
    static WaveMatrix Matrix(string name) => Host.All<WaveMatrix>().Single(m => m.name == name);

    static WaveBlock Block(WaveMatrix matrix, int w, int l) => matrix.blocks[w][l].GetComponent<WaveBlock>();

    static (WaveBlock.PlayerState red, WaveBlock.PlayerState blue) States(WaveBlock block) => (block.redState, block.blueState);

    static Cursor Player(string id) => Host.All<Cursor>().Single(c => c.ID == id);

    /// <summary>
    /// In these tests x 18.5 raises blue's score and x -2 raises red's; the three frames give goal
    /// detection time to run.
    /// </summary>
    static void ScoreAll(float goalX)
    {
        foreach (Ball ball in Host.All<Ball>())
        {
            ball.transform.position = new Vector3(goalX, 1f, 5f);
        }
        Run(0.05f);
    }

    [Fact]
    public void StartOfMatchDrawsZeroOnBothScoreboardsAndSpawnsRoundZero()
    {
        Load("WaveBall");
        WaveMatrix red = Matrix("RedScoreboard"), blue = Matrix("BlueScoreboard");
        Run(0.75f);
        Assert.Equal(WaveBlock.PlayerState.Primary, Block(red, 1, 1).redState);
        Run(1.25f);
        Assert.Equal(WaveBlock.PlayerState.Neutral, Block(red, 1, 1).redState);
        Assert.Equal(WaveBlock.PlayerState.Neutral, Block(blue, 2, 5).blueState);
        Assert.Equal(WaveBlock.PlayerState.Primary, Block(red, 2, 3).redState);
        Assert.Equal(WaveBlock.PlayerState.Primary, Block(blue, 0, 0).blueState);
        // Comparing with default means both channels of every field block still hold the enum's
        // default value.
        Assert.All(Matrix("Field").blocks.SelectMany(row => row), b => Assert.Equal(default, States(b.GetComponent<WaveBlock>())));
        Ball ball = Host.All<Ball>().Single();
        Assert.InRange(ball.transform.position.x, 3f, 5f);
        Assert.All(Host.All<BallSpawnPoint>(), p => Assert.False(p.GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void CursorMovesWithItsAxesAndHighlightsOnlyItsChannel()
    {
        Load("WaveBall");
        Input.axes["Vertical_P1"] = 1f;
        // Holds the axis for 60 frames, then releases it and checks that the cursor stops dead for
        // the next 30.
        Run(1f);
        Input.axes["Vertical_P1"] = 0f;
        Host.Frame(Frame);
        Vector3 at = Player("P1").transform.position;
        Run(0.5f);
        Assert.Equal(at, Player("P1").transform.position);
        Assert.InRange(at.z, 2.5f, 3.5f);
        WaveMatrix field = Matrix("Field");
        // Turns world position into grid indices using the 1.1 block spacing, e.g. z 3.3 gives l =
        // 3.
        int w = (int)System.Math.Round(at.x / 1.1f), l = (int)System.Math.Round(at.z / 1.1f);
        Assert.Equal(WaveBlock.PlayerState.Primary, Block(field, w, l).redState);
        // Primary under the cursor, Secondary one diagonal step away, Neutral two cells away.
        Assert.Equal(WaveBlock.PlayerState.Secondary, Block(field, w + 1, l - 1).redState);
        Assert.Equal(WaveBlock.PlayerState.Neutral, Block(field, w + 2, l).redState);
        // Putting P2 on the same spot must light the blue channel without clearing red.
        Player("P2").transform.position = at;
        Host.Frame(Frame);
        Assert.Equal((WaveBlock.PlayerState.Primary, WaveBlock.PlayerState.Primary), States(Block(field, w, l)));
    }

    [Fact]
    public void FiringUsesShotsThenShootsBlankUntilTheReload()
    {
        Load("WaveBall");
        Cursor p1 = Player("P1");
        // With 1.1 spacing this position sits over block [4][3].
        p1.transform.position = new Vector3(4.4f, 1f, 3.3f);
        Host.Frame(Frame);
        Rigidbody origin = Matrix("Field").blocks[4][3].GetComponent<Rigidbody>();
        Press("FireUp_P1");
        Assert.True(origin.velocity.y > 0f);
        Run(0.5f);
        float before = origin.velocity.y;
        Press("FireDown_P1");
        Assert.True(origin.velocity.y < before - 9f);
        Press("FireUp_P1");
        // Three presses in all, which uses up all three shots once each shrink has finished.
        Run(p1.shots[0].GetComponent<Shots>().lerpTime + 0.05f);
        Assert.All(p1.shots, s => Assert.Equal(0f, s.localScale.x));
        Rigidbody counter = p1.shotCounter.blocks[0][0].GetComponent<Rigidbody>();
        // With no shots left, the kick goes to the shot counter's block rather than the field.
        Press("FireUp_P1");
        Assert.True(counter.velocity.y > 0f);
        Run(p1.reloadTime + 1f);
        // After the reload, every shot is back to width 0.3.
        Assert.All(p1.shots, s => Assert.Equal(0.3f, s.localScale.x, 3));
    }

    [Fact]
    public void TriggerAxisFiresOncePerPull()
    {
        Load("WaveBall");
        Cursor p2 = Player("P2");
        p2.transform.position = new Vector3(8.8f, 1f, 3.3f);
        // Each pull holds the axis for 12 frames and then releases it for 6; a held axis must
        // count as one shot, not one per frame.
        for (int pull = 0; pull < 2; pull++)
        {
            Input.axes["FireDownAxis_P2"] = 1f;
            Run(0.2f);
            Input.axes["FireDownAxis_P2"] = 0f;
            Run(0.1f);
        }
        Run(1f);
        // Two pulls use up two of the three shots, and the expected widths show the last two are
        // the ones emptied.
        Assert.Equal(new[] { 0.3f, 0f, 0f }, p2.shots.Select(s => s.localScale.x));
    }

    [Fact]
    public void WaveSpreadsRingByRingDampedThenEndsAndTheFieldRests()
    {
        Load("WaveTest");
        WaveMatrix field = Matrix("Field");
        // Set before the click so the new wave picks it up.
        field.waveDamp = 0.5f;
        Rigidbody Body(int w, int l) => field.blocks[w][l].GetComponent<Rigidbody>();
        Input.mousePosition = new Vector3(5.5f, 5.5f, 0f);
        Press("mouse0");
        // The origin block gets this push on the frame of the click, while its neighbour stays
        // still for 5 more frames.
        float push = One<WaveTest>().magnitude * 0.02f;
        Assert.Equal(push, Body(5, 5).velocity.y, 3);
        Assert.Equal(0f, Body(6, 5).velocity.y);
        Run(0.08f);
        Assert.Equal(0f, Body(6, 5).velocity.y);
        // Waits for the ring two cells out to move and checks that the ring three cells out stays
        // still until then, so no ring is skipped.
        while (Body(5, 7).velocity.y == 0f)
        {
            Assert.Equal(0f, Body(5, 8).velocity.y);
            Host.Frame(Frame);
        }
        // Two rings out the push has been scaled by 0.45 twice; a push of 1 would arrive as
        // 0.2025.
        Assert.Equal(push * 0.45f * 0.45f, Body(5, 7).velocity.y, 3);
        Assert.True(Body(6, 5).velocity.y != 0f);
        // Four seconds later every wave object has been destroyed and every block has settled
        // within 0.05 of rest.
        Run(4f);
        Assert.Empty(Host.All<Wave>());
        Assert.All(field.blocks.SelectMany(row => row), b => Assert.InRange(b.transform.localPosition.y, -0.05f, 0.05f));
    }

    [Fact]
    public void WaveDrawsJustItsDigitOrEveryCell()
    {
        Load("WaveBall");
        Run(2f);
        Game game = One<Game>();
        WaveMatrix board = game.redScoreboard;
        Wave wave = Object.Instantiate(game.waveFab).GetComponent<Wave>();
        // Draws digit 7 in the blue channel on the red scoreboard. Only the listed seven cells may
        // become Primary, and every other cell must not.
        wave.InitWave(board.blocks[0][0].transform, game.magnitude, game.delay, game.damp, "blue", 7);
        wave.TriggerWave();
        Run(1f);
        var seven = new[] { (1, 5), (2, 5), (3, 1), (3, 2), (3, 3), (3, 4), (3, 5) };
        for (int w = 0; w < board.width; w++)
        {
            for (int l = 0; l < board.length; l++)
            {
                Assert.Equal(seven.Contains((w, l)), Block(board, w, l).blueState == WaveBlock.PlayerState.Primary);
            }
        }
        wave = Object.Instantiate(game.waveFab).GetComponent<Wave>();
        // With "gray" and 999, every cell ends with both channels back at the default.
        wave.InitWave(board.blocks[0][0].transform, game.magnitude, game.delay, game.damp, "gray", 999);
        wave.TriggerWave();
        Run(1f);
        Assert.All(board.blocks.SelectMany(row => row), b => Assert.Equal(default, States(b.GetComponent<WaveBlock>())));
    }

    [Fact]
    public void BlockColourTakesHueFromStatesAndBrightnessFromHeight()
    {
        Load("WaveTest");
        // Freezes time so the height set by Paint is not moved by physics before the colour is
        // read.
        Time.timeScale = 0f;
        WaveBlock block = Block(Matrix("Field"), 0, 0);
        Color Paint(WaveBlock.PlayerState red, WaveBlock.PlayerState blue, float height)
        {
            (block.redState, block.blueState) = (red, blue);
            // Height is given as a fraction of colorChangeHeightMax. Colour channels are rounded
            // to 3 decimals so exact float comparison works.
            block.transform.localPosition = new Vector3(0f, height * block.colorChangeHeightMax, 0f);
            Host.Frame(Frame);
            Color c = block.GetComponent<Renderer>().material.color;
            return new Color((float)System.Math.Round(c.r, 3), (float)System.Math.Round(c.g, 3), (float)System.Math.Round(c.b, 3));
        }
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Paint(WaveBlock.PlayerState.Neutral, WaveBlock.PlayerState.Neutral, 0f));
        Assert.Equal(new Color(0.75f, 0f, 0f), Paint(WaveBlock.PlayerState.Primary, WaveBlock.PlayerState.Neutral, 0.5f));
        // Worked cases: neutral at rest is mid grey 0.5; red Primary at half height gives 0.75
        // red; Secondary at -0.5 gives (0.25, 0.125, 0.125). Heights of 3 and -3 come out at full
        // blue and at black.
        Assert.Equal(new Color(0.25f, 0.125f, 0.125f), Paint(WaveBlock.PlayerState.Secondary, WaveBlock.PlayerState.Neutral, -0.5f));
        Assert.Equal(new Color(0f, 0f, 1f), Paint(WaveBlock.PlayerState.Neutral, WaveBlock.PlayerState.Primary, 3f));
        Assert.Equal(new Color(1f, 0.5f, 0.75f), Paint(WaveBlock.PlayerState.Primary, WaveBlock.PlayerState.Secondary, 1f));
        Assert.Equal(new Color(0f, 0f, 0f), Paint(WaveBlock.PlayerState.Primary, WaveBlock.PlayerState.Primary, -3f));
    }

    [Fact]
    public void BallInAGoalScoresForThatSideExplodesAndRoundsCycle()
    {
        Load("WaveBall");
        Game game = One<Game>();
        Player("P2").transform.position = new Vector3(-2f, 1f, 5f);
        Run(1.6f);
        Assert.Equal((0, 0), (game.redScore, game.blueScore));
        // One blue goal starts round 1 with two balls and leaves a BallNade whose fragments are
        // all children of it.
        ScoreAll(18.5f);
        Assert.Equal((0, 1), (game.redScore, game.blueScore));
        BallNade nade = One<BallNade>();
        Assert.All(nade.fragments, f => Assert.Same(nade.transform, f.parent));
        Assert.Equal(1, game.currentRound);
        Assert.Equal(2, Host.All<Ball>().Count);
        // The nade is gone once dieTime has passed, and the blue scoreboard cells have been
        // redrawn for the new score.
        Run(nade.dieTime + 0.1f);
        Assert.Empty(Host.All<BallNade>());
        Assert.Equal(WaveBlock.PlayerState.Neutral, Block(game.blueScoreboard, 2, 3).blueState);
        Assert.Equal(WaveBlock.PlayerState.Primary, Block(game.blueScoreboard, 1, 3).blueState);
        // Two more calls move several balls at once, so red gains 4. The round counter wraps back
        // to 0 with a single ball.
        ScoreAll(-2f);
        ScoreAll(-2f);
        Assert.Equal((4, 1), (game.redScore, game.blueScore));
        Assert.Equal(0, game.currentRound);
        Assert.Single(Host.All<Ball>());
    }

    [Fact]
    public void SevenPointsEndTheGameWithLosersAndWinnersWavesAndDisabledCursors()
    {
        Load("WaveBall");
        Game game = One<Game>();
        // Keeps feeding red goals until the game ends. The end must land on exactly 7 with no
        // balls left.
        while (!game.over)
        {
            ScoreAll(-2f);
        }
        Assert.Equal(7, game.redScore);
        Assert.Empty(Host.All<Ball>());
        Assert.True(game.redCursor.disabled && game.blueCursor.disabled);
        WaveMatrix field = game.field;
        // The opposite end columns of row 5 carry the end-of-game waves, blue at w 0 and red at w
        // 15.
        Assert.Equal((WaveBlock.PlayerState.Neutral, WaveBlock.PlayerState.Primary), States(Block(field, 0, 5)));
        Assert.Equal((WaveBlock.PlayerState.Primary, WaveBlock.PlayerState.Neutral), States(Block(field, 15, 5)));
        game.redCursor.transform.position = new Vector3(4.4f, 1f, 3.3f);
        // Disabled cursors ignore these presses: P1Center stays at default, the shots keep their
        // width and the counter block stays at height 0.
        for (int i = 0; i < 4; i++)
        {
            Press("FireUp_P1");
        }
        Run(1f);
        Assert.Equal(default, field.P1Center);
        Assert.All(game.redCursor.shots, s => Assert.Equal(0.3f, s.localScale.x));
        Assert.Equal(0f, game.redCursor.shotCounter.blocks[0][0].transform.position.y);
    }

    [Fact]
    public void StartPausesAndResumesThenRestartsAfterTheEndAndEscapeQuits()
    {
        Load("WaveBall");
        Transform ball = One<Ball>().transform;
        // While paused, time scale is 0 and neither Time.time nor the ball moves for a full
        // second. A second Start resumes play.
        Press("Start");
        float time = Time.time;
        Vector3 at = ball.position;
        Run(1f);
        Assert.Equal((0f, time, at), (Time.timeScale, Time.time, ball.position));
        Press("Start");
        Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ball.position.x < at.x);
        Game game = One<Game>();
        while (!game.over)
        {
            ScoreAll(18.5f);
        }
        // After the end, Start replaces the Game instance with a fresh one at zero score, round
        // and over flag, holding one ball.
        Press("Start");
        Host.Frame(Frame);
        Game restarted = One<Game>();
        Assert.NotSame(game, restarted);
        Assert.Equal((0, 0, 0, false), (restarted.redScore, restarted.blueScore, restarted.currentRound, restarted.over));
        Assert.Single(Host.All<Ball>());
        Press("Escape");
        Assert.True(Host.quit);
    }

    [Fact]
    public void ClickStartsAWaveUpOrDownFromTheBlockUnderIt()
    {
        Load("WaveTest");
        WaveMatrix field = Matrix("Field");
        // A click far off the field starts no wave. A left click pushes its block up, and a right
        // click pushes its block down.
        Input.mousePosition = new Vector3(30f, 30f, 0f);
        Press("mouse0");
        Assert.Empty(Host.All<Wave>());
        Input.mousePosition = new Vector3(5.5f, 5.5f, 0f);
        Press("mouse0");
        Input.mousePosition = new Vector3(2.2f, 2.2f, 0f);
        Press("mouse1");
        Assert.Equal(2, Host.All<Wave>().Count);
        Assert.True(field.blocks[5][5].GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.True(field.blocks[2][2].GetComponent<Rigidbody>().velocity.y < 0f);
    }

    [Fact]
    public void TestForceKicksOnceAfterFourSecondsAndScalesVelocityEachStep()
    {
        Load("WaveTest");
        Rigidbody body = One<TestForce>().GetComponent<Rigidbody>();
        // 237 frames pass with no motion. The next 6 frames cross the four-second mark and apply
        // the kick, which has fixed ratios x:z 0.03 and y:z 3.
        Run(3.95f);
        Assert.Equal(Vector3.zero, body.velocity);
        Run(0.1f);
        Vector3 kick = body.velocity;
        Assert.Equal(0.03f, kick.x / kick.z, 3);
        Assert.Equal(3f, kick.y / kick.z, 3);
        Run(1f);
        float timeSpeed = One<TestForce>().timeSpeed;
        // Over the next simulated second the y velocity must have been multiplied by timeSpeed
        // about fifty times, between 49 and 51 steps.
        Assert.InRange(body.velocity.y / kick.y, System.MathF.Pow(timeSpeed, 51), System.MathF.Pow(timeSpeed, 49));
    }
}
