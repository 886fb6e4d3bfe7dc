// Stand-in for the Unity engine (not served by NuGet): game objects, their components and transforms,
// and the frame step that Unity runs. Only what the game's scripts call, and what the example needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class GameObject {
        public string name, tag;
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name, string tag = "Untagged", params Component[] components) {
            this.name = name;
            this.tag = tag;
            transform = Add(new Transform());
            foreach (var component in components) Add(component);
        }

        public T Add<T>(T component) where T : Component {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<Component> Components => components;
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
        public Collider collider => (Collider)GetComponent(typeof(Collider));
        public Animation animation => (Animation)GetComponent(typeof(Animation));
        public ParticleSystem particleSystem => (ParticleSystem)GetComponent(typeof(ParticleSystem));

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Everything().Where(o => o.tag == tag).ToArray();

        internal GameObject Clone() {
            var copy = new GameObject(name, tag);
            foreach (var component in components.Where(c => c != transform)) copy.Add(component.Copy());
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            foreach (var child in transform.children) child.gameObject.Clone().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component {
        public GameObject gameObject;
        public bool enabled = true;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;
        public AudioSource audio => (AudioSource)gameObject.GetComponent(typeof(AudioSource));

        /// <summary>
        /// MemberwiseClone keeps every field, started included, so a copied script points at the
        /// original's objects and, once the original has started, never gets Start; Unity remaps
        /// references inside the copied hierarchy and starts each copy.
        /// </summary>
        internal Component Copy() => (Component)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copy = original.Clone();
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.objects.Add(copy);
            return copy;
        }

        /// <summary>
        /// Removes the object at once, unlike Unity, which destroys it after the current frame's
        /// updates.
        /// </summary>
        public static void Destroy(GameObject obj) {
            obj.transform.parent?.children.Remove(obj.transform);
            Engine.objects.Remove(obj);
        }
    }

    // Positions are in world units; a child moves with its parent. Rotations move nothing.
    public class Transform : Component {
        Vector3 world;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        public Transform parent;
        public readonly List<Transform> children = new List<Transform>();

        public Vector3 position {
            get { return world; }
            set {
                var move = value - world;
                world = value;
                foreach (var child in children) child.position += move;
            }
        }

        /// <summary>
        /// The old parent keeps this transform among its children, unlike Unity, which detaches it
        /// first.
        /// </summary>
        public void SetParent(Transform parent) {
            this.parent = parent;
            parent.children.Add(this);
        }

        /// <summary>
        /// relativeTo is ignored and the move is always in world axes, unlike Unity, which uses
        /// relativeTo's axes when it is not null.
        /// </summary>
        public void Translate(Vector3 translation, Transform relativeTo) => position += translation;
        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
    }

    public class MonoBehaviour : Component {
        internal bool started;

        // Unity calls Start, Update and OnCollisionEnter by name, where a script has them.
        internal void Call(string method, params object[] args) => GetType().GetMethod(method)?.Invoke(this, args);

        /// <summary>
        /// Routines keep running after their object is destroyed, unlike Unity, which stops them
        /// with it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public class WaitForSeconds {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    // The host: the loaded scene and the frames. The example hands it a builder for each level's objects.
    public static class Engine {
        public static Func<string, List<GameObject>> builder;
        public static List<GameObject> objects = new List<GameObject>();
        public static string level;
        internal static int frame;
        internal static string requested;
        static readonly List<(IEnumerator routine, int frame)> routines = new List<(IEnumerator, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Load(string name) {
            objects = builder(name);
            level = name;
            requested = null;
            routines.Clear();
            touching.Clear();
            StartNew();
        }

        // One frame: Start where it is due, Update, coroutines, collisions; then a level that was asked for is loaded.
        public static void Step() {
            StartNew();
            foreach (var behaviour in All<MonoBehaviour>().ToList()) behaviour.Call("Update");
            foreach (var due in routines.Where(r => r.frame <= frame).ToList()) {
                routines.Remove(due);
                Resume(due.routine);
            }
            Collide();
            frame++;
            Input.mouseDown = false;
            Input.keyDown = KeyCode.None;
            if (requested != null) Load(requested);
        }

        public static IEnumerable<GameObject> Everything() => objects.SelectMany(Tree);
        static IEnumerable<GameObject> Tree(GameObject o) => o.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(o);
        public static IEnumerable<T> All<T>() => Everything().SelectMany(o => o.Components).OfType<T>();

        static void StartNew() {
            foreach (var behaviour in All<MonoBehaviour>().Where(b => !b.started).ToList()) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }

        internal static void Resume(IEnumerator routine) {
            if (!routine.MoveNext()) return;
            var wait = routine.Current as WaitForSeconds;
            routines.Add((routine, frame + (wait == null ? 1 : Math.Max(1, (int)Math.Ceiling(wait.seconds / Time.deltaTime - 0.001)))));
        }

        // Boxes are position +/- scale/2; OnCollisionEnter when two enabled colliders begin to overlap.
        static void Collide() {
            // Any two enabled colliders can collide here, unlike Unity, where one of them needs a
            // Rigidbody.
            var colliders = All<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i].transform, colliders[j].transform)) now.Add((colliders[i], colliders[j]));
            var entered = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in entered) {
                Hit(a, b);
                Hit(b, a);
            }
        }

        static bool Overlap(Transform a, Transform b) {
            for (int k = 0; k < 3; k++)
                if (Math.Abs(a.position[k] - b.position[k]) >= (a.localScale[k] + b.localScale[k]) / 2) return false;
            return true;
        }

        static void Hit(Collider self, Collider other) {
            foreach (var behaviour in self.gameObject.Components.OfType<MonoBehaviour>().ToList())
                behaviour.Call("OnCollisionEnter", new Collision { transform = other.transform });
        }
    }
}
