// Stand-in for the Unity engine's components and assets that the game's scripts use: cameras, sound,
// animation, rigid bodies and box colliders, renderers and materials, particle emitters, GUI textures and
// texts, textures, text assets, GUI styles and render settings. Plain holders of what the scripts set;
// no device plays a sound or draws a pixel: sounds are reported for the start to print.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // A plain perspective projection: (0, 0) bottom left, (1, 1) top right, z the distance ahead.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = (float)Math.Tan(fieldOfView * Math.PI / 360) * p.z;
            float width = height * Screen.width / Screen.height;
            return new Vector3(0.5f + p.x / width / 2, 0.5f + p.y / height / 2, p.z);
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play() { Engine.Report("sound " + clip.name + (loop ? " (loop)" : "")); }

        // A sound from an object that Destroy removes at the end of this frame is cut off with it.
        public void PlayOneShot(AudioClip clip) { Engine.Report("sound " + clip.name + (Engine.Going(gameObject) ? " (cut off)" : "")); }

        // Played from a new object of its own at the point, which outlives the caller.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Engine.Report("sound " + clip.name); }
    }

    public sealed class Animation : Behaviour
    {
        string playing;

        public void Play(string animation) { playing = animation; }

        public void CrossFade(string animation) { playing = animation; }

        public void Stop() { playing = null; }

        public bool IsPlaying(string name) { return playing == name; }
    }

    public enum ForceMode { Impulse }

    public sealed class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        bool kinematic;

        // A body that changes between kinematic and moved by physics starts again at rest.
        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; velocity = Vector3.zero; }
        }

        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force / mass; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 seenCenter, seenSize;
        internal int id;

        // The box's size in the world: its size times the object's scale.
        internal Vector3 Extent
        {
            get
            {
                Vector3 scale = transform.localScale;
                return new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z);
            }
        }

        // Whether this box, centred on the given point, overlaps the other one, or comes nearer than a gap.
        internal bool Overlaps(Vector3 center, BoxCollider other, float gap = 0)
        {
            Vector3 d = center - other.transform.position, a = Extent, b = other.Extent;
            gap *= 2;
            return Math.Abs(d.x) * 2 < a.x + b.x + gap && Math.Abs(d.y) * 2 < a.y + b.y + gap && Math.Abs(d.z) * 2 < a.z + b.z + gap;
        }
    }

    public sealed class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;

        internal Material Copy() { return (Material)MemberwiseClone(); }
    }

    public sealed class Renderer : Component
    {
        /// <summary>
        /// A plain field: reading it makes no copy for this renderer, unlike Unity, whose material
        /// getter first gives the renderer a material of its own.
        /// </summary>
        public Material material = new Material();
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit;
    }

    public sealed class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class GUITexture : Behaviour
    {
        public Texture2D texture;
        public Rect pixelInset;
    }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
        public Material material = new Material();

        internal override Component Copy()
        {
            var copy = (GUIText)base.Copy();
            copy.material = material.Copy();
            return copy;
        }
    }

    public sealed class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text) { this.text = text; }
    }

    public sealed class GUIStyle
    {
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientLight;
    }
}
