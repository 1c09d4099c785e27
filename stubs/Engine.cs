// Stand-in for the Unity engine's player loop: the host calls Frame with the seconds it lasts,
// and it runs Awake, Start, Update, trigger messages, coroutines and a pending scene load. Scenes
// are filled by the host's builder from the build list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static string[] buildList = { };
        public static Action<string> builder;
        public static float time;
        internal static Scene scene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static string pending;
        static bool fresh;

        /// <summary>True while a coroutine waits or a new scene has not run its first frame.</summary>
        public static bool Waiting => fresh || routines.Count > 0;

        /// <summary>Empties the engine and the stored prefs and stats, as a new start of the game.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                Remove(go);
            touching.Clear();
            PlayerPrefs.DeleteAll();
            Steamworks.SteamUserStats.Clear();
            Application.quitRequested = false;
            pending = null;
        }

        /// <summary>A GameObject outside the scene: Find does not see it and frames do not run it.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Destroys every object not kept, then the builder fills the named scene.</summary>
        public static void Open(string name)
        {
            foreach (GameObject go in objects.Where(o => !o.kept).ToArray())
                Remove(go);
            touching.Clear();
            scene = new Scene(name, Array.IndexOf(buildList, name));
            builder(name);
            fresh = true;
        }

        internal static void Load(string name)
        {
            if (buildList.Contains(name))
                pending = name;
            else
                Debug.Log($"Scene '{name}' couldn't be loaded because it is not in the build list");
        }

        public static void Frame(float seconds, params KeyCode[] pressed)
        {
            time += seconds;
            fresh = false;
            keys.UnionWith(pressed);
            foreach (GameObject go in Live())
                Awake(go);
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && s.started))
                Call(script, "Update");
            Triggers();
            foreach (var entry in routines.Where(r => r.at <= time).ToArray())
                if (routines.Remove(entry))
                    Step(entry.owner, entry.routine);
            keys.Clear();
            if (pending == null) return;
            string next = pending;
            pending = null;
            Open(next);
        }

        internal static void Awake(GameObject go)
        {
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().Where(s => go.active && !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
        }

        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, go));
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((owner, routine, time + wait));
        }

        internal static IEnumerable<Collider2D> Colliders() =>
            Live().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

        static IEnumerable<GameObject> Live() => objects.ToArray().Where(o => o.active && !o.destroyed);

        static IEnumerable<MonoBehaviour> Scripts() =>
            Live().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray()).Where(s => !s.destroyed);

        /// <summary>Enter and exit messages for each trigger that starts or stops sharing a tile with another collider.</summary>
        static void Triggers()
        {
            Collider2D[] cols = Colliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && Tile(cols[i]) == Tile(cols[j]))
                        now.Add((cols[i], cols[j]));
            foreach (var (a, b) in now.Except(touching).ToArray())
                Send(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in touching.Except(now).ToArray())
                Send(a, b, "OnTriggerExit2D");
            touching = now;
        }

        static (float, float) Tile(Component c) => (MathF.Round(c.transform.position.x), MathF.Round(c.transform.position.y));

        static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour script in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Call(script, message, b);
            foreach (MonoBehaviour script in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Call(script, message, a);
        }

        /// <summary>Calls a message method by name, public or private; an exception is logged and the frame goes on.</summary>
        static void Call(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || script.destroyed) return;
            try
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
