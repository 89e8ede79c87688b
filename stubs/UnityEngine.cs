// Stand-in for the Unity engine, not Unity itself: the members that the game's scripts call, run
// headless with no drawing and no sound. Engine.cs holds the engine's own part that runs them.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>
        /// Here Destroy acts at once and accepts only a GameObject, so a Component fails the cast;
        /// Unity also destroys single components, and it does so at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = (GameObject)obj;
            go.transform.Siblings.Remove(go);
            foreach (GameObject o in go.Tree(false))
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

        /// <summary>
        /// The copy keeps the original's name, unlike Unity, which adds "(Clone)", and its
        /// components are shallow member copies.
        /// </summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Clone(null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf = true;
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
            Engine.roots.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Finds an active object by name, or by a "parent/child" path.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            return Engine.Active().FirstOrDefault(go => Ends(go.transform, path, path.Length - 1));
        }

        static bool Ends(Transform t, string[] path, int i) =>
            t != null && t.gameObject.name == path[i] && (i == 0 || Ends(t.parent, path, i - 1));

        /// <summary>
        /// Calls the method on each of its behaviours; one that returns IEnumerator runs as a coroutine.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) b.Call(methodName, value);
        }

        internal IEnumerable<GameObject> Tree(bool activeOnly)
        {
            if (activeOnly && !activeSelf) yield break;
            yield return this;
            foreach (GameObject child in transform.children.ToList())
                foreach (GameObject go in child.Tree(activeOnly)) yield return go;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject go = new GameObject(name) { activeSelf = activeSelf };
            go.transform.parent = parent;
            foreach (Component c in components.Skip(1))
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (GameObject child in transform.children) child.Clone(go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, e = routine });
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.e == routine);

        internal void Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            if (m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) StartCoroutine(e);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<GameObject> children = new List<GameObject>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Siblings.Remove(gameObject);
                parentTransform = value;
                Siblings.Add(gameObject);
            }
        }

        internal List<GameObject> Siblings => parentTransform == null ? Engine.roots : parentTransform.children;

        public void Rotate(Vector3 eulers) =>
            eulerAngles = new Vector3(eulerAngles.x + eulers.x, eulerAngles.y + eulers.y, eulerAngles.z + eulers.z);

        /// <summary>
        /// Finds a child by name or "child/grandchild" path, active or not.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/')) t = t?.children.FirstOrDefault(c => c.name == n)?.transform;
            return t;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, isPlaying;

        public void Play()
        {
            isPlaying = true;
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip) => Engine.sounds.Add(clip.name + (mute ? " (muted)" : ""));
        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : System.Attribute { }

    public static class Resources
    {
        // The project's prefabs by path, set up by the start as the editor would.
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // No art here: a blank sprite named after its path.
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
        /// <summary>
        /// The type argument is ignored in this stub, unlike Unity, which returns only an asset of
        /// the given type.
        /// </summary>
        public static Object Load(string path, System.Type systemTypeInstance) => assets.GetValueOrDefault(path);
    }

    /// <summary>
    /// Saved as key=value lines in a file of the working folder, so they last between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";

        static Dictionary<string, string> Read() => !File.Exists(file) ? new Dictionary<string, string>()
            : File.ReadLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

        static void Write(Dictionary<string, string> prefs) => File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => Read().GetValueOrDefault(key, "");
        public static void DeleteAll() => Write(new Dictionary<string, string>());

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
    }

    public static class Time
    {
        public static float time => Engine.frame * Engine.step;
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        /// <summary>
        /// Here the result never reaches max, because NextDouble stays below 1, unlike Unity's
        /// float Range, which can return max.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rnd.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        // What the inspector wires to the button.
        public System.Action onClick = delegate { };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
