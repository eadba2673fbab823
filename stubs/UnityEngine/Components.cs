// Stand-in for the Unity engine's built-in components (physics bodies and colliders, animator,
// audio, particles, renderers, camera) and its physics queries; not the engine: no simulation,
// no sound and no drawing, only the state that the game's scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Keeps the velocity that scripts give it; nothing moves it but MovePosition and the scripts.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 p) => transform.position = p;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode switch
            {
                ForceMode.Force => force * Time.fixedDeltaTime / mass,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }
    }

    public class PhysicMaterial
    {
        public float dynamicFriction = 0.6f;
    }

    /// <summary>A box: its centre is offset from the object and it has a size, both scaled with it.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public PhysicMaterial material = new PhysicMaterial();
        public Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal override void OnCopied() => material = new PhysicMaterial { dynamicFriction = material.dynamicFriction };
    }

    public class CapsuleCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
        public Collider collider { get; }
        public Transform transform => collider.transform;
        public ContactPoint[] contacts { get; }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int mask) => Engine.Objects
            .Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
            .SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                float near = 0, far = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                // A ray that starts inside a collider does not hit it, as in the engine.
                bool inside = !miss && Enumerable.Range(0, 3).All(i => Axis(ray.origin, i) > Axis(b.min, i) && Axis(ray.origin, i) < Axis(b.max, i));
                if (!miss && !inside && near <= best)
                {
                    best = near;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
                }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                var b = c.bounds;
                var closest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    /// <summary>Remembers the state played, every trigger set and the bools.</summary>
    public class Animator : Behaviour
    {
        public string state = "";
        public List<string> triggers = new List<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        internal override void OnCopied() { triggers = new List<string>(); bools = new Dictionary<string, bool>(bools); }
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing: remembers the clips it was given and whether Play or Stop came last.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add(clip);
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() => isPlaying = false;
        internal override void OnCopied() => played = new List<AudioClip>();
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        public int emitted;
        public void Emit(int count) => emitted += count;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color") color = value;
        }
    }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>
        /// Bounds are the object's scale centred on its position, unlike Unity, which takes them
        /// from the mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        internal override void OnCopied() => positions = (Vector3[])positions.Clone();
    }

    /// <summary>A perspective camera over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Returns the camera of the first MainCamera-tagged object found with no check that it is
        /// enabled, unlike Unity, which returns the first enabled one.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        Vector3 ViewDirection(Vector3 screen)
        {
            float h = MathF.Tan(fieldOfView * MathF.PI / 360), aspect = (float)Screen.width / Screen.height;
            return new Vector3((2 * screen.x / Screen.width - 1) * h * aspect, (2 * screen.y / Screen.height - 1) * h, 1);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * ViewDirection(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (ViewDirection(position) * position.z);
    }
}
