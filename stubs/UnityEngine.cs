// Stand-in for the game engine's scripting API (UnityEngine): the objects, components and values that
// the game's scripts use. The engine itself is not rebuilt: nothing is rendered or simulated, the
// host moves the ball and sends triggers. The frame loop is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        private static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Destruction happens at once here and sends no OnDisable or OnDestroy; Unity defers it to
        /// the end of the frame and calls those messages.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (IsNull(o))
            {
                return;
            }
            o.destroyed = true;
            if (o is GameObject go)
            {
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// A registered prefab is built afresh by its builder; any other object gets a blank copy.
        /// Only objects and their components are copied.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Resources.Copy(original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool isActive = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return isActive; }
        }

        public bool activeInHierarchy
        {
            get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only Awake is run on activation; OnEnable and OnDisable, which Unity sends when the
            // active state changes, are never called.
            isActive = value;
            AwakeTree();
        }

        /// <summary>
        /// Runs Awake on the behaviours below that have become active in the hierarchy for the first time.
        /// </summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Engine.Send(b, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so an undefined tag gives false, where Unity
            // reports an error.
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T));
            // The name is copied once, so renaming the GameObject later leaves its components'
            // names unchanged; in Unity a component's name is always its object's name.
            c.name = name;
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                AwakeTree();
            }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method on each behaviour of this object, with arg when it takes one.
        /// </summary>
        public void SendMessage(string methodName, object arg = null)
        {
            // A method found on no behaviour is skipped silently, while Unity's SendMessage logs
            // an error by default when nothing receives it.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(b, methodName, arg);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this field sends no OnEnable or OnDisable, unlike Unity; the frame loop only
        /// skips Start, Update and LateUpdate for a disabled behaviour.
        /// </summary>
        public bool enabled = true;
    }

    /// <summary>
    /// A script. Invokes and coroutines are run by the frame loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            // An unknown method name is silently ignored here, where Unity logs an error.
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }

        public void StartCoroutine(string methodName, object value)
        {
            StartCoroutine((IEnumerator)Engine.Send(this, methodName, value));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            // On an inactive object the routine never runs and nothing is reported, whereas Unity
            // refuses with an error.
            Engine.Resume(new Engine.Routine { owner = this, body = routine });
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTrans;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTrans; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Keeps the world position, as the engine does.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentTrans == p)
            {
                return;
            }
            Vector3 pos = position;
            parentTrans?.children.Remove(this);
            parentTrans = p;
            p?.children.Add(this);
            position = pos;
            gameObject.AwakeTree();
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            // Position adds the parents' positions only, ignoring their rotation and scale: a
            // child at (1, 0, 0) under a parent at (2, 0, 0) turned 90° still sits at (3, 0, 0).
            get { return parentTrans == null ? localPosition : parentTrans.position + localPosition; }
            set { localPosition = parentTrans == null ? value : value - parentTrans.position; }
        }

        public Quaternion rotation
        {
            // World rotation equals local rotation here; parents' rotations are not combined as in
            // Unity.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            // Angles come back as they were set, so -90 stays -90 where Unity would give 270.
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
        }
    }

    /// <summary>
    /// A rotation kept as its Euler angles; nothing here composes rotations.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Clamp01(float v) { return Math.Clamp(v, 0f, 1f); }
        public static int Clamp(int v, int min, int max) { return Math.Clamp(v, min, max); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static int RoundToInt(float v) { return (int)Math.Round(v); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Saved settings, kept in memory for this process.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        private static T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic;
    }

    public class Collider : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f);
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }
    }

    public class Texture : Object
    {
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    /// <summary>
    /// An animation clip player; it says which object plays and stays playing until stopped.
    /// </summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("animation: " + name + " plays");
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;

        public void Play()
        {
            Debug.Log("particles: " + name + " play");
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Plays nothing aloud; it says which clip it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public void Play()
        {
            Debug.Log("sound: " + (clip == null ? name : clip.name) + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored and a null clip throws here, whereas Unity scales the volume
            // and only logs an error for a null clip.
            Debug.Log("sound: " + clip.name);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// This is a settable field here but a read-only property in Unity; Engine.Clear sets it
        /// back to ReachableViaLocalAreaNetwork.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>
    /// Assets by path: the prefabs the host registered, else a blank placeholder (missing art).
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<Object, Func<GameObject>> prefabs = new Dictionary<Object, Func<GameObject>>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// For the host: the builder makes an inactive copy of the prefab each time it is called.
        /// </summary>
        public static void Register(string path, Func<GameObject> build)
        {
            builders[path] = build;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string assetName = path.Substring(path.LastIndexOf('/') + 1);
                if (builders.TryGetValue(path, out Func<GameObject> build))
                {
                    asset = build();
                    prefabs[asset] = build;
                }
                else if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    asset = new GameObject(assetName);
                    ((GameObject)asset).SetActive(false);
                }
                else
                {
                    asset = (Object)Activator.CreateInstance(typeof(T));
                    asset.name = assetName;
                }
                loaded[path] = asset;
            }
            return asset as T ?? ((GameObject)asset).GetComponent<T>();
        }

        internal static Object Copy(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            // The copy keeps the original's name, or the builder's, without the "(Clone)" suffix
            // Unity adds.
            GameObject clone = prefabs.TryGetValue(go, out Func<GameObject> build) ? build() : new GameObject(go.name);
            clone.SetActive(go.activeSelf);
            return original is GameObject ? clone : clone.components.First(c => c.GetType() == original.GetType());
        }

        internal static void Clear()
        {
            builders.Clear();
            prefabs.Clear();
            loaded.Clear();
        }
    }
}
