// Stand-in for the Unity engine, not Unity itself: objects, components and transforms of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NQuaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;

namespace UnityEngine {

    public class Object {
        public string name;

        /// <summary>
        /// Copies a prefab's object with its components and their public field values into the scene.
        /// </summary>
        public static Object Instantiate (Object original) {
            // Only a GameObject can be copied here, unlike Unity, which also clones a component
            // passed alone.
            var prefab = (GameObject)original;
            var copy = new GameObject (prefab.name) { tag = prefab.tag };
            copy.transform.position = prefab.transform.position;
            copy.transform.rotation = prefab.transform.rotation;
            // Copies public fields only, with no children and no Awake, unlike Unity, which also
            // copies serialized private fields and the whole hierarchy and wakes the copies.
            foreach (var component in prefab.components.Skip (1)) {
                var clone = copy.AddComponent (component.GetType ());
                foreach (var field in component.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue (clone, field.GetValue (component));
            }
            return copy;
        }

        /// <summary>
        /// Takes the object and its children out of the scene.
        /// </summary>
        public static void Destroy (Object obj) {
            var gameObject = (GameObject)obj;
            gameObject.transform.SetParent (null);
            // Removal is immediate here, unlike Unity, which destroys at the end of the frame.
            Engine.Remove (gameObject);
        }
    }

    public class GameObject : Object {
        /// <summary>
        /// Null until set, unlike Unity, which gives an untagged object the tag Untagged.
        /// </summary>
        public string tag;
        internal readonly List<Component> components = new List<Component> ();

        public GameObject (string name) {
            this.name = name;
            transform = (Transform)AddComponent (typeof (Transform));
            Engine.scene.Add (this);
        }

        public Transform transform { get; }

        public T AddComponent<T> () where T : Component {
            return (T)AddComponent (typeof (T));
        }

        internal Component AddComponent (Type type) {
            // No Awake is sent here, unlike Unity, which wakes a behaviour as it is added to an
            // active object.
            var component = (Component)Activator.CreateInstance (type);
            component.gameObject = this;
            components.Add (component);
            return component;
        }

        public T GetComponent<T> () {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public T[] GetComponents<T> () {
            return components.OfType<T> ().ToArray ();
        }

        public bool CompareTag (string tag) {
            return this.tag == tag;
        }

        public static GameObject FindGameObjectWithTag (string tag) {
            // A tag that is not defined gives null here, unlike Unity, which throws.
            return Engine.scene.FirstOrDefault (o => o.tag == tag);
        }

        public static GameObject FindWithTag (string tag) {
            return FindGameObjectWithTag (tag);
        }

        public static GameObject[] FindGameObjectsWithTag (string tag) {
            return Engine.scene.Where (o => o.tag == tag).ToArray ();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T> () {
            return gameObject.GetComponent<T> ();
        }

        public T[] GetComponents<T> () {
            return gameObject.GetComponents<T> ();
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;
    }

    /// <summary>
    /// Holds its pose relative to its parent, so children move and turn with it.
    /// </summary>
    public class Transform : Component {
        NVector3 localPosition;
        NQuaternion localRotation = NQuaternion.Identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform> ();

        public Vector3 position {
            get {
                return parentTransform == null ? localPosition
                    : (NVector3)parentTransform.position + NVector3.Transform (localPosition, parentTransform.rotation.value);
            }
            set {
                localPosition = parentTransform == null ? value
                    : NVector3.Transform (value - parentTransform.position, NQuaternion.Inverse (parentTransform.rotation.value));
            }
        }

        public Quaternion rotation {
            get {
                return new Quaternion (parentTransform == null ? localRotation : parentTransform.rotation.value * localRotation);
            }
            set {
                localRotation = parentTransform == null ? value.value : NQuaternion.Inverse (parentTransform.rotation.value) * value.value;
            }
        }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent (value); }
        }

        /// <summary>
        /// Keeps the world position and rotation, as the engine does by default.
        /// </summary>
        public void SetParent (Transform newParent) {
            var worldPosition = position;
            var worldRotation = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove (this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add (this);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal IEnumerable<Transform> Children { get { return children; } }

        public Transform FindChild (string name) {
            return children.FirstOrDefault (c => c.gameObject.name == name);
        }

        public Vector3 forward { get { return rotation * new Vector3 (0, 0, 1); } }
        public Vector3 up { get { return rotation * new Vector3 (0, 1, 0); } }

        /// <summary>
        /// Turns by the given degrees about the object's own axes: z, then x, then y.
        /// </summary>
        public void Rotate (float xAngle, float yAngle, float zAngle) {
            const float toRadians = MathF.PI / 180;
            localRotation *= NQuaternion.CreateFromYawPitchRoll (yAngle * toRadians, xAngle * toRadians, zAngle * toRadians);
        }

        public void RotateAround (Vector3 point, Vector3 axis, float angle) {
            if (axis.sqrMagnitude == 0)
                return;
            var turn = NQuaternion.CreateFromAxisAngle (NVector3.Normalize (axis), angle * MathF.PI / 180);
            position = (NVector3)point + NVector3.Transform (position - point, turn);
            rotation = new Quaternion (turn * rotation.value);
        }

        /// <summary>
        /// Points forward at the target, with up as close to worldUp as that allows.
        /// </summary>
        public void LookAt (Vector3 target, Vector3 worldUp) {
            NVector3 toTarget = target - position;
            if (toTarget == NVector3.Zero)
                return;
            var f = NVector3.Normalize (toTarget);
            var r = NVector3.Normalize (NVector3.Cross (worldUp, f));
            var u = NVector3.Cross (f, r);
            var matrix = new System.Numerics.Matrix4x4 (r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            rotation = new Quaternion (NQuaternion.CreateFromRotationMatrix (matrix));
        }
    }
}
