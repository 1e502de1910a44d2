// The host's part in place of the Unity engine: builds level 0 through the stand-in in
// stubs/UnityEngine, as a scene would hold it (no art, no scene file), and plays it from commands
// typed one a line. A frame is 0.02 s.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    const string Commands = "commands: jump | keys H V N | tap | touch X Y N";

    public static void Main (string[] args) {
        if (args.Length > 0 && args[0] == "iphone")
            Application.platform = RuntimePlatform.IPhonePlayer;
        Engine.buildLevel = BuildLevel;
        Engine.LoadLevel (0);
        string line;
        while ((line = Console.ReadLine ()) != null) {
            if (!Play (line)) {
                Console.WriteLine (Commands);
                continue;
            }
            var head = GameObject.FindGameObjectWithTag ("SnakeHeadController");
            Console.WriteLine (LevelController.GetInstance ().GameState + " head " + head.transform.position);
        }
    }

    /// <summary>
    /// Runs one command: jump (the Jump button down for one frame), keys H V N (Horizontal and
    /// Vertical held for N frames), tap (a double tap for one frame), touch X Y N (one finger held at
    /// a screen point for N frames). False when the line can't be read.
    /// </summary>
    public static bool Play (string line) {
        var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = new float[words.Length];
        for (int i = 1; i < words.Length; i++)
            if (!float.TryParse (words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                return false;
        switch (words.Length > 0 ? words[0] : "") {
            case "jump" when words.Length == 1:
                Input.buttonsDown.Add ("Jump");
                Engine.Frame ();
                return true;
            case "tap" when words.Length == 1:
                Hold (new Touch { position = new Vector2 (Screen.width / 2, Screen.height / 2), tapCount = 2 }, 1);
                return true;
            case "touch" when words.Length == 4:
                Hold (new Touch { position = new Vector2 (numbers[1], numbers[2]), tapCount = 1 }, (int)numbers[3]);
                return true;
            case "keys" when words.Length == 4 && Math.Abs (numbers[1]) <= 1 && Math.Abs (numbers[2]) <= 1:
                Input.axes["Horizontal"] = numbers[1];
                Input.axes["Vertical"] = numbers[2];
                Frames ((int)numbers[3]);
                Input.axes.Clear ();
                return true;
        }
        return false;
    }

    static void Hold (Touch touch, int frames) {
        Input.touches = new[] { touch };
        Frames (frames);
        Input.touches = new Touch[0];
    }

    static void Frames (int count) {
        for (int i = 0; i < count; i++)
            Engine.Frame ();
    }

    /// <summary>
    /// Builds level 0: the objects the scripts look up, with the names and tags they use.
    /// </summary>
    public static void BuildLevel (int level) {
        var snakeHeadPrefab = Engine.Prefab (new GameObject ("Snake Head"));
        snakeHeadPrefab.AddComponent<MeshRenderer> ();
        var snakeTailPrefab = Engine.Prefab (new GameObject ("Tail Piece") { tag = "TailPiece" });
        snakeTailPrefab.AddComponent<SphereCollider> ().enabled = false;
        var cratePrefab = Engine.Prefab (new GameObject ("Crate"));
        cratePrefab.AddComponent<CollectableController> ();
        cratePrefab.AddComponent<AudioSource> ().clip = new AudioClip { name = "Crate Pickup" };
        cratePrefab.AddComponent<CrateRotationController> ();

        var levelController = new GameObject ("Level Controller") { tag = "Level Controller" }.AddComponent<LevelController> ();
        levelController.snakeHeadPrefab = snakeHeadPrefab;
        levelController.snakeTailPrefab = snakeTailPrefab;

        new GameObject ("Main Camera") { tag = "MainCamera" };
        var orbit = new GameObject ("Orbit");
        orbit.AddComponent<OrbitController> ();
        var satellite = new GameObject ("Satellite") { tag = "Satellite" };
        satellite.transform.position = new Vector3 (0, 30, -30);
        satellite.transform.LookAt (Vector3.zero, new Vector3 (0, 1, 0));
        satellite.transform.parent = orbit.transform;

        var snake = new GameObject ("Snake");
        new GameObject ("Tail Sound").AddComponent<AudioSource> ().transform.parent = snake.transform;
        var snakeHead = new GameObject ("Snake Head Controller") { tag = "SnakeHeadController" };
        snakeHead.transform.parent = snake.transform;
        snakeHead.AddComponent<Rigidbody> ();
        snakeHead.AddComponent<SphereCollider> ();
        snakeHead.AddComponent<SnakeController> ();
        snakeHead.AddComponent<SnakeMovementController> ();
        snakeHead.AddComponent<SnakeTailController> ();

        // Four points on the head's starting line, so that a straight run reaches them.
        for (int z = 8; z <= 38; z += 10) {
            var spawnPoint = new GameObject ("Collectable Spawn Point") { tag = "CollectableSpawnPoint" };
            spawnPoint.transform.position = new Vector3 (0, 0, z);
            spawnPoint.AddComponent<SphereCollider> ();
            spawnPoint.AddComponent<CollectableSpawnPointController> ();
        }
        var spawner = new GameObject ("Collectable Spawner").AddComponent<CollectableSpawnController> ();
        spawner.colletablePrefabs = new[] { cratePrefab };
        spawner.minCollectables = 3;
        spawner.maxCollectables = 4;

        var hud = new GameObject ("HUD");
        hud.AddComponent<HUD_Controller> ();
        new GameObject ("Text Score").AddComponent<Text> ().transform.parent = hud.transform;
        new GameObject ("Text Length").AddComponent<Text> ().transform.parent = hud.transform;
    }
}
