// Stand-in for the Unity engine, not Unity itself: time, input, platform, and the frame loop that
// loads a level and calls the scripts. The host hands it how to build a level, sets each frame's
// input (this stand-in's keyboard and touch screen) and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Random {
        static readonly System.Random random = new System.Random ();

        /// <summary>
        /// max is left out.
        /// </summary>
        public static int Range (int min, int max) {
            return random.Next (min, max);
        }

        public static float value { get { return (float)random.NextDouble (); } }
    }

    public static class Screen {
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class Debug {
        public static void DrawLine (Vector3 start, Vector3 end) {
        }
    }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public int tapCount;
    }

    public static class Input {
        /// <summary>
        /// Set by the host; cleared after each frame, so a button is down only in one frame.
        /// </summary>
        public static readonly HashSet<string> buttonsDown = new HashSet<string> ();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
        public static Touch[] touches = new Touch[0];

        public static bool GetButtonDown (string buttonName) {
            return buttonsDown.Contains (buttonName);
        }

        public static float GetAxis (string axisName) {
            float value;
            return axes.TryGetValue (axisName, out value) ? value : 0;
        }

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch (int index) {
            return touches[index];
        }
    }

    public enum RuntimePlatform {
        LinuxPlayer,
        IPhonePlayer
    }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel (int index) {
            Engine.levelToLoad = index;
        }
    }

    public static class Engine {
        public static Action<int> buildLevel;
        internal static readonly List<GameObject> scene = new List<GameObject> ();
        internal static int? levelToLoad;
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)> ();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();

        /// <summary>
        /// Takes an object the host built out of the scene, so it serves only as a prefab.
        /// </summary>
        public static GameObject Prefab (GameObject gameObject) {
            Remove (gameObject);
            return gameObject;
        }

        /// <summary>
        /// Drops every object of the scene, builds the level, then wakes every behaviour once all exist.
        /// </summary>
        public static void LoadLevel (int level) {
            scene.Clear ();
            touching.Clear ();
            Application.loadedLevel = level;
            buildLevel (level);
            foreach (var gameObject in scene.ToArray ())
                Send (gameObject, "Awake");
        }

        public static void Frame () {
            StartNew ();
            SendAll ("FixedUpdate");
            Physics ();
            StartNew ();
            SendAll ("Update");
            Time.time += Time.deltaTime;
            Input.buttonsDown.Clear ();
            if (levelToLoad != null) {
                int level = levelToLoad.Value;
                levelToLoad = null;
                LoadLevel (level);
            }
        }

        internal static void Remove (GameObject gameObject) {
            scene.Remove (gameObject);
            foreach (var child in gameObject.transform.Children)
                Remove (child.gameObject);
        }

        static void StartNew () {
            foreach (var behaviour in scene.ToArray ().SelectMany (o => o.GetComponents<MonoBehaviour> ())) {
                if (!behaviour.started) {
                    behaviour.started = true;
                    Call (behaviour, "Start");
                }
            }
        }

        static void SendAll (string message) {
            foreach (var gameObject in scene.ToArray ())
                if (scene.Contains (gameObject))
                    Send (gameObject, message);
        }

        /// <summary>
        /// Moves each body by its velocity, then tells both objects of each pair of enabled spheres
        /// that has started to overlap, where one of the two has a Rigidbody.
        /// </summary>
        static void Physics () {
            foreach (var body in scene.SelectMany (o => o.GetComponents<Rigidbody> ()))
                body.transform.position += body.velocity * Time.fixedDeltaTime;

            var colliders = scene.SelectMany (o => o.GetComponents<SphereCollider> ()).Where (c => c.enabled).ToList ();
            var overlapping = new HashSet<(SphereCollider, SphereCollider)> ();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody> () == null && b.GetComponent<Rigidbody> () == null)
                        continue;
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                        overlapping.Add ((a, b));
                }
            }
            foreach (var (a, b) in overlapping.Except (touching).ToList ()) {
                if (scene.Contains (a.gameObject) && scene.Contains (b.gameObject)) {
                    Send (a.gameObject, "OnTriggerEnter", b);
                    Send (b.gameObject, "OnTriggerEnter", a);
                }
            }
            touching = overlapping;
        }

        static void Send (GameObject gameObject, string message, params object[] args) {
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour> ())
                Call (behaviour, message, args);
        }

        static void Call (MonoBehaviour behaviour, string message, params object[] args) {
            var key = (behaviour.GetType (), message);
            MethodInfo method;
            if (!messages.TryGetValue (key, out method))
                messages[key] = method = key.Item1.GetMethod (message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
                method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
