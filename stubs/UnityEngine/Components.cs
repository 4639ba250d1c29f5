// Stand-in for Unity's built-in components and assets: Camera, Renderer, AudioSource, AudioClip,
// Texture, GUITexture, ParticleEmitter, and the physics parts (Rigidbody, colliders, Collision).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c && c.enabled)
                        return c;
                }
                return null;
            }
        }

        /// <summary>Takes the other camera's settings and, as in Unity, its pose.</summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which then stays true until Stop; in Unity it turns false when
        /// a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        internal override void OnActivated()
        {
            if (playOnAwake && clip && !isPlaying)
                Play();
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 force, torque;

        public void AddForce(Vector3 f) { force = force + f; }
        public void AddTorque(Vector3 t) { torque = torque + t; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The object's position plus and minus half its localScale.</summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 sa = transform.localScale, sb = other.transform.localScale;
            // The box ignores rotation and the collider's own size and shape, unlike Unity, so a
            // MeshCollider counts as the same axis-aligned box.
            return Mathf.Abs(a.x - b.x) * 2 < Mathf.Abs(sa.x) + Mathf.Abs(sb.x)
                && Mathf.Abs(a.y - b.y) * 2 < Mathf.Abs(sa.y) + Mathf.Abs(sb.y)
                && Mathf.Abs(a.z - b.z) * 2 < Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
        }
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>
    /// Integrates bodies without gravity and reports overlaps that start or stop; there is no
    /// collision response beyond the messages.
    /// </summary>
    internal static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Component c in Runtime.LiveComponents(typeof(Collider)))
                if (((Collider)c).enabled)
                    colliders.Add((Collider)c);
            foreach (Component c in Runtime.LiveComponents(typeof(Rigidbody)))
                Integrate((Rigidbody)c, dt);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Only a Rigidbody on the collider's own object counts here, whereas Unity
                    // also uses one on a parent, as for compound colliders.
                    if (a.gameObject == b.gameObject || (!a.GetComponent<Rigidbody>() && !b.GetComponent<Rigidbody>()))
                        continue;
                    if (!a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                        Report(a, b, "Enter");
                }
            // Only trigger pairs are reported on leaving; unlike Unity, this physics never sends
            // OnCollisionExit, OnCollisionStay or OnTriggerStay.
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && a && b && a.isTrigger | b.isTrigger)
                    Report(a, b, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Integrate(Rigidbody rb, float dt)
        {
            if (!rb.isKinematic)
            {
                rb.velocity = (rb.velocity + rb.force / rb.mass * dt) * Mathf.Max(0f, 1f - rb.drag * dt);
                // Torque is divided by mass here, whereas Unity divides it by the body's inertia
                // tensor.
                rb.angularVelocity = (rb.angularVelocity + rb.torque / rb.mass * dt) * Mathf.Max(0f, 1f - rb.angularDrag * dt);
                rb.transform.position = rb.transform.position + rb.velocity * dt;
                float turn = rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (turn > 1e-6f)
                    rb.transform.rotation = Quaternion.AngleAxis(turn, rb.angularVelocity) * rb.transform.rotation;
            }
            rb.force = Vector3.zero;
            rb.torque = Vector3.zero;
        }

        private static void Report(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
            }
            else if (phase == "Enter")
            {
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
