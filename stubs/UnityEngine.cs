// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI, UnityEngine.Events),
// which is not rebuilt here: a plain scene of objects, the engine's calls into behaviours and the
// math with the engine's conventions (left-handed, y up, z forward, degrees), with only the members
// that the mods, the example and the tests call. `Host` holds what the engine's player loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            return d < 1e-10f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        // The direction of from, turned toward to by at most radians.
        static Vector3 Turn(Vector3 from, Vector3 to, float radians)
        {
            float angle = Angle(from, to) * Mathf.Deg2Rad;
            if (angle <= radians) return to.normalized;
            Vector3 axis = Cross(from, to);
            if (axis.magnitude < 1e-5f) axis = Cross(from, Math.Abs(from.y) < 0.9f * from.magnitude ? up : forward);
            return Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis) * from.normalized;
        }

        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            if (a.magnitude < 1e-5f || b.magnitude < 1e-5f) return a + (b - a) * t;
            return Turn(a, b, Angle(a, b) * Mathf.Deg2Rad * t) * Mathf.Lerp(a.magnitude, b.magnitude, t);
        }

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float from = current.magnitude, to = target.magnitude;
            if (from < 1e-5f || to < 1e-5f)
            {
                Vector3 d = target - current;
                return d.magnitude <= maxMagnitudeDelta ? target : current + d.normalized * maxMagnitudeDelta;
            }
            float size = from + Mathf.Clamp(to - from, -maxMagnitudeDelta, maxMagnitudeDelta);
            return Turn(current, target, maxRadiansDelta) * size;
        }

        // A critically damped spring toward target, over Time.deltaTime.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime, omega = 2f / Math.Max(0.0001f, smoothTime), k = omega * dt;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            Vector3 change = current - target, temp = (currentVelocity + change * omega) * dt;
            currentVelocity = (currentVelocity - temp * omega) * decay;
            Vector3 output = target + (change + temp) * decay;
            if (Dot(target - current, output - target) > 0)
            {
                output = target;
                currentVelocity = zero;
            }
            return output;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        N.Quaternion Sys => new N.Quaternion(x, y, z, w);
        static Quaternion Of(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion operator *(Quaternion a, Quaternion b) => Of(a.Sys * b.Sys);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Sys);
            return new Vector3(r.X, r.Y, r.Z);
        }
        public static Quaternion Inverse(Quaternion q) => Of(N.Quaternion.Inverse(q.Sys));

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            return n.magnitude == 0 ? identity : Of(N.Quaternion.CreateFromAxisAngle(new N.Vector3(n.x, n.y, n.z), angle * Mathf.Deg2Rad));
        }

        // Turns about z, then x, then y.
        public static Quaternion Euler(Vector3 e) => Of(N.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.magnitude == 0) return identity;
            Vector3 right = Vector3.Cross(Vector3.up, f).normalized;
            if (right.magnitude == 0) right = new Vector3(1, 0, 0);
            Vector3 u = Vector3.Cross(f, right);
            return Of(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(right.x, right.y, right.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
        }

        public Vector3 eulerAngles
        {
            get
            {
                float sinX = Mathf.Clamp(-2f * (y * z - w * x), -1f, 1f), ey, ez = 0;
                if (Math.Abs(sinX) < 0.9999f)
                {
                    ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                    ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                }
                else ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                return Wrap(new Vector3((float)Math.Asin(sinX), ey, ez) * Mathf.Rad2Deg);
            }
        }

        internal static Vector3 Wrap(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            return a >= 360f ? 0f : a;
        }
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

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0), Rad2Deg = (float)(180.0 / Math.PI);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        // Eases toward the target angle the short way round, as Vector3.SmoothDamp does along one axis.
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float turn = ((target - current) % 360f + 540f) % 360f - 180f;
            Vector3 velocity = new Vector3(currentVelocity, 0, 0);
            float angle = Vector3.SmoothDamp(new Vector3(current, 0, 0), new Vector3(current + turn, 0, 0), ref velocity, smoothTime).x;
            currentVelocity = velocity.x;
            return angle;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, null, (position, rotation));

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Host.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => Host.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template, active = true;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.all.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        // Prefab templates stay outside the scene, and so does all that hangs under them.
        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return !t.gameObject.template && !destroyed;
            }
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating wakes behaviours with Awake but never calls OnEnable, and neither does
        /// setting Behaviour.enabled; Unity calls OnEnable after Awake and on each re-enable.
        /// Deactivating does call OnDisable, as Unity does.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == active) return;
            if (!value && InScene)
                foreach (MonoBehaviour b in Host.Running(Tree()).ToList()) Host.Call(b, "OnDisable");
            active = value;
            if (value) Host.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Host.Wake(this);
            return c;
        }

        /// <summary>
        /// Calls every behaviour on this object, enabled or not, and quietly skips when none has
        /// the method; Unity's default SendMessageOptions.RequireReceiver logs an error when
        /// nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Host.Call(b, methodName, value);
        }

        /// <summary>
        /// Matches the whole name only; Unity's GameObject.Find also takes a path with slashes, a
        /// parent's name then a child's.
        /// </summary>
        public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on && !value && this is MonoBehaviour b && Host.Running(new[] { go }).Contains(b)) Host.Call(b, "OnDisable");
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.now + time));
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Quaternion local = Quaternion.identity;
        Vector3? euler; // the angles last set, read back as they were

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get => local; set { local = value; euler = null; } }
        /// <summary>
        /// The getter returns the angles last set, wrapped to 0–360, where Unity recomputes them
        /// from the rotation at run time: setting (100, 0, 0) reads back here as (100, 0, 0) but in
        /// Unity as (80, 180, 180).
        /// </summary>
        public Vector3 localEulerAngles
        {
            get => euler ?? local.eulerAngles;
            set { local = Quaternion.Euler(value); euler = Quaternion.Wrap(value); }
        }

        /// <summary>
        /// There is no scale here: world position adds only each parent's position and rotation,
        /// where Unity's also applies the parents' scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? local : parent.rotation * local;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : rotation.eulerAngles;
            set { if (parent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentField; set => SetParent(value); }

        // Keeps the world pose.
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = local * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision { }

    public enum ForceMode { Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;

        Vector3 Change(Vector3 f, ForceMode mode) => mode == ForceMode.Impulse ? f / mass : f;
        /// <summary>
        /// The velocity changes at once and no frame ever moves the transform by it, where Unity
        /// applies the change at the next physics step and then simulates the motion; only Impulse
        /// and VelocityChange exist here.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.rotation * force, mode);
        /// <summary>
        /// Impulse torque is divided by mass here, where Unity scales the angular change by the
        /// inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(transform.rotation * torque, mode);
    }

    public struct RaycastHit
    {
        public Rigidbody rigidbody;
        public Vector3 normal;
        public float distance;
    }

    public static class Physics
    {
        // Against the boxes of the colliders in the scene, unturned, centred on their objects.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            direction = direction.normalized;
            foreach (BoxCollider box in Host.Live().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<BoxCollider>())
            {
                Vector3 c = box.transform.position;
                float near = 0f, far = hit ? hitInfo.distance : maxDistance;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float lo = c[i] - box.size[i] / 2 - origin[i], hi = c[i] + box.size[i] / 2 - origin[i], d = direction[i];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (lo > 0 || hi < 0) far = -1f;
                        continue;
                    }
                    float t1 = Math.Min(lo / d, hi / d), t2 = Math.Max(lo / d, hi / d);
                    if (t1 > near) { near = t1; axis = i; }
                    far = Math.Min(far, t2);
                }
                if (axis < 0 || near > far) continue;
                Rigidbody body = null;
                for (Transform t = box.transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody>();
                var normal = new float[3];
                normal[axis] = direction[axis] > 0 ? -1f : 1f;
                hitInfo = new RaycastHit { rigidbody = body, distance = near, normal = new Vector3(normal[0], normal[1], normal[2]) };
                hit = true;
            }
            return hit;
        }
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    /// <summary>
    /// Joints here are plain data: nothing holds or pulls the bodies, where Unity's physics step
    /// enforces them.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
    }

    public class FixedJoint : Joint { }

    public class SpringJoint : Joint
    {
        /// <summary>
        /// These start at 0 here, and minDistance and maxDistance do not exist; Unity's SpringJoint
        /// starts spring and damper at nonzero defaults.
        /// </summary>
        public float spring, damper, tolerance;
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play needs no clip and ignores enabled, and isPlaying stays true until Stop; in Unity a
        /// source without a clip or disabled does not play, and isPlaying turns false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only components are searched, so asking for typeof(GameObject) gives an empty array,
            // where Unity also returns GameObjects, inactive ones and assets included.
            Component[] found = Host.all.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    // A placeholder bundle file lists its asset names, one a line; each loads as a blank template.
    public class AssetBundle : Object
    {
        string[] assets;
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { assets = File.ReadAllLines(path) } : null;
        public T LoadAsset<T>(string name) where T : Object => assets.Contains(name) ? (T)(Object)Host.Prefab(name) : null;
        /// <summary>
        /// Does nothing here; Unity unloads the bundle and, given true, also destroys the assets
        /// loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>What the engine does around the mods: the scene, frames, and its calls into behaviours.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static double now;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>An object that plays a prefab: a template outside the scene, for cloning.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { template = true };

        /// <summary>Runs one frame of the given length: Start, Update, due Invokes, then destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            List<MonoBehaviour> running = Running(Live()).ToList();
            foreach (MonoBehaviour b in running.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in running.Where(b => b && b.enabled && b.gameObject.activeInHierarchy)) Call(b, "Update");
            foreach (var due in invokes.Where(i => i.due <= now + 1e-6).ToList())
            {
                invokes.Remove(due);
                if (due.target) Call(due.target, due.method);
            }
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
        }

        /// <summary>Empties the scene, as loading a new one does.</summary>
        public static void Reset()
        {
            foreach (Component c in all.SelectMany(g => g.components)) c.destroyed = true;
            all.ForEach(g => g.destroyed = true);
            all.Clear();
            invokes.Clear();
            doomed.Clear();
            now = 0;
            AudioListener.volume = 1f;
        }

        internal static List<GameObject> Live() => all.Where(g => g.InScene && g.activeInHierarchy).ToList();

        internal static IEnumerable<MonoBehaviour> Running(IEnumerable<GameObject> objects) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled);

        internal static void Wake(GameObject g)
        {
            if (!g.InScene || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        // Calls a message method, private ones too; as in the engine, an exception in it is logged.
        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            if (!messages.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == method && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).LastOrDefault();
                messages[(b.GetType(), method)] = m;
            }
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) Kill(child.gameObject);
                foreach (Component c in g.components.ToList()) Kill(c);
                g.transform.Attach(null);
                all.Remove(g);
            }
            else if (o is MonoBehaviour b && b.awoken && b.gameObject != null)
            {
                if (Running(new[] { b.gameObject }).Contains(b)) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            if (o is Component comp && comp.gameObject != null && !(o is Transform)) comp.gameObject.components.Remove(comp);
            o.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? pose) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy((GameObject)(Object)original, map);
            foreach (var pair in map.Where(p => p.Key is Component)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name += "(Clone)";
            copy.transform.Attach(parent);
            if (pose != null)
            {
                copy.transform.position = pose.Value.position;
                copy.transform.rotation = pose.Value.rotation;
            }
            Wake(copy);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        // As the engine's serializer: public fields of the mods' classes, every field of the engine's
        // and the game's; references into the copied hierarchy point at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                var array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(c => c());
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        // Listeners added at run time are not copied with the object.
        [NonSerialized] public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
