// A plain stand-in for Unity's engine (UnityEngine), so that the game's scripts build and run
// outside Unity. It holds only the members that src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Clones the whole hierarchy. Public fields are copied, and a reference to an object inside
        /// the original points at its copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Unlike Unity, which runs Awake on an active clone during Instantiate, the copy here
            // waits for the next Host.Frame. Only public fields are copied, not private
            // [SerializeField] ones as in Unity.
            var map = new Dictionary<object, object>();
            var copy = Clone(original, parent, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform)
                {
                    continue;
                }
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(pair.Key);
                    object mapped;
                    // A reference to anything outside the hierarchy, a List included, is shared
                    // with the original, whereas Unity's serializer gives the clone its own copy
                    // of a serialized list.
                    field.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.transform.SetParent(parent);
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Add(component.GetType());
            }
            foreach (var child in original.transform.children.ToArray())
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.destroys.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            // Only a GameObject can be passed here, and a component fails the cast, while Unity's
            // DestroyImmediate also removes single components.
            var transform = ((GameObject)obj).transform;
            transform.Siblings().Remove(transform);
            MarkDestroyed(transform);
        }

        static void MarkDestroyed(Transform transform)
        {
            transform.gameObject.destroyed = true;
            foreach (var component in transform.gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (var child in transform.children)
            {
                MarkDestroyed(child);
            }
        }

        /// <summary>
        /// Like Unity's serializer, leaves no public string, List or [Serializable] class field null.
        /// </summary>
        internal static void Fill(object target)
        {
            foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                if (field.GetValue(target) != null)
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(target, "");
                }
                else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var value = Activator.CreateInstance(type);
                    Fill(value);
                    field.SetValue(target, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        /// <summary>
        /// A new object is a scene root.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, unlike Unity, where objects outside a canvas get
            // a plain Transform.
            transform = (Transform)Add(typeof(RectTransform));
            transform.SetParent(null);
        }

        internal bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T));
        }

        internal Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Fill(component);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object always, then its children depth-first; unless includeInactive, a child that is
        /// not active in the hierarchy is skipped with all below it.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = components.OfType<T>().ToList();
            foreach (var child in transform.children.Where(c => includeInactive || c.gameObject.activeInHierarchy))
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        internal List<Transform> children = new List<Transform>();

        internal List<Transform> Siblings() => parent == null ? Host.roots : parent.children;

        public void SetParent(Transform newParent)
        {
            Siblings().Remove(this);
            parent = newParent;
            Siblings().Add(this);
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Math.Min(index, siblings.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Height is just sizeDelta.y, unlike Unity, where the rect also depends on anchors and the
        /// parent's size.
        /// </summary>
        public Rect rect => new Rect { height = sizeDelta.y };
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield; the host resumes it in later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.Resume(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Activator.CreateInstance<T>();
            Fill(instance);
            return instance;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class ExecuteInEditModeAttribute : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed step that sums exactly, so waits end on the frame they name.
        /// </summary>
        public static float deltaTime => 1f / 64f;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, while Unity's value can be 1.
        /// </summary>
        public static float value => (float)random.NextDouble();

        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
        public static float Abs(float f) => Math.Abs(f);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            var q = System.Numerics.Quaternion.Slerp(new System.Numerics.Quaternion(a.x, a.y, a.z, a.w), new System.Numerics.Quaternion(b.x, b.y, b.z, b.w), Mathf.Clamp01(t));
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
        }
    }

    public struct Rect
    {
        public float height;
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// Linear between keys, and the end values outside them.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            for (int i = 1; i < keys.Length; ++i)
            {
                if (time < keys[i].time)
                {
                    // Straight lines between keys, where Unity interpolates with the keys'
                    // tangents.
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class Event
    {
        public static Event current;
        public EventType type;
        public KeyCode keyCode;
        public Vector2 delta;
    }

    public enum EventType
    {
        KeyDown,
        ScrollWheel,
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Return,
        Escape,
        Delete,
        Space,
        Question,
        Slash,
        UpArrow,
        DownArrow,
        PageUp,
        PageDown,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }
}
