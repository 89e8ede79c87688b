// Stand-in for the Unity engine's own part, not Unity itself: frames of a fixed time step, Awake,
// Start and Update, coroutines, taps, the Escape key and scene loads at the end of a frame. The
// start drives it; the game's scripts never call it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        internal static int frame;
        internal static KeyCode? keyDown;
        internal static string pendingScene;
        internal static readonly List<Routine> routines = new List<Routine>();
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        // The clips played since the start last read them.
        public static readonly List<string> sounds = new List<string>();
        public static string scene;
        public static bool quit;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator e;
            public float wake;
        }

        /// <summary>
        /// A new launch: everything goes, the persistent objects too, and time starts again.
        /// </summary>
        public static void Reset()
        {
            roots.ToList().ForEach(Object.Destroy);
            routines.Clear();
            sounds.Clear();
            frame = 0;
            quit = false;
        }

        /// <summary>
        /// One frame: Awake and Start where due, the key and the tap, Update, coroutines, then a
        /// scene load if one was asked for.
        /// </summary>
        public static void Frame(KeyCode? key = null, string tap = null)
        {
            frame++;
            keyDown = key;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken && Live(b))) Run(() => { b.awoken = true; b.Call("Awake"); });
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && Live(b))) Run(() => { b.started = true; b.Call("Start"); });
            if (tap != null) Run(() => Tap(tap));
            foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Run(() => b.Call("Update"));
            foreach (Routine r in routines.ToList())
            {
                if (r.owner == null) routines.Remove(r);
                else if (Time.time > r.wake)
                {
                    routines.Remove(r);
                    Run(() => Resume(r));
                }
            }
            keyDown = null;
            if (pendingScene != null)
            {
                roots.Where(go => !go.persistent).ToList().ForEach(Object.Destroy);
                scene = pendingScene;
                pendingScene = null;
                scenes[scene]();
            }
        }

        internal static void Resume(Routine r)
        {
            if (!r.e.MoveNext()) return;
            r.wake = Time.time + (r.e.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        /// <summary>
        /// A Button's onClick when it can be used, else OnMouseDown on the object's behaviours.
        /// </summary>
        static void Tap(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Debug.LogWarning("nothing named " + name + " to tap");
                return;
            }
            UI.Button button = go.GetComponent<UI.Button>();
            if (button != null && button.enabled && button.interactable && Shown(go, g => g.interactable && g.blocksRaycasts))
                button.onClick();
            else
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) b.Call("OnMouseDown");
        }

        /// <summary>
        /// True when the object and its parents are active and none of their CanvasGroups fails the test.
        /// </summary>
        public static bool Shown(GameObject go, System.Func<CanvasGroup, bool> open)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf || t.GetComponents<CanvasGroup>().Any(g => !open(g))) return false;
            }
            return true;
        }

        public static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(go => go.Tree(true));

        static List<MonoBehaviour> Behaviours() => Active().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();

        // A behaviour destroyed, disabled or hidden since the frame began is skipped.
        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && Shown(b.gameObject, g => true);

        // A script's exception is logged and the game goes on, as in Unity.
        static void Run(System.Action action)
        {
            try
            {
                action();
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
