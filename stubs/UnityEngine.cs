// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement, TMPro):
// only the members that the game's scripts call. Nothing is drawn or heard; sprites are names and
// a played sound only sets isPlaying. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>Clones the whole GameObject and returns the clone's matching part; it joins the scene at once.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = Owner(original);
            var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            clone.transform.position = source.transform.position;
            foreach (Component part in source.components)
                clone.Adopt(part.Copy());
            Engine.Awake(clone);
            return original is GameObject ? clone as T : clone.components[source.components.IndexOf(original as Component)] as T;
        }

        /// <summary>
        /// Destroys the whole owning GameObject at once, even when given a component; Unity removes
        /// only that component and waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Remove(Owner(obj));

        public static void DontDestroyOnLoad(Object target) => Owner(target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string value) => tag == value;
        /// <summary>
        /// Awake is left to the next Engine frame, while Unity calls it inside AddComponent on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Adopt(new T());
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        internal Component Adopt(Component part)
        {
            part.gameObject = this;
            components.Add(part);
            return part;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;
        /// <summary>A disabled source does not play, as in the engine.</summary>
        public void Play() => isPlaying |= enabled;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest enabled collider on a layer of the mask whose tile the segment touches;
        /// one that holds the origin is hit at distance 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D col in Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                // Each collider counts as a unit square at its object's position, whatever its
                // size, while Unity tests the collider's real shape.
                float entry = Entry(origin, direction, col.transform.position);
                if (entry <= distance && entry < nearest)
                {
                    nearest = entry;
                    hit.collider = col;
                }
            }
            return hit;
        }

        static float Entry(Vector2 origin, Vector2 direction, Vector3 tile)
        {
            float enter = 0, leave = float.MaxValue;
            foreach (var (from, step, centre) in new[] { (origin.x, direction.x, tile.x), (origin.y, direction.y, tile.y) })
            {
                if (step == 0)
                {
                    if (Math.Abs(from - centre) >= 0.5f) return float.MaxValue;
                    continue;
                }
                float near = (centre - 0.5f - from) / step, far = (centre + 0.5f - from) / step;
                enter = Math.Max(enter, Math.Min(near, far));
                leave = Math.Min(leave, Math.Max(near, far));
            }
            return enter < leave ? enter : float.MaxValue;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        /// <summary>
        /// Writes nothing, so prefs last only as long as the process; Unity saves them to disk.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, F5, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit, for the host to see.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Only sets the flag, while Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour
    {
        public Image image;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name, int buildIndex);

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.scene;
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
        public static void LoadScene(int sceneBuildIndex) =>
            Engine.Load(sceneBuildIndex >= 0 && sceneBuildIndex < Engine.buildList.Length ? Engine.buildList[sceneBuildIndex] : "#" + sceneBuildIndex);
    }
}
