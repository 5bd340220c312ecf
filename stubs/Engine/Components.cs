// Stand-in for the Unity engine's built-in components and assets: Camera, Collider, BoxCollider, SphereCollider, Rigidbody,
// joints, Collision, Renderer, Material, Texture, TextAsset, AudioClip, AudioSource, TextMesh, GUIText.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's camera, collider, rigidbody, joint, renderer, material, asset, audio
    /// and text classes, keeping their fields, with ray tests against box and sphere colliders and
    /// a camera screen mapping built on Screen's size.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public Rect rect = new Rect(0, 0, 1, 1);
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main => EngineHost.Scene().Where(g => g.active && g.tag == "MainCamera")
            .Select(g => g.GetComponent(typeof(Camera)) as Camera).FirstOrDefault(c => c && c.enabled);
        public static Camera mainCamera => main;
        public float aspect => (float)Screen.width / Screen.height;

        // Half extents of the view at distance d in front of the camera.
        float HalfH(float d) => orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f, h = HalfH(p.z);
            return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = HalfH(l.z);
            return new Vector3((l.x / (h * aspect) + 1f) / 2f * Screen.width, (l.y / h + 1f) / 2f * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// A collider type without its own override is never hit by a ray here, whereas Unity
        /// raycasts against every collider shape.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // Slab test in the box's own space (rotation and scale of the transform honoured).
        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform; var inv = Quaternion.Inverse(t.rotation); var s = t.lossyScale;
            var o = inv * (ray.origin - t.position); var d = inv * ray.direction;
            float[] O = { o.x / s.x, o.y / s.y, o.z / s.z }, D = { d.x / s.x, d.y / s.y, d.z / s.z };
            float[] C = { center.x, center.y, center.z }, H = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (float.IsNaN(O[i]) || float.IsInfinity(O[i])) return false;
                if (Math.Abs(D[i]) < 1e-12)
                {
                    if (Math.Abs(O[i] - C[i]) > H[i]) return false;
                    continue;
                }
                double a = (C[i] - H[i] - O[i]) / D[i], b = (C[i] + H[i] - O[i]) / D[i];
                tmin = Math.Max(tmin, Math.Min(a, b)); tmax = Math.Min(tmax, Math.Max(a, b));
                if (tmin > tmax) return false;
            }
            distance = (float)tmin;
            return tmin >= 0; // a ray that starts inside the box does not hit it, as in Unity
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform; var s = t.lossyScale;
            var c = t.position + t.rotation * Vector3.Scale(s, center);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (r <= 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0;
        }
    }

    // Not simulated: keeps its values; forces change the velocity only.
    public class Rigidbody : Component
    {
        Vector3 v;
        bool sleeping;
        public float mass = 1f, angularDrag = 0.05f, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
        /// <summary>
        /// useGravity and isKinematic change nothing here, whereas in Unity gravity accelerates a
        /// non-kinematic body each physics step.
        /// </summary>
        public bool isKinematic, useGravity = true;

        public Vector3 velocity { get => v; set { v = value; if (value != Vector3.zero) sleeping = false; } }
        public void AddForce(Vector3 force) { v += force / mass * Time.fixedDeltaTime; sleeping = false; }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void Sleep() => sleeping = true;
        public bool IsSleeping() => sleeping;
        public void WakeUp() => sleeping = false;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }
    /// <summary>
    /// Joints here only hold connectedBody and constrain nothing, unlike Unity's joints, which tie
    /// the bodies' motion together.
    /// </summary>
    public class HingeJoint : Joint { }
    public class FixedJoint : Joint { }

    // What the engine's physics hands to OnCollisionEnter; the host builds it.
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public Collision(Collider collider, Vector3 relativeVelocity) { this.collider = collider; this.relativeVelocity = relativeVelocity; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        /// <summary>
        /// Property names other than "_MainTex" are ignored in this stub, whereas Unity sets the
        /// offset of any texture property the shader has.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        /// <summary>
        /// With no material assigned, the first read makes a new empty Material, whereas Unity
        /// gives a per-renderer copy of the shared material.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        double endsAt = double.NegativeInfinity;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;

        // A clip plays for its length in game time (for ever when looping); nothing is heard.
        public bool isPlaying => Time.now < endsAt;
        public void Play() => endsAt = !clip ? double.NegativeInfinity : loop ? double.PositiveInfinity : Time.now + clip.length;
        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip) endsAt = Math.Max(endsAt, Time.now + clip.length); }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public float lineSpacing = 1f;
    }
}
