// Stand-in for the Unity engine, written from its callers in src/, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Perspective camera; screen pixels count from the bottom left.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in Engine.components)
                {
                    if (!(c is Camera cam) || c.destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
                    if (cam.tag == "MainCamera") return cam;
                    // Unity's Camera.main gives null when no enabled camera is tagged
                    // "MainCamera"; falling back to the first active untagged camera is this
                    // stub's own rule.
                    first ??= cam;
                }
                return first;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = pos.x / Screen.width * 2 - 1, vy = pos.y / Screen.height * 2 - 1;
            Vector3 dir = new Vector3(vx * TanHalf * aspect, vy * TanHalf, 1);
            // The ray starts at the camera's position, while Unity starts it on the near clip
            // plane, so here the origin sits nearClipPlane closer to the camera than Unity's.
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 ScreenToViewportPoint(Vector3 pos) => new Vector3(pos.x / Screen.width, pos.y / Screen.height, pos.z);

        /// <summary>x and y run 0..1 across the view; z is the distance along the camera's forward.</summary>
        public Vector3 WorldToViewportPoint(Vector3 pos)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * aspect) + 1) / 2, (p.y / (p.z * TanHalf) + 1) / 2, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 v = WorldToViewportPoint(pos);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        /// <summary>
        /// Only the collider's own GameObject is searched, while Unity gives the collider's
        /// attached rigidbody, which may sit on a parent object.
        /// </summary>
        public Rigidbody rigidbody => collider?.GetComponent<Rigidbody>();
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The nearest hit among enabled BoxColliders on active objects whose layer is in layerMask.
        /// As in Unity, the default mask leaves out the "Ignore Raycast" layer, and a box that holds
        /// the ray's origin is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            float best = maxDistance;
            foreach (Component c in Engine.components)
            {
                if (!(c is BoxCollider box) || c.destroyed || !box.enabled) continue;
                GameObject g = box.gameObject;
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin);
                Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                Vector3 half = new Vector3(Math.Abs(box.size.x), Math.Abs(box.size.y), Math.Abs(box.size.z)) * 0.5f;
                Vector3 lo = box.center - half, hi = box.center + half;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                int axis = -1;
                float sign = 0;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, hi2 = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                    if (Math.Abs(di) < 1e-12f) { miss = oi < li || oi > hi2; continue; }
                    float t1 = (li - oi) / di, t2 = (hi2 - oi) / di;
                    float s = -1;
                    if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                    if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                    if (t2 < tMax) tMax = t2;
                    miss = tMin > tMax;
                }
                if (miss || tMin < 0 || axis < 0 || tMin > best) continue;
                Vector3 n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
                Vector3 s3 = t.lossyScale;
                n = (t.rotation * Transform.Div(n, s3)).normalized;
                best = tMin;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(tMin), normal = n, distance = tMin, collider = box };
            }
            return found;
        }
    }

    public struct LayerMask
    {
        /// <summary>Layer names by index, as in the project settings.</summary>
        public static string[] layerNames = DefaultNames();

        static string[] DefaultNames()
        {
            var names = new string[32];
            for (int i = 0; i < 32; i++) names[i] = "";
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>
    /// Empty here, while Unity's Collision carries the contacts, the other collider and the
    /// relative velocity.
    /// </summary>
    public class Collision { }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>No physics is simulated: forces are only recorded in forces.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 linearVelocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;

        [NonSerialized] public List<(Vector3 force, Vector3 position, ForceMode mode)> forces = new List<(Vector3, Vector3, ForceMode)>();

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => forces.Add((force, transform.position, mode));
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => forces.Add((force, position, mode));
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain property here, while Unity's Renderer.material getter gives the renderer its own
        /// copy of the shared material, so changing this material here also changes it for every
        /// renderer that holds it.
        /// </summary>
        public Material material { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        /// <summary>Sets the first positionCount positions, as Unity does; positionCount is not changed.</summary>
        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(values.Length, positions.Length));
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioClip : Object { }

    /// <summary>No sound is output; playCount counts what is played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        [NonSerialized] public int playCount;

        public void Play() => playCount++;
        public void PlayOneShot(AudioClip clip) => playCount++;
    }

    /// <summary>
    /// Keeps bool parameters and the state last played. AddEvent stands in for an animation clip's
    /// event: playing that state sends the message to the animator's GameObject.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();

        public string currentState;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void Play(string stateName) => Play(stateName, -1);

        public void Play(string stateName, int layer)
        {
            // The state changes and its events are sent during the call, while Unity applies Play
            // on the animator's next update and fires clip events as the clip's time passes them.
            currentState = stateName;
            if (events.TryGetValue(stateName, out List<string> messages))
                foreach (string m in messages.ToArray()) gameObject.SendMessage(m);
        }

        public void AddEvent(string stateName, string message)
        {
            if (!events.TryGetValue(stateName, out List<string> list)) events[stateName] = list = new List<string>();
            list.Add(message);
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    /// <summary>Cubic Hermite between keys with their tangents; clamped outside the keys.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (time > keys[i + 1].time) i++;
            Keyframe k0 = keys[i], k1 = keys[i + 1];
            float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
                 + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
