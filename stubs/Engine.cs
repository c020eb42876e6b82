// Stand-in for the Unity engine: only what the game's scripts call, with the engine behaviour they
// rely on (messages found by name, coroutines, scenes, JSON, PlayerPrefs). EngineHost is the
// stand-in's own: the host runs frames and presses keys through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static int s_Frame;
        private static HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();

        /// <summary>The key is down, and up again, in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_NextKeys.Add(key);
        }

        /// <summary>One frame: Start, Update, invokes, coroutines, LateUpdate.</summary>
        public static void Frame(float deltaTime)
        {
            s_Frame++;
            Input.s_Keys = s_NextKeys;
            s_NextKeys = new HashSet<KeyCode>();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            ForEachBehaviour(b =>
            {
                if (!b.m_Started)
                {
                    b.m_Started = true;
                    b.Message("Start");
                }
            });
            ForEachBehaviour(b => b.Message("Update"));
            ForEachBehaviour(b => b.RunInvokes());
            ForEachBehaviour(b => b.RunCoroutines());
            ForEachBehaviour(b => b.Message("LateUpdate"));
            Input.s_Keys.Clear();
        }

        private static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour behaviour in GameObject.s_Scene.ToArray().SelectMany(g => g.Components<MonoBehaviour>()))
            {
                if (behaviour.m_Awoken && !behaviour.gameObject.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    action(behaviour);
                }
            }
        }
    }

    public class Component
    {
        internal bool m_Awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal void Wake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Message("Awake");
            }
        }

        /// <summary>Calls a parameterless method by name, the most-derived class's first.</summary>
        internal void Message(string methodName)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        private Transform m_Parent;
        private readonly List<Transform> m_Children = new List<Transform>();

        /// <summary>
        /// A plain stored position: unlike Unity, moving a parent does not move its children, and a
        /// child's position is never derived from its parent.
        /// </summary>
        public Vector3 position { get; set; }
        public int childCount { get { return m_Children.Count; } }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                m_Parent?.m_Children.Add(this);
            }
        }

        public Transform GetChild(int index) { return m_Children[index]; }
        /// <summary>
        /// Searches direct children by exact name only; Unity's Transform.Find also accepts a
        /// slash-separated path to a deeper child.
        /// </summary>
        public Transform Find(string name) { return m_Children.Find(c => c.gameObject.name == name); }
    }

    public class GameObject
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal bool m_Destroyed;
        private bool m_Active = true;
        private readonly List<Component> m_Components = new List<Component>();

        public string name;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_Components.Add(transform);
            s_Scene.Add(this);
        }

        /// <summary>Awake runs at once on an active object, else when it becomes active.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_Components.Add(component);
            if (activeInHierarchy)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>This object's and its descendants', active ones only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        internal IEnumerable<T> Components<T>() { return m_Components.OfType<T>().ToArray(); }

        internal void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            found.AddRange(m_Components.OfType<T>());
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Collect(found);
            }
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable is sent; activating only runs Awake on now-active
        /// components not yet awoken, and deactivating sends nothing.
        /// </summary>
        public void SetActive(bool value)
        {
            m_Active = value;
            List<Component> components = new List<Component>();
            Collect(components);
            components.ForEach(c => c.Wake());
        }

        /// <summary>
        /// A method no behaviour defines is skipped silently here; Unity's SendMessage with its
        /// default RequireReceiver option logs an error instead.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
            {
                behaviour.Message(methodName);
            }
        }

        internal void Destroy()
        {
            m_Destroyed = true;
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().Where(b => b.m_Awoken))
            {
                behaviour.Message("OnDestroy");
                behaviour.StopAllCoroutines();
                behaviour.CancelInvoke();
            }
        }

        public static GameObject Find(string name)
        {
            return s_Scene.Find(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_Scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Started;
        private readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        private readonly List<Invocation> m_Invokes = new List<Invocation>();

        private class Invocation
        {
            public string Method;
            public float Next;
            public float Rate;
        }

        /// <summary>Runs to the first yield at once, then on in the frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.m_Stack.Clear();
            m_Coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines()
        {
            m_Coroutines.ToList().ForEach(StopCoroutine);
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                coroutine.Tick();
            }
            m_Coroutines.RemoveAll(c => c.IsDone);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new Invocation { Method = methodName, Next = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke(string methodName = null)
        {
            m_Invokes.RemoveAll(i => methodName == null || i.Method == methodName);
        }

        internal void RunInvokes()
        {
            foreach (Invocation invoke in m_Invokes.ToArray())
            {
                if (m_Invokes.Contains(invoke) && Time.time >= invoke.Next)
                {
                    invoke.Next += invoke.Rate;
                    Message(invoke.Method);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private float m_ResumeTime;
        private int m_YieldFrame;

        internal Coroutine(IEnumerator routine) { m_Stack.Push(routine); }

        internal bool IsDone { get { return m_Stack.Count == 0; } }

        /// <summary>Runs until a yield that waits; a yielded IEnumerator runs nested.</summary>
        internal void Step()
        {
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext())
                {
                    m_Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = top.Current;
                m_YieldFrame = EngineHost.s_Frame;
                m_ResumeTime = Time.time + (m_Wait is WaitForSeconds wait ? wait.m_Seconds : 0);
                return;
            }
        }

        /// <summary>Once a frame, from the frame after the yield: resumes when the wait is over.</summary>
        internal void Tick()
        {
            if (IsDone || m_YieldFrame == EngineHost.s_Frame)
            {
                return;
            }
            bool ready = m_Wait switch
            {
                WaitUntil until => until.m_Predicate(),
                WaitWhile whileTrue => !whileTrue.m_Predicate(),
                Coroutine other => other.IsDone,
                _ => Time.time >= m_ResumeTime,
            };
            if (ready)
            {
                Step();
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
    }

    public class AsyncOperation
    {
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class Animation : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Always returns true and leaves isPlaying true for good; in Unity Play returns false when
        /// there is no clip to play, and isPlaying turns false when the clip ends.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }

    public class ScriptableObject
    {
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return $"({x:F2}, {y:F2})"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        H,
        Escape,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
        /// <summary>
        /// Reports up in the same frame the key is down; in Unity GetKeyUp is true only in the
        /// frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return s_Keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Public and [SerializeField] fields, no properties and no dictionaries.</summary>
    public static class JsonUtility
    {
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            T obj = JsonConvert.DeserializeObject<T>(json, s_Settings);
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        /// <summary>
        /// Writes nothing, so values end with the program; Unity's Save writes them to disk.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    /// <summary>Loads Resources/&lt;path&gt;.json beside the program into a new T.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : ScriptableObject
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonUtility.FromJson<T>(File.ReadAllText(file)) : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>A load destroys every object; the host then builds the new scene's objects.</summary>
    public static class SceneManager
    {
        private static Scene s_Active = new Scene { name = string.Empty };

        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Objects are destroyed at once here and none survive; Unity completes LoadScene in
            // the next frame and keeps objects marked DontDestroyOnLoad.
            foreach (GameObject gameObject in GameObject.s_Scene.ToArray())
            {
                gameObject.Destroy();
            }
            GameObject.s_Scene.Clear();
            sceneUnloaded?.Invoke(s_Active);
            s_Active = new Scene { name = sceneName };
        }

        /// <summary>
        /// Loads synchronously and returns an operation with no progress or isDone; Unity's
        /// LoadSceneAsync loads in the background across frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.UI
{
    // Imported by the scripts and unused.
    internal class Unused
    {
    }
}
