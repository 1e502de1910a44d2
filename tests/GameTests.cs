/*
 * Each test rebuilds level 0 with Load, feeds commands through Program.Play and checks
 * LevelController state, transforms and printed output. The engine, input and platform are kept in
 * static fields, so the assembly turns off parallel test runs, and each test must load before it
 * reads the scene. A frame is 0.02 s, so 50 frames make one second. StartAndCollect loads, waits
 * and jumps, and BiteTail builds on it to reach the Satellite state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using States = LevelController.GameStates;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays level 0 as the example builds it, through the stand-in's frame loop and the example's commands.
/// </summary>
public class GameTests {

    static LevelController Level { get { return LevelController.GetInstance (); } }
    /// <summary>
    /// Looked up on each use, because Load rebuilds the scene and a held reference would point at
    /// the old level.
    /// </summary>
    static Transform Head { get { return GameObject.FindGameObjectWithTag ("SnakeHeadController").transform; } }
    /// <summary>
    /// The sound is a sibling of the head under the Snake object, so it is found through the head's
    /// parent.
    /// </summary>
    static Transform TailSound { get { return Head.parent.FindChild ("Tail Sound"); } }
    static GameObject[] TailPieces { get { return GameObject.FindGameObjectsWithTag ("TailPiece"); } }
    static Transform SpawnPoint (int z) {
        // Exact comparison holds because BuildLevel puts the four points at z 8, 18, 28 and 38 and
        // nothing moves them; Single throws for any other z.
        return GameObject.FindGameObjectsWithTag ("CollectableSpawnPoint").Single (p => p.transform.position.z == z).transform;
    }

    static void Load (RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
        Application.platform = platform;
        Engine.buildLevel = Program.BuildLevel;
        Engine.LoadLevel (0);
    }

    static void Run (string line) {
        Assert.True (Program.Play (line));
    }

    static void RunUntil (Func<bool> done) {
        // Each check is followed by one idle frame; 1000 frames, 20 s of play, is the limit before
        // the test fails.
        for (int frame = 0; !done (); frame++) {
            Assert.True (frame < 1000, "never happened");
            Run ("keys 0 0 1");
        }
    }

    /// <summary>
    /// Waits until the four crates are out, starts, and runs straight until the score is reached
    /// (at once for 0).
    /// </summary>
    static void StartAndCollect (int score) {
        Load ();
        // 8 s of waiting gives the spawner time to fill all four points before the jump.
        Run ("keys 0 0 400");
        Run ("jump");
        RunUntil (() => Level.Score == score);
    }

    static void BiteTail () {
        StartAndCollect (2);
        Run ("keys 0 0 50");
        // Right held for 6 s keeps the head turning until the run ends in the Satellite state.
        Run ("keys 1 0 300");
        Assert.Equal (States.Satellite, Level.GameState);
    }

    static StringWriter WatchScreen () {
        var screen = new StringWriter ();
        Console.SetOut (screen);
        return screen;
    }

    static void AssertNear (Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
        // Compares by distance, so 0.01 bounds the whole error, not each coordinate.
        Assert.True ((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
    }

    static float Degrees (Vector3 a, Vector3 b) {
        float cos = (a.x * b.x + a.y * b.y + a.z * b.z) / (a.magnitude * b.magnitude);
        // Clamping stops rounding just past 1 or -1 from making Acos return NaN.
        return MathF.Acos (Math.Clamp (cos, -1, 1)) * 180 / MathF.PI;
    }

    [Fact]
    public void JumpOrADoubleTapOnIPhoneStartsARunWithTheCameraOnTheHead () {
        Load ();
        Run ("keys 0 0 5");
        var headMesh = Head.FindChild ("Snake Head").gameObject.GetComponent<MeshRenderer> ();
        Assert.Equal (States.StartWaiting, Level.GameState);
        Assert.True (headMesh.enabled);

        Run ("jump");
        Assert.Equal (States.SnakeAlive, Level.GameState);
        Run ("keys 1 0 30");
        var camera = GameObject.FindWithTag ("MainCamera").transform;
        AssertNear (Head.position, camera.position);
        AssertNear (Head.forward, camera.forward);
        Assert.False (headMesh.enabled);

        // On iPhone the Jump button alone leaves the game waiting; only the double tap starts it.
        Load (RuntimePlatform.IPhonePlayer);
        Run ("keys 0 0 5");
        Run ("jump");
        Assert.Equal (States.StartWaiting, Level.GameState);
        Run ("tap");
        Assert.Equal (States.SnakeAlive, Level.GameState);
    }

    [Fact]
    public void KeysSteerTheHeadWhichMovesOnlyWhileAlive () {
        Load ();
        Run ("keys 1 0 50");
        AssertNear (Vector3.zero, Head.position);

        Run ("jump");
        Run ("keys 0 0 50");
        // 50 frames are 1 s, so z 4 means the head moves 4 units a second.
        AssertNear (new Vector3 (0, 0, 4), Head.position);
        Run ("keys 1 0 50");
        AssertNear (new Vector3 (1, 0, 0), Head.forward);
    }

    [Fact]
    public void OnIPhoneADragTurnsTheHeadAndTheTurnWindsDownAfterTheFingerLifts () {
        Load (RuntimePlatform.IPhonePlayer);
        Run ("keys 0 0 5");
        Run ("tap");
        Run ("touch 320 568 1");
        // A finger put down at the screen centre, then held 192 pixels to the right for 1 s,
        // leaves the head facing +x, a quarter turn.
        Run ("touch 512 568 50");
        AssertNear (new Vector3 (1, 0, 0), Head.forward);

        // From 90 degrees a second down to nothing at 60 a second each second: 66.6 degrees more.
        Run ("keys 0 0 100");
        var forward = Head.forward;
        Assert.InRange (Degrees (new Vector3 (0, 0, 1), forward), 156, 157.2f);
        // 100 frames outlast the 1.5 s the turn takes to wind down from 90 at 60 a second, so 20
        // more frames change nothing.
        Run ("keys 0 0 20");
        AssertNear (forward, Head.forward);
    }

    [Fact]
    public void TheTailFollowsThePathAndItsSoundSitsAtTheNearestPiecePastTheTenth () {
        Load ();
        Run ("jump");
        Run ("keys 0 0 50");
        var pieces = TailPieces;
        // After 1 s there are ten pieces, each near x 0 and about one unit from the one before,
        // starting from the head, in scene order.
        Assert.Equal (10, pieces.Length);
        var last = Head.position;
        foreach (var piece in pieces) {
            var position = piece.transform.position;
            Assert.Equal (0, position.x, 3);
            Assert.InRange ((last - position).magnitude, 0.99f, 1.1f);
            last = position;
        }
        Assert.True (TailSound.gameObject.GetComponent<AudioSource> ().mute);

        StartAndCollect (0);
        RunUntil (() => TailPieces.Length == 12);
        Assert.False (TailSound.gameObject.GetComponent<AudioSource> ().mute);
        // Two pieces past ten unmute the sound and put it on the eleventh piece, index 10.
        AssertNear (TailPieces[10].transform.position, TailSound.position);
    }

    [Fact]
    public void CratesAppearUpToTheMinimumAtOnceAndTheMaximumLaterAndNotWhereTheTailHasNotPassed () {
        Load ();
        Run ("keys 0 0 1");
        // One crate after one frame, three or four within another second, never outside that range
        // over the next 7 s, and four at the end.
        Assert.Equal (1, Level.numberOfCollectablesInGame);
        Run ("keys 0 0 50");
        Assert.InRange (Level.numberOfCollectablesInGame, 3, 4);
        for (int frame = 0; frame < 350; frame++) {
            Run ("keys 0 0 1");
            Assert.InRange (Level.numberOfCollectablesInGame, 3, 4);
        }
        Assert.Equal (4, Level.numberOfCollectablesInGame);

        Run ("jump");
        RunUntil (() => Level.Score == 1);
        var point = SpawnPoint (8);
        RunUntil (() => point.FindChild ("Crate") != null);
        // The first crate is taken at z 8; when a new one appears there, the last piece in scene
        // order is past z 9.
        Assert.True (TailPieces.Last ().transform.position.z > 9);
    }

    [Fact]
    public void ACollectedCrateSoundsScoresGrowsTheTailAndBoostsTheSpeed () {
        StartAndCollect (0);
        var screen = WatchScreen ();
        RunUntil (() => Level.Score == 1);
        Assert.Contains ("Sound Crate Pickup at (0.00, 0.00, 8.00)", screen.ToString ());
        Assert.Null (SpawnPoint (8).FindChild ("Crate"));
        // Collecting lowers the count from 4 to 3 and raises the boost to about 1.2 while the tail
        // still has ten pieces.
        Assert.Equal (3, Level.numberOfCollectablesInGame);
        Assert.InRange (Level.SpeedBoostRatio, 1.19f, 1.2f);
        Assert.Equal (10, TailPieces.Length);

        float collectedAt = Head.position.z;
        RunUntil (() => Head.position.z > collectedAt + 3);
        // The five new pieces come over the following distance, 12 or 13 by 3 units and 15 by 8,
        // while the boost falls to between 1.05 and 1.12.
        Assert.InRange (TailPieces.Length, 12, 13);
        RunUntil (() => Head.position.z > collectedAt + 8);
        Assert.Equal (15, TailPieces.Length);
        Assert.Equal (1, Level.Score);
        Assert.InRange (Level.SpeedBoostRatio, 1.05f, 1.12f);
    }

    [Fact]
    public void TheHudShowsTheScoreAndTheLengthWhenTheyChange () {
        Load ();
        var screen = WatchScreen ();
        Run ("keys 0 0 400");
        Run ("jump");
        RunUntil (() => TailPieces.Length == 11);
        // Split leaves an empty string after the last newline, so the last printed line is at
        // Length - 2.
        var lines = screen.ToString ().Split (Environment.NewLine);
        Assert.Equal (1, lines.Count (l => l == "Text Score: SCORE: 0"));
        Assert.Equal (1, lines.Count (l => l == "Text Length: LENGTH: 10"));
        Assert.Contains ("Text Score: SCORE: 1", lines);
        Assert.Equal ("Text Length: LENGTH: 11", lines[lines.Length - 2]);
    }

    [Fact]
    public void BitingTheTailStopsTheSnakeAndPutsTheCameraAtTheSatellite () {
        BiteTail ();
        var stoppedAt = Head.position;
        Run ("keys 1 0 20");
        AssertNear (stoppedAt, Head.position);
        var camera = GameObject.FindWithTag ("MainCamera").transform;
        var satellite = GameObject.FindWithTag ("Satellite").transform;
        Assert.Same (satellite, camera.parent);
        AssertNear (satellite.position, camera.position);
    }

    [Fact]
    public void JumpRestartsFromTheSatelliteAndChangesNothingWhileAlive () {
        Load ();
        Run ("jump");
        Run ("keys 0 0 10");
        var head = Head;
        Run ("jump");
        Assert.Equal (States.SnakeAlive, Level.GameState);
        Assert.Same (head, Head);
        // 10 frames at 4 units a second reach 0.8, so a head further on shows the run went on with
        // the same head.
        Assert.True (Head.position.z > 0.8f);

        BiteTail ();
        var screen = WatchScreen ();
        // After a bite, Jump and one frame bring back a waiting game with the head at the origin
        // and the HUD reset.
        Run ("jump");
        Run ("keys 0 0 1");
        Assert.Equal (States.StartWaiting, Level.GameState);
        AssertNear (Vector3.zero, Head.position);
        Assert.Contains ("Text Score: SCORE: 0", screen.ToString ());
        Assert.Contains ("Text Length: LENGTH: 10", screen.ToString ());
    }

    [Fact]
    public void CratesSpinAndTheSatelliteOrbitsAtTheirSpeeds () {
        Load ();
        Run ("keys 0 0 1");
        // After one frame only one crate is out, which Single relies on.
        var crate = GameObject.FindGameObjectsWithTag ("CollectableSpawnPoint")
            .Select (p => p.transform.FindChild ("Crate")).Single (c => c != null);
        var satellite = GameObject.FindWithTag ("Satellite").transform;
        var crateRotation = crate.rotation;
        var satellitePosition = satellite.position;

        Run ("keys 0 0 50");
        // 5 degrees a second about each axis is 5 x sqrt(3) in all.
        float crateTurn = 0;
        // The summed dot products of the three axes before and after give the trace of the turn, 1
        // + 2 cos of its angle, which the assert inverts.
        foreach (var axis in new[] { new Vector3 (1, 0, 0), new Vector3 (0, 1, 0), new Vector3 (0, 0, 1) }) {
            var a = crateRotation * axis;
            var b = crate.rotation * axis;
            crateTurn += a.x * b.x + a.y * b.y + a.z * b.z;
        }
        Assert.Equal (5 * MathF.Sqrt (3), MathF.Acos ((crateTurn - 1) / 2) * 180 / MathF.PI, 1);
        var flat = new Vector3 (satellitePosition.x, 0, satellitePosition.z);
        // The satellite, starting at (0, 30, -30), turns 40 degrees about the vertical in 1 s and
        // keeps its height.
        Assert.Equal (40, Degrees (flat, new Vector3 (satellite.position.x, 0, satellite.position.z)), 1);
        Assert.Equal (satellitePosition.y, satellite.position.y, 3);
    }
}
