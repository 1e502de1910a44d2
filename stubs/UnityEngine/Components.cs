// Stand-in for the Unity engine, not Unity itself: the components the scripts use. Nothing is rendered
// or heard: a Text prints what it is set to, and a clip played prints its name and where.
using System;

namespace UnityEngine {

    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    public class MeshRenderer : Component {
        public bool enabled = true;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool mute;

        public static void PlayClipAtPoint (AudioClip clip, Vector3 position) {
            Console.WriteLine ("Sound " + clip.name + " at " + position);
        }
    }
}

namespace UnityEngine.UI {

    public class Text : Component {
        string shown;

        public string text {
            get { return shown; }
            set {
                shown = value;
                Console.WriteLine (gameObject.name + ": " + value);
            }
        }
    }
}
