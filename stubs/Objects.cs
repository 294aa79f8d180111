// Stand-in of the engine (see README.md): objects, components, transforms, behaviours and
// coroutines, written from the scripts' callers and the start's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        [NonSerialized] private string objectName;
        [NonSerialized] internal volatile bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // The engine's null: a destroyed object is false and equals null.
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => (!a && !b) || (a && ReferenceEquals(a, b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Only a GameObject can be copied here; passing a component throws InvalidCastException,
        /// while Unity copies the component's object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            T copy = Instantiate(original);
            ((GameObject)(Object)copy).transform.position = position;
            ((GameObject)(Object)copy).transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Removes a GameObject at once and ignores any other object, such as a component. Unity
        /// destroys components too and delays destruction until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) {
            if (!(obj is GameObject gameObject) || !gameObject) return;
            gameObject.transform.SetParent(null);
            gameObject.Remove();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public Transform transform { get; private set; }
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag and calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Adding a component calls no Awake or OnEnable, unlike Unity; Start comes only from the
        /// frame loop.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (transform != null && component is Transform replacement) {
                // A RectTransform takes the place of the Transform, with its place in the tree.
                transform.MoveTo(replacement);
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Searches inactive children too, while Unity by default skips inactive objects here and
        /// in GetComponentsInChildren.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(o => o.components.OfType<T>()).ToArray();

        // This object, then its children depth first.
        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree()));

        internal void Remove() {
            foreach (GameObject obj in Tree().ToList()) {
                obj.destroyed = true;
                foreach (Component component in obj.components) component.destroyed = true;
                Engine.objects.Remove(obj);
            }
        }

        // Copies this object and its children with their components' fields; references to a
        // part of the copied tree point at the copy of that part.
        internal GameObject Clone() {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject root = CopyTree(null, copies);
            root.name = name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component component) CopyFields(component, (Component)pair.Value, copies);
            return root;
        }

        private GameObject CopyTree(Transform parent, Dictionary<Object, Object> copies) {
            GameObject copy = new GameObject(name) { layer = layer, tag = tag, active = active };
            copies[this] = copy;
            foreach (Component component in components)
                copies[component] = component is Transform && copy.transform.GetType() == component.GetType()
                    ? copy.transform : copy.AddComponent(component.GetType());
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children) child.gameObject.CopyTree(copy.transform, copies);
            return copy;
        }

        // As the engine copies what it saves: public fields of the game's own classes, every field
        // of the engine's, and no delegates, events or [NonSerialized] fields.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies) {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = field.GetValue(from);
                    if (field.IsNotSerialized || value is Delegate || value is Events.UnityEventBase) continue;
                    if (!field.IsPublic && type.Assembly != typeof(Object).Assembly) continue;
                    if (value is Object obj && copies.TryGetValue(obj, out Object copy)) value = copy;
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class Component : Object {
        [NonSerialized] private GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        // From this transform's space to the world's and back; a vector is turned and scaled, not moved.
        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) => InverseTransformVector(point - position);
        public Vector3 InverseTransformVector(Vector3 vector) => Vector3.Scale(Quaternion.Inverse(rotation) * vector, Inverse(lossyScale));

        private static Vector3 Inverse(Vector3 scale) => new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void MoveTo(Transform replacement) {
            replacement.localPosition = localPosition;
            replacement.localRotation = localRotation;
            replacement.localScale = localScale;
            replacement.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
            replacement.children = children;
            foreach (Transform child in children) child.parentTransform = replacement;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax, sizeDelta;
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool started;

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this, frame = Engine.frame };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        // Safe from any thread: the frame loop drops the routine before its next resume.
        public void StopCoroutine(Coroutine coroutine) {
            if (coroutine != null) coroutine.stopped = true;
        }
    }

    public sealed class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal volatile bool stopped;
        internal int frame;
        internal float wait;

        internal void Resume() {
            try {
                if (!routine.MoveNext()) stopped = true;
                // Any yield other than WaitForSeconds resumes next frame, so a yielded coroutine
                // is not waited for, unlike Unity.
                wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
            } catch (Exception e) {
                stopped = true;
                Console.Error.WriteLine(e);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The fixed step comes once a frame.
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute {
        /// <summary>
        /// The type is ignored and nothing is added, while Unity adds the required component with
        /// this one.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
