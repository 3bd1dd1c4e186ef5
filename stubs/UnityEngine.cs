// Stand-in for the Unity engine core (UnityEngine). Unity can't be had here, so this holds only the
// members the game's scripts call, plus the little the host in example/ needs to drive it: objects
// and components, messages, coroutines, invokes, time, prefs, input and the frame loop. It renders
// nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: every live object, the frame loop and the scene builder.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invoker> invokes = new List<Invoker>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Action> later = new List<Action>();
        internal static bool building;
        internal static int activeScene;

        /// <summary>
        /// Makes the objects of the scene with this build index; the host sets it.
        /// </summary>
        public static Action<int> SceneBuilder;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>
        /// Forgets every object, pref, timer and SDK state, as a fresh start of the game would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.Kill();
            }
            objects.Clear();
            loads.Clear();
            routines.Clear();
            invokes.Clear();
            later.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Input.EndFrame();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            activeScene = 0;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            GoogleMobileAds.Api.MobileAds.noFill = false;
            Advertisements.Advertisement.Reset();
            RCC_Settings.instance = null;
        }

        /// <summary>
        /// Destroys the objects not kept by DontDestroyOnLoad, builds scene index and wakes it.
        /// </summary>
        public static void LoadScene(int index)
        {
            Remove(objects.Where(o => !o.Root.kept).ToArray());

            int first = objects.Count;
            building = true;
            try
            {
                SceneBuilder(index);
            }
            finally
            {
                building = false;
            }
            activeScene = index;
            foreach (GameObject root in objects.Skip(first).Where(o => o.transform.parent == null).ToArray())
            {
                Refresh(root);
            }
        }

        /// <summary>
        /// Disables and destroys these objects, with their coroutines and invokes.
        /// </summary>
        internal static void Remove(GameObject[] gone)
        {
            foreach (Behaviour b in gone.SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.live))
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            foreach (GameObject go in gone)
            {
                go.Kill();
                objects.Remove(go);
            }
            routines.RemoveAll(r => r.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        /// <summary>
        /// One frame of dt seconds: SDK callbacks, Start, Update, coroutines, invokes, scene loads.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due)
            {
                action();
            }

            Behaviour[] live = objects.ToArray().SelectMany(o => o.components).OfType<Behaviour>().ToArray();
            foreach (Behaviour b in live.Where(b => b.isActiveAndEnabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (Behaviour b in live.Where(b => b.isActiveAndEnabled && b.started))
            {
                Send(b, "Update");
            }

            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.Ready)
                {
                    Step(r);
                }
            }
            foreach (Invoker i in invokes.ToArray())
            {
                if (invokes.Contains(i) && Time.time >= i.next)
                {
                    i.next += i.rate;
                    Send(i.owner, i.method);
                }
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                op.Advance();
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs action at the start of the next frame, as the ad SDKs raise their events.
        /// </summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        internal static void Refresh(GameObject go)
        {
            if (building)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                b.Refresh();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>
        /// Calls the parameterless method of that name, private ones too, as Unity's messages do.
        /// </summary>
        internal static void Send(Object target, string message)
        {
            (Type, string) key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method != null)
            {
                Call(target, method);
            }
        }

        /// <summary>
        /// An exception in a script is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static void Call(object target, MethodInfo method)
        {
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        internal static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.realtime = r.routine.Current is WaitForSecondsRealtime;
            if (r.routine.Current is WaitForSeconds wait)
            {
                r.until = Time.time + wait.seconds;
            }
            else if (r.routine.Current is WaitForSecondsRealtime real)
            {
                r.until = Time.realtimeSinceStartup + real.seconds;
            }
            else
            {
                r.until = Time.time;
            }
        }
    }

    internal sealed class Routine
    {
        public Behaviour owner;
        public IEnumerator routine;
        public float until;
        public bool realtime;

        public bool Ready => realtime ? Time.realtimeSinceStartup >= until : Time.time >= until;
    }

    internal sealed class Invoker
    {
        public Behaviour owner;
        public string method;
        public float next;
        public float rate;
    }

    /// <summary>
    /// False as a bool, and equal to null, once destroyed.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        static bool Alive(Object o)
        {
            return o is object && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The first component of that type on an active object.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>
        /// Destroys a whole object and its children before the next frame's Start; the scripts
        /// destroy no single component.
        /// </summary>
        public static void Destroy(Object target)
        {
            // This cast throws for a component: only whole GameObjects can be destroyed here,
            // while Unity's Destroy also removes a single component. The removal also waits for
            // the next Frame, whereas Unity finishes it within the current frame.
            GameObject go = (GameObject)target;
            Engine.Later(() => Engine.Remove(Engine.objects.Where(o => o.Under(go)).ToArray()));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Unity keeps only root objects and ignores a child here. This stub marks the child's
            // root kept, so the whole hierarchy survives.
            go.Root.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        internal bool Under(GameObject ancestor)
        {
            return ReferenceEquals(this, ancestor) || (transform.parent != null && transform.parent.gameObject.Under(ancestor));
        }

        /// <summary>
        /// Sends Awake, OnEnable or OnDisable to the behaviours whose state this changes.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Components on this object and its children that are active.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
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

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // Unity keeps the world position when parent is assigned. This stub keeps
            // localPosition, so the world position moves with the new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // Only positions are summed, with no parent rotation or scale, unlike Unity's full
            // transform.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Throws for an index outside the children, as Unity does.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Turns the position by angle degrees about the axis through point.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 v = position - point;
            Vector3 k = axis * (1f / (float)Math.Sqrt(Vector3.Dot(axis, axis)));
            float cos = (float)Math.Cos(angle * Math.PI / 180), sin = (float)Math.Sin(angle * Math.PI / 180);
            // Unity's RotateAround also turns the object's rotation. This Transform has no
            // rotation, so only its position moves.
            position = point + v * cos + Vector3.Cross(k, v) * sin + k * (Vector3.Dot(k, v) * (1 - cos));
        }
    }

    /// <summary>
    /// Gets OnEnable and OnDisable as its enabled state and its object's activity change.
    /// </summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal void Refresh()
        {
            if (Engine.building || destroyed)
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            if (!active)
            {
                Engine.routines.RemoveAll(r => r.owner == this);
            }
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            bool on = active && isEnabled && !destroyed;
            if (on != live)
            {
                live = on;
                Engine.Send(this, on ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs to the first yield now; the rest follows frame by frame while the object is active.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity logs an error and starts nothing on an inactive object. This stub still runs
            // the first step and queues the rest.
            Routine r = new Routine { owner = this, routine = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Invoker { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => i.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Waits in scaled game time, so it stalls while Time.timeScale is 0.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Waits in real time, whatever Time.timeScale is.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A scene load: progress stops at 0.9 until allowSceneActivation lets the scene switch.
    /// </summary>
    public class AsyncOperation
    {
        readonly int scene;

        internal AsyncOperation(int scene)
        {
            this.scene = scene;
            allowSceneActivation = true;
        }

        public float progress { get; private set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; }

        internal void Advance()
        {
            progress = 0.9f;
            if (allowSceneActivation)
            {
                Engine.loads.Remove(this);
                Engine.LoadScene(scene);
                progress = 1f;
                isDone = true;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);

        /// <summary>
        /// Every key and value, for the host's prefs command.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> All => prefs;

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return prefs.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        /// <summary>
        /// Nothing to write: the prefs live only as long as the run.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Moved,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Each input is set by the host and lasts one frame.
    /// </summary>
    public static class Input
    {
        static KeyCode? keyDown;
        static Touch[] touches = new Touch[0];
        static int mouseButton = -1;
        static float mouseY;

        public static int touchCount => touches.Length;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButton == button;
        }

        public static float GetAxis(string axisName)
        {
            // Every other axis name reads 0 here, where Unity reads the axis set up in its Input
            // Manager.
            return axisName == "Mouse Y" ? mouseY : 0f;
        }

        public static void PressKey(KeyCode key)
        {
            keyDown = key;
        }

        /// <summary>
        /// One finger moved by dx pixels.
        /// </summary>
        public static void Drag(float dx)
        {
            touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0f) } };
        }

        public static void HoldMouse(int button, Vector3 position, float deltaY)
        {
            mouseButton = button;
            mousePosition = position;
            mouseY = deltaY;
        }

        internal static void EndFrame()
        {
            keyDown = null;
            touches = new Touch[0];
            mouseButton = -1;
            mouseY = 0f;
        }
    }

    /// <summary>
    /// A phone's landscape screen, in pixels.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 x 720 here, where Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;

        public static int height => 720;
    }

    /// <summary>
    /// Unity's Camera.main also requires the MainCamera tag. The main property here takes any
    /// enabled camera on an active object.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }

        public static float Repeat(float t, float length)
        {
            return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public override string ToString() => string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector3 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public override string ToString() => string.Format("({0:0.00}, {1:0.00}, {2:0.00})", r, g, b);
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying never goes back to false here. In Unity it does once a non-looping clip
            // ends.
            isPlaying = clip != null;
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Raised by Quit; the host ends its run.
        /// </summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity would open it in the browser.
            Debug.Log("[Browser] " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
