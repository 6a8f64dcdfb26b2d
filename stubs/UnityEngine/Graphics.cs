// Stand-in for the game engine's graphics and effects objects (Color32, Gradient, Mesh, Texture,
// MeshFilter, SpriteRenderer, LineRenderer, ParticleSystem, ParticleCollisionEvent, Gizmos,
// Canvas, DepthTextureMode; animator controllers and their clips' events, as data): they hold
// their values and draw nothing. Particles are not simulated; the host reports a particle hit
// with Host.ParticleCollision.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        public static implicit operator Color32(Color c)
        {
            return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
        }

        static byte Byte(float f) { return (byte)Mathf.Clamp((int)System.Math.Round(f * 255), 0, 255); }

        public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
    }

    [System.Serializable]
    public class Gradient { }

    public class Mesh : Object { }

    public class Texture : Object { }

    /// <summary>The states' clips; the first is the default state's, entered when the animator is enabled.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>A state's clip, named as its state, with its events in time order.</summary>
    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>The engine hands out an own copy here; the stand-in's meshes hold nothing, so it is the same mesh.</summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        internal GameObject other;
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        readonly List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();

        public bool isPlaying { get; private set; }

        /// <summary>Plays this system and the ones below it, as the engine does by default.</summary>
        public void Play() { foreach (var ps in GetComponentsInChildren<ParticleSystem>()) ps.isPlaying = true; }

        /// <summary>A handle on the system's emission: setting enabled on a copy changes the system.</summary>
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }

        /// <summary>Copies this step's hits on that object into the list; the count copied.</summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(collisions.Where(e => e.other == go));
            return collisionEvents.Count;
        }

        /// <summary>
        /// A particle of this system hit the object: the system's scripts get OnParticleCollision(that
        /// object), the object's scripts get OnParticleCollision(the system's object), as in the engine.
        /// </summary>
        internal void Collide(GameObject other, Vector3 intersection, Vector3 normal)
        {
            collisions.Add(new ParticleCollisionEvent { intersection = intersection, normal = normal, other = other });
            try
            {
                foreach (var b in GetComponents<MonoBehaviour>()) Host.Call(b, "OnParticleCollision", other);
                if (other != null && other != gameObject)
                    foreach (var b in other.GetComponents<MonoBehaviour>()) Host.Call(b, "OnParticleCollision", gameObject);
            }
            finally { collisions.Clear(); }
        }
    }

    /// <summary>Editor drawing: the colour is kept; nothing is drawn, as in a player build.</summary>
    public static class Gizmos
    {
        public static Color color = new Color(1, 1, 1);
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
