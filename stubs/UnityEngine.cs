// Stand-in for the Unity engine, the host that loads the scripts in src/. It is not Unity: it holds only
// the members that the scripts call, written from their callers, and Host, the few calls with which a
// host program builds scenes and steps frames. Parents' scale is not applied to their children.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        /// <summary>
        /// Any index other than 0 or 1 reads z here; Unity throws for an index outside 0 to 2.
        /// </summary>
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>Turns about z, then x, then y, by the given degrees.</summary>
        public static Quaternion Euler(Vector3 degrees)
        {
            static Quaternion About(Vector3 axis, float angle)
            {
                float half = angle * MathF.PI / 360f, sin = MathF.Sin(half);
                return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(half));
            }
            return About(new Vector3(0f, 1f, 0f), degrees.y) * About(new Vector3(1f, 0f, 0f), degrees.x) * About(Vector3.forward, degrees.z);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var twice = Vector3.Cross(axis, v) * 2f;
            return v + twice * q.w + Vector3.Cross(axis, twice);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 1f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        /// <summary>
        /// Each channel is compared exactly here; Unity's Color == treats nearly equal colours as
        /// equal.
        /// </summary>
        public static bool operator ==(Color p, Color q) => p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a;
        public static bool operator !=(Color p, Color q) => !(p == q);
    }

    /// <summary>A destroyed or missing object reads as false and equals null.</summary>
    public class Object
    {
        public string name;
        internal virtual bool Alive => true;

        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public static bool operator ==(Object a, Object b) => a || b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Copies the object with its children and components, named "name(Clone)".</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued; a component passed here is ignored, whereas Unity
            // removes it.
            if (obj is GameObject doomed) Host.doomed.Add(doomed);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, removed;
        public string tag = "Untagged";
        public Transform transform { get; }
        internal override bool Alive => !removed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var added = new T { gameObject = this };
            components.Add(added);
            return added;
        }

        /// <summary>An active object by its name, or by a path "A/B/C" from a root.</summary>
        public static GameObject Find(string name)
        {
            int cut = name.IndexOf('/');
            if (cut < 0) return Host.Active().FirstOrDefault(found => found.name == name);
            var found = Host.roots.FirstOrDefault(root => root.name == name[..cut])?.transform.Find(name[(cut + 1)..])?.gameObject;
            return found is not null && found.activeInHierarchy ? found : null;
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.components.AddRange(components.Skip(1).Select(component => component.CopyTo(copy)));
            foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Remove()
        {
            if (transform.parent is null) Host.roots.Remove(this);
            else transform.parent.children.Remove(transform);
            Mark(this);
            static void Mark(GameObject gone)
            {
                gone.removed = true;
                foreach (var child in gone.transform.children) Mark(child.gameObject);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool Alive => gameObject.Alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Its Start, Update and OnTriggerEnter are found by name and called by Host.Step.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>A child by its name or by a path "B/C", inactive ones too.</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
                if ((found = found.children.FirstOrDefault(child => child.gameObject.name == part)) is null) return null;
            return found;
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            var (at, turn) = (position, rotation);
            if (parent is null) Host.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = newParent;
            if (parent is null) Host.roots.Add(gameObject); else parent.children.Add(this);
            (position, rotation) = (at, turn);
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    /// <summary>A box of the given size, scaled and turned with its object.</summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Only the object's own localScale is used, not its parents' scale as Unity's lossy scale
        /// would include.
        /// </summary>
        Vector3 Half => Vector3.Scale(size, transform.localScale) * 0.5f;

        float Reach(int axis)
        {
            var (half, turn) = (Half, transform.rotation);
            return MathF.Abs((turn * new Vector3(half.x, 0f, 0f))[axis]) + MathF.Abs((turn * new Vector3(0f, half.y, 0f))[axis])
                + MathF.Abs((turn * new Vector3(0f, 0f, half.z))[axis]);
        }

        internal bool Overlaps(Collider other)
        {
            for (int axis = 0; axis < 3; axis++)
                if (MathF.Abs(transform.position[axis] - other.transform.position[axis]) > Reach(axis) + other.Reach(axis)) return false;
            return true;
        }

        /// <summary>How far along the ray it enters the box; NaN when it misses or starts inside.</summary>
        internal float Enter(Vector3 origin, Vector3 direction)
        {
            var back = Quaternion.Inverse(transform.rotation);
            Vector3 start = back * (origin - transform.position), way = back * direction, half = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (MathF.Abs(way[axis]) < 1e-6f)
                {
                    if (MathF.Abs(start[axis]) > half[axis]) return float.NaN;
                    continue;
                }
                float a = (-half[axis] - start[axis]) / way[axis], b = (half[axis] - start[axis]) / way[axis];
                near = MathF.Max(near, MathF.Min(a, b));
                far = MathF.Min(far, MathF.Max(a, b));
            }
            return near <= far && near >= 0f ? near : float.NaN;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled, non-trigger box that the ray meets within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // Trigger boxes are always skipped here, while Unity's raycasts hit triggers by
            // default.
            foreach (var box in Host.Colliders().Where(box => !box.isTrigger))
            {
                float distance = box.Enter(origin, direction);
                if (distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.transform = box.transform;
                }
            }
            return hitInfo.transform is not null;
        }
    }

    public enum KeyCode { A, D, E, S, W, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static float mouseX, mouseY;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Names are parsed as KeyCode members, so 'escape' works, but Unity key names such as 'up'
        /// give false.
        /// </summary>
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && keys.Contains(key);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static void Quit() => Host.Quitting = true;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts one second here; in Unity the value is the real time since the last
        /// frame.
        /// </summary>
        public static float deltaTime = 1f;
    }

    /// <summary>What Unity does around the scripts: scenes by build index, and the frame.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int? pending;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Quitting { get; internal set; }

        /// <summary>Registers the scenes by build index and loads the first.</summary>
        public static void Start(params (string name, Action build)[] builds)
        {
            scenes.Clear();
            scenes.AddRange(builds);
            (Quitting, Cursor.visible, Cursor.lockState) = (false, true, CursorLockMode.None);
            SceneManager.LoadScene(0);
            EndFrame();
        }

        /// <summary>One frame with these keys pressed and this mouse movement in degrees.</summary>
        public static void Step(IEnumerable<KeyCode> pressed, float mouseX, float mouseY)
        {
            (Input.keys, Input.mouseX, Input.mouseY) = (new HashSet<KeyCode>(pressed), mouseX, mouseY);
            static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
                if (Live(behaviour)) { behaviour.started = true; behaviour.Call("Start"); }
            foreach (var behaviour in Behaviours())
                if (behaviour.started && Live(behaviour)) behaviour.Call("Update");

            var boxes = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Trigger messages need no Rigidbody here, and only the trigger object's scripts get
            // OnTriggerEnter, whereas Unity also sends it to the other collider's object.
            foreach (var trigger in boxes.Where(box => box.isTrigger))
                foreach (var other in boxes.Where(box => box.gameObject != trigger.gameObject && box.Overlaps(trigger)))
                    if (now.Add((trigger, other)) && !touching.Contains((trigger, other)))
                        foreach (var behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                            behaviour.Call("OnTriggerEnter", other);
            touching = now;
            EndFrame();
        }

        static void EndFrame()
        {
            doomed.ForEach(gone => gone.Remove());
            doomed.Clear();
            if (pending is not int index) return;
            pending = null;
            roots.ToList().ForEach(gone => gone.Remove());
            touching.Clear();
            SceneManager.active = new Scene(scenes[index].name, index);
            scenes[index].build();
        }

        /// <summary>The active objects, depth first in the scene's order.</summary>
        internal static IEnumerable<GameObject> Active() => Active(roots.Select(root => root.transform));

        static IEnumerable<GameObject> Active(IEnumerable<Transform> level)
        {
            foreach (var node in level.Where(node => node.gameObject.active))
            {
                yield return node.gameObject;
                foreach (var below in Active(node.children)) yield return below;
            }
        }

        static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static IEnumerable<Collider> Colliders() => Active().SelectMany(g => g.components.OfType<Collider>()).Where(box => box.enabled);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public readonly record struct Scene(string name, int buildIndex);

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;

        /// <summary>Replaces the current scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // An index outside the registered scenes is ignored without a word; Unity reports an
            // error for it.
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Host.scenes.Count) Host.pending = sceneBuildIndex;
        }
    }
}
