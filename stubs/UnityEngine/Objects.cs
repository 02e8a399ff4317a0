// A stand-in for the Unity engine, so that the game's scripts run here: the scene's objects and components.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        /// <summary>Copies the object with its children and components; fields that point inside the copy point into it.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            foreach (Object o in copies.Values) {
                foreach (FieldInfo field in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (field.GetValue(o) is Object value && copies.TryGetValue(value, out Object target)) {
                        field.SetValue(o, target);
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.parent = null;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always made active here; in Unity a clone of an inactive object stays
            // inactive.
            copy.SetActive(true);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies) {
            var copy = (GameObject)original.MemberwiseClone();
            copies[original] = copy;
            copy.components = original.components.Select(c => (Component)(copies[c] = (Component)c.MemberwiseClone())).ToList();
            Engine.objects.Add(copy);
            foreach (GameObject child in Engine.objects.Where(o => o.transform.parent == original.transform).ToList()) {
                Copy(child, copies);
            }
            return copy;
        }

        public static void Destroy(Object obj) {
            // Takes only a GameObject and marks it for removal at the end of the Step; Unity's
            // Destroy also removes a single component.
            Engine.destroyed.Add((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active<T>().ToArray();
    }

    public class GameObject : Object {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && Engine.Chain(o).All(g => g.activeSelf));
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>A child moves and turns with its parent.</summary>
    public class Transform : Component {
        /// <summary>
        /// A plain field: setting parent keeps localPosition, so the world position moves with the
        /// new parent, whereas Unity's parent setter keeps the world position.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
    }

    /// <summary>
    /// No enabled flag here: every behaviour on an active object gets Update, whereas Unity skips a
    /// disabled one.
    /// </summary>
    public class MonoBehaviour : Component {
    }

    /// <summary>A box of size centred on its transform.</summary>
    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>Moves on a flat floor at y = 0; nothing else stops it.</summary>
    public class CharacterController : Collider {
        public bool isGrounded;
        public Vector3 velocity;

        public void Move(Vector3 motion) {
            Vector3 start = transform.position, end = start + motion;
            isGrounded = end.y <= 0;
            if (isGrounded) {
                end.y = 0;
            }
            transform.position = end;
            velocity = (end - start) * (1 / Time.deltaTime);
        }
    }

    /// <summary>Holds the parameters the scripts set, a bool as 0 or 1; a trigger stays set until reset.</summary>
    public class Animator : Component {
        Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name) => SetBool(name, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name) != 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }
}
