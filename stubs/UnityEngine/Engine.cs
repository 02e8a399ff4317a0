// A stand-in for the Unity engine, so that the game's scripts run here: the frame loop, time, keys and physics.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Only seven keys here, numbered from 0; Unity's KeyCode has many more, with other values.
    /// </summary>
    public enum KeyCode { Space, LeftArrow, RightArrow, A, D, LeftControl, RightControl }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class Physics {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>
        /// Always ignores the pair; Unity's version takes a third bool that can switch collision
        /// back on.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }
    }

    /// <summary>Plays the engine's part: one Step is one frame of the active scene.</summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
        static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Reset() {
            objects.Clear();
            destroyed.Clear();
            awoken.Clear();
            touching.Clear();
            Time.time = 0;
            Input.held.Clear();
            Input.pressed.Clear();
            Physics.ignored.Clear();
        }

        public static void Step(float deltaTime, params KeyCode[] held) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.pressed = new HashSet<KeyCode>(held.Except(Input.held));
            Input.held = new HashSet<KeyCode>(held);

            List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
            // Awake waits for the next Step here, while Unity runs it when the component is added
            // to an active object; Start, OnTriggerStay and OnTriggerExit are never sent.
            foreach (MonoBehaviour behaviour in behaviours.Where(awoken.Add)) {
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                Send(behaviour, "Update");
            }

            List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && Chain(a.gameObject).Last() != Chain(b.gameObject).Last()
                        && !Physics.ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && Overlap(a, b)) {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) {
                            SendAll(a.gameObject, "OnTriggerEnter", b);
                            SendAll(b.gameObject, "OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;

            objects.RemoveAll(o => Chain(o).Any(destroyed.Contains));
            destroyed.Clear();
        }

        internal static IEnumerable<GameObject> Chain(GameObject gameObject) {
            for (Transform t = gameObject.transform; t != null; t = t.parent) {
                yield return t.gameObject;
            }
        }

        internal static List<T> Active<T>() => objects.Where(o => Chain(o).All(g => g.activeSelf)).SelectMany(o => o.components.OfType<T>()).ToList();

        static bool Overlap(Collider a, Collider b) {
            Vector3 d = a.transform.position - b.transform.position, s = (a.size + b.size) * 0.5f;
            return System.Math.Abs(d.x) < s.x && System.Math.Abs(d.y) < s.y && System.Math.Abs(d.z) < s.z;
        }

        static void SendAll(GameObject gameObject, string message, Collider other) {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>()) {
                Send(behaviour, message, other);
            }
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args) {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
        }
    }
}
