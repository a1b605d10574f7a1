// The game's two scenes, built in code with the values that Unity's inspector would hold.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        // Names go in before any builder calls NameToLayer, which gives -1 for a name not in the
        // table; slot 8 becomes bit 1 << 8 in a LayerMask.GetMask result.
        LayerMask.names[0] = "Default";
        LayerMask.names[8] = "WaveBlock";
        LayerMask.names[9] = "Ball";
        Host.scenes["WaveBall"] = WaveBall;
        Host.scenes["WaveTest"] = WaveTest;
    }

    /// <summary>
    /// The GameObject constructor puts the object in the scene at once, so every Make result is
    /// live unless Host.Prefab later takes it out.
    /// </summary>
    static GameObject Make(string name, Vector3 position, float scale = 1f)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    static GameObject Body(string name, Vector3 position, float scale, Color color)
    {
        GameObject go = Make(name, position, scale);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        go.AddComponent<Renderer>().material.color = color;
        return go;
    }

    static WaveMatrix Matrix(string name, int width, int length, Vector3 position, float waveDelay)
    {
        GameObject block = Body("WaveBlock", Vector3.zero, 1f, new Color(1f, 1f, 1f));
        // Clones keep the layer, so the blocks of every matrix are on layer 8 and are met by
        // raycasts masked with WaveBlock.
        block.layer = LayerMask.NameToLayer("WaveBlock");
        block.AddComponent<WaveBlock>().colorChangeHeightMax = 1f;
        // The prefab is out of the scene before Host.Load's Awake pass, so it never gets Awake
        // itself; a clone gets Awake once Instantiate puts it in the scene.
        Host.Prefab(block);
        var matrix = Make(name, position).AddComponent<WaveMatrix>();
        matrix.blockPrefab = block;
        matrix.width = width;
        matrix.length = length;
        matrix.blockScale = new Vector3(1f, 1f, 1f);
        matrix.gap = 0.1f;
        matrix.waveDelay = waveDelay;
        matrix.waveDamp = 1f;
        matrix.springiness = 0.25f;
        matrix.springDamper = 20f;
        return matrix;
    }

    static Transform WavePrefab()
    {
        GameObject wave = Make("Wave", Vector3.zero);
        wave.AddComponent<Wave>();
        Host.Prefab(wave);
        return wave.transform;
    }

    static Cursor Player(string id, Color color, float x, Game game)
    {
        // Player copies game.field and game.waveFab when it runs, so WaveBall must set both before
        // calling it, as it does; P1, at x 4, starts at (4, 1, -2).
        var cursor = Body(id, new Vector3(x, 1f, -2f), 1f, color).AddComponent<Cursor>();
        cursor.ID = id;
        cursor.vel = 5f;
        cursor.field = game.field;
        cursor.waveFab = game.waveFab;
        cursor.game = game;
        cursor.shotCounter = Matrix("ShotCounter" + id, 3, 1, new Vector3(x - 1f, 0f, -6f), 0.1f);
        cursor.reloadTime = 3f;
        cursor.shots = new List<Transform>();
        for (int i = 0; i < cursor.maxShots; i++)
        {
            GameObject icon = Make(id + "Shot" + i, Vector3.zero, 0.3f);
            // The stub keeps local values when the parent is set, so icon i sits at local x i *
            // 0.4 - 0.4, one unit above the cursor: -0.4, 0 and 0.4 for i = 0, 1, 2.
            icon.transform.parent = cursor.transform;
            icon.transform.localPosition = new Vector3(i * 0.4f - 0.4f, 1f, 0f);
            icon.AddComponent<Shots>().alteredRot = new Vector3(0f, 0f, 90f);
            cursor.shots.Add(icon.transform);
        }
        return cursor;
    }

    static void MakeGoal(string side, float x, Game game)
    {
        GameObject go = Make(side + "Goal", new Vector3(x, 0.5f, 5f));
        go.transform.localScale = new Vector3(2f, 4f, 12f);
        // Goals carry no Rigidbody, so Physics.Step tests them only as triggers against bodies;
        // red's box spans x -3..-1, y -1.5..2.5 and z -1..11, and blue's spans x 17.5..19.5.
        go.AddComponent<Collider>().isTrigger = true;
        Goal goal = go.AddComponent<Goal>();
        goal.game = game;
        goal.side = side;
    }

    /// <summary>The match: a 16 x 10 field along x, red's goal at its low end and blue's at its high end.</summary>
    public static void WaveBall()
    {
        // Host.Prefab(nade) below removes the whole tree, so the four fragment bodies leave the
        // scene with it and come back only inside a clone.
        GameObject nade = Make("BallNade", Vector3.zero);
        BallNade ballNade = nade.AddComponent<BallNade>();
        ballNade.explodeForce = 200f;
        ballNade.explodeTorque = 0.1f;
        ballNade.dieTime = 2f;
        ballNade.fragments = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            GameObject fragment = Body("Fragment", Vector3.zero, 0.3f, new Color(1f, 1f, 1f));
            fragment.transform.parent = nade.transform;
            ballNade.fragments.Add(fragment.transform);
        }
        Host.Prefab(nade);
        GameObject ball = Body("Ball", Vector3.zero, 0.8f, new Color(1f, 1f, 1f));
        ball.layer = LayerMask.NameToLayer("Ball");
        // The grenade prefab lies outside the ball's tree, so cloning the ball keeps this
        // reference pointing at the prefab itself rather than at a copy.
        ball.AddComponent<Ball>().ballnadeFab = nade;
        Host.Prefab(ball);

        Game game = Make("Game", Vector3.zero).AddComponent<Game>();
        game.magnitude = 500f;
        game.delay = 1f;
        game.damp = 0.9f;
        game.maxPoints = 7;
        game.ballFab = ball.transform;
        game.waveFab = WavePrefab();
        game.maxRounds = 3;
        game.ballSpawnForce = new Vector3(-100f, 0f, 0f);
        game.ballSpawnTorque = 0.1f;
        game.field = Matrix("Field", 16, 10, Vector3.zero, 0.1f);
        game.redScoreboard = Matrix("RedScoreboard", 5, 7, new Vector3(-12f, 0f, 2f), 0.05f);
        game.blueScoreboard = Matrix("BlueScoreboard", 5, 7, new Vector3(23f, 0f, 2f), 0.05f);
        game.redCursor = Player("P1", new Color(1f, 0f, 0f), 4f, game);
        game.blueCursor = Player("P2", new Color(0f, 0f, 1f), 12f, game);
        MakeGoal("red", -2f, game);
        MakeGoal("blue", 18.5f, game);
        game.spawnPoints = new List<Transform>();
        // Entry i lists the rounds of spawn point i: point 0 at (8, 1, 2) has rounds 0 and 2,
        // point 1 at (8, 1, 5) has round 1, and point 2 at (8, 1, 8) has rounds 1 and 2.
        int[][] rounds = { new[] { 0, 2 }, new[] { 1 }, new[] { 1, 2 } };
        for (int i = 0; i < rounds.Length; i++)
        {
            GameObject point = Make("BallSpawnPoint" + i, new Vector3(8f, 1f, 2f + 3f * i));
            point.AddComponent<BallSpawnPoint>().roundNumber = new List<int>(rounds[i]);
            point.AddComponent<Renderer>();
            game.spawnPoints.Add(point.transform);
        }
    }

    /// <summary>The test scene: a 10 x 10 field under a camera at the origin's height 20, so a screen point is a field point.</summary>
    public static void WaveTest()
    {
        Matrix("Field", 10, 10, Vector3.zero, 0.1f);
        // The stub camera turns screen point (x, y) into a ray straight down from (x, 20, y), so
        // "click 0 3 4" aims at field point x 3, z 4.
        Make("Camera", new Vector3(0f, 20f, 0f)).AddComponent<Camera>();
        WaveTest test = Make("WaveTest", Vector3.zero).AddComponent<WaveTest>();
        test.waveFab = WavePrefab();
        test.magnitude = 500f;
        test.delay = 1f;
        test.damp = 0.9f;
        Body("TestForce", new Vector3(-3f, 1f, 5f), 1f, new Color(1f, 1f, 1f)).AddComponent<TestForce>().timeSpeed = 0.99f;
    }
}
