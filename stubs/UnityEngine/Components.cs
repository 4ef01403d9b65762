// Stand-in for the engine's built-in components and assets (UnityEngine): animators with the clips'
// animation events, audio, renderers, materials, meshes, cameras, colliders and ray casts. Rendering,
// audio and physics only keep their state.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Shader property and animator parameter ids: one number per name.</summary>
    internal static class PropertyIds
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int Get(string name)
        {
            if (!ids.TryGetValue(name, out int id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Animator : Behaviour
    {
        private sealed class ClipEvent
        {
            public int parameter;
            public object value;
            public int after;
            public float delay;
            public string method;
        }

        private List<ClipEvent> clipEvents = new List<ClipEvent>();
        [NonSerialized] private Dictionary<int, object> parameters = new Dictionary<int, object>();
        [NonSerialized] private int _clip;
        [NonSerialized] private int _last;

        public static int StringToHash(string name) => PropertyIds.Get(name);

        /// <summary>
        /// What the controller's clips hold: when the parameter takes the value (null for a trigger),
        /// and the parameter set before it was "after" if given, a clip starts that calls the method
        /// on this object's scripts after the delay. A clip that starts stops the events of the last.
        /// </summary>
        public void AddClipEvent(string parameter, object value, float delay, string method, string after = null) =>
            clipEvents.Add(new ClipEvent
            {
                parameter = StringToHash(parameter),
                value = value,
                after = after == null ? 0 : StringToHash(after),
                delay = delay,
                method = method
            });

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            parameters[id] = true;
            Play(id, null);
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => SetParameter(id, value);

        public void SetInteger(string name, int value) => SetParameter(StringToHash(name), value);

        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0;

        private void SetParameter(int id, object value)
        {
            bool changed = !(parameters.TryGetValue(id, out var old) && Equals(old, value));
            parameters[id] = value;
            if (changed)
                Play(id, value);
        }

        private void Play(int id, object value)
        {
            int previous = _last;
            _last = id;
            if (!gameObject.activeInHierarchy)
                return;
            var events = clipEvents.FindAll(e => e.parameter == id && Equals(e.value, value) && (e.after == 0 || e.after == previous));
            if (events.Count == 0)
                return;
            int clip = ++_clip;
            foreach (var e in events)
            {
                EngineLoop.Schedule(e.delay, () =>
                {
                    if (clip == _clip && this != null && enabled && gameObject.activeInHierarchy)
                        gameObject.SendMessage(e.method);
                });
            }
        }
    }

    /// <summary>The legacy animation component: a clip that plays calls its animation events.</summary>
    public class Animation : Behaviour
    {
        private List<(string clip, float delay, string method, object argument)> clipEvents = new List<(string, float, string, object)>();
        [NonSerialized] private int _played;

        /// <summary>What a clip holds: the method it calls on this object's scripts, after the delay, with the argument.</summary>
        public void AddClipEvent(string clip, float delay, string method, object argument) => clipEvents.Add((clip, delay, method, argument));

        /// <summary>A clip that starts stops the events of the last.</summary>
        public bool Play(string animation)
        {
            int played = ++_played;
            foreach (var e in clipEvents.FindAll(e => e.clip == animation))
            {
                EngineLoop.Schedule(e.delay, () =>
                {
                    if (played == _played && this != null && enabled && gameObject.activeInHierarchy)
                        gameObject.SendMessage(e.method, e.argument);
                });
            }
            return true;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        [NonSerialized] private double startTime = -1;

        public bool isPlaying => clip != null && startTime >= 0 && Time.time < startTime + clip.length;

        public void Play() => startTime = Time.time;

        /// <summary>The delay is in samples at 44100 Hz.</summary>
        public void Play(ulong delay) => startTime = Time.time + delay / 44100.0;

        public void Stop() => startTime = -1;
    }

    public class Shader : Object
    {
        public static int PropertyToID(string name) => PropertyIds.Get(name);
    }

    public class Material : Object
    {
        private Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.floats = new Dictionary<int, float>(floats);
            return copy;
        }
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class Gradient { }

    public sealed class GraphicsBuffer { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        private Vector3[] verticesValue = new Vector3[0];
        private int[] trianglesValue = new int[0];

        public HideFlags hideFlags { get; set; }
        public IndexFormat indexFormat { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Vector2[] uv3 { get; set; }
        public Vector2[] uv4 { get; set; }
        public Vector2[] uv5 { get; set; }
        public Vector2[] uv6 { get; set; }
        public Vector2[] uv7 { get; set; }
        public Vector2[] uv8 { get; set; }

        public Vector3[] vertices
        {
            get => (Vector3[])verticesValue.Clone();
            set => verticesValue = (Vector3[])value.Clone();
        }

        /// <summary>Indices past the vertex count are refused, as the engine does.</summary>
        public int[] triangles
        {
            get => (int[])trianglesValue.Clone();
            set
            {
                foreach (int index in value)
                {
                    if (index < 0 || index >= verticesValue.Length)
                    {
                        Debug.LogError("Mesh.triangles is out of bounds. The supplied triangle indices refer to out of bounds vertices.");
                        return;
                    }
                }
                trianglesValue = (int[])value.Clone();
            }
        }

        /// <summary>Bounds and tangents are render data only; nothing here draws.</summary>
        public void RecalculateBounds() { }

        public void RecalculateTangents() { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => FindAnyObjectByType<Camera>();
        public static Camera current => main;

        private float Focal => Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3((pos.x - Screen.width / 2f) / Focal, (pos.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f)
                local.z = 1e-6f;
            return new Vector3(Screen.width / 2f + Focal * local.x / local.z, Screen.height / 2f + Focal * local.y / local.z, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        /// <summary>Physics is not simulated here.</summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        /// <summary>Tests the ray against the box of every active collider on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (var c in go.components)
                {
                    if (!(c is BoxCollider box) || box.destroyed || !box.enabled
                        || (box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                        continue;
                    if (HitBox(box, ray, out Vector3 point))
                    {
                        float distance = Vector3.Distance(ray.origin, point);
                        if (distance <= best)
                        {
                            best = distance;
                            hitInfo = new RaycastHit { collider = box };
                            hit = true;
                        }
                    }
                }
            }
            return hit;
        }

        private static bool HitBox(BoxCollider box, Ray ray, out Vector3 point)
        {
            point = default;
            Vector3 origin = box.transform.InverseTransformPoint(ray.origin);
            Vector3 direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
            float enter = 0, exit = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
                if (enter > exit)
                    return false;
            }
            point = box.transform.TransformPoint(origin + direction * enter);
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}
