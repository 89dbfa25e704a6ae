// Stand-in for Unity's built-in components and assets: camera, canvas, renderers, sprites and textures, audio,
// particles, colliders. They keep plain state only: nothing is rendered or played.
// Written for this project from how its scripts call Unity; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Returns any Camera the search finds, whatever its tag, whereas Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Both conversions return the point unchanged, where Unity projects it through the camera,
        /// so screen and world coordinates are the same numbers here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Each renderer starts with its own material with a null shader, whereas Unity's getter
        /// clones the shared material on first access.
        /// </summary>
        public Material material { get; set; } = new Material((Shader)null);
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class SpriteRenderer : Renderer { }

    public sealed class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            m_Pixels = Enumerable.Repeat(Color.clear, this.width * this.height).ToArray();
        }

        private Texture2D() : this(1, 1) { }

        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { if (colors.Length == m_Pixels.Length) m_Pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Every sprite reports a fresh 1x1 texture and a unit rect, not the source texture and
        /// region that Unity gives.
        /// </summary>
        public Texture2D texture { get; private set; } = new Texture2D(1, 1);
        public Rect rect { get; private set; } = new Rect(0, 0, 1, 1);
        public Rect textureRect => rect;
    }

    public sealed class Font : Object { }

    public sealed class TextAsset : Object
    {
        public TextAsset() { }
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        private float m_StartedAt = -1f;
        [SerializeField] private AudioClip m_AudioClip;
        public AudioClip clip { get => m_AudioClip; set => m_AudioClip = value; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play() => m_StartedAt = Time.time;
        public void Stop() => m_StartedAt = -1f;
    }

    public class Collider : Component { }

    public sealed class SphereCollider : Collider { }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Tests a fixed 1x1 square centred on the transform, unlike Unity, which uses the
        /// collider's shape, size and scale; with the object at (2, 3), (2.4, 3.5) is inside and
        /// (2.6, 3) is not.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.position;
            return Mathf.Abs(point.x - p.x) <= 0.5f && Mathf.Abs(point.y - p.y) <= 0.5f;
        }
    }

    public sealed class ParticleSystemForceField : Behaviour { }

    public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }

    public sealed class ParticleSystemRenderer : Renderer { }

    /// <summary>
    /// Particles without drawing: playing emits the bursts' particles, which age with the frames; with a trigger
    /// collider set they are drawn to it and enter it half-way through their life (OnParticleTrigger, Enter).
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> s_Playing = new List<ParticleSystem>();
        private readonly ModuleData m_Data = new ModuleData();
        private readonly List<Particle> m_Particles = new List<Particle>();
        private readonly List<int> m_Entering = new List<int>();
        private readonly HashSet<int> m_Entered = new HashSet<int>();
        private bool m_Playing;

        internal sealed class ModuleData
        {
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startLifetime = new MinMaxCurve(1f);
            public MinMaxCurve startRotation = new MinMaxCurve(0f);
            public int maxParticles = 1000;
            public float duration = 5f;
            public readonly List<Burst> bursts = new List<Burst> { new Burst(0f, 1) };
            public readonly List<Component> colliders = new List<Component>();
            public readonly List<ParticleSystemForceField> influences = new List<ParticleSystemForceField>();
            public bool emissionEnabled = true;
        }

        public struct Particle
        {
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Vector3 position { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public Burst(float time, short count) { this.time = time; this.count = count; cycleCount = 1; }
        }

        public struct MainModule
        {
            private readonly ModuleData d;
            internal MainModule(ModuleData data) { d = data; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            public MinMaxCurve startRotation { get => d.startRotation; set => d.startRotation = value; }
            public int maxParticles { get => d.maxParticles; set => d.maxParticles = value; }
            public float duration { get => d.duration; set => d.duration = value; }
        }

        public struct EmissionModule
        {
            private readonly ModuleData d;
            internal EmissionModule(ModuleData data) { d = data; }
            public Burst GetBurst(int index) => d.bursts[index];
            public void SetBurst(int index, Burst burst) => d.bursts[index] = burst;
        }

        public struct TriggerModule
        {
            private readonly ModuleData d;
            /// <summary>
            /// The enabled flag lives only in this copy and reads true on every new one, so setting
            /// it changes nothing, whereas Unity's module setters write through to the system.
            /// </summary>
            internal TriggerModule(ModuleData data) { d = data; enabled = true; }
            public bool enabled { get; set; }
            public void SetCollider(int index, Component collider)
            {
                while (d.colliders.Count <= index) d.colliders.Add(null);
                d.colliders[index] = collider;
            }
        }

        public struct ExternalForcesModule
        {
            private readonly ModuleData d;
            internal ExternalForcesModule(ModuleData data) { d = data; enabled = true; }
            public bool enabled { get; set; }
            public void AddInfluence(ParticleSystemForceField field) => d.influences.Add(field);
        }

        public struct SizeOverLifetimeModule { public bool enabled { get; set; } }
        public struct ColorOverLifetimeModule { public bool enabled { get; set; } }
        public struct RotationOverLifetimeModule { public bool enabled { get; set; } }
        public struct VelocityOverLifetimeModule { public bool enabled { get; set; } }

        public MainModule main => new MainModule(m_Data);
        public EmissionModule emission => new EmissionModule(m_Data);
        public TriggerModule trigger => new TriggerModule(m_Data);
        public ExternalForcesModule externalForces => new ExternalForcesModule(m_Data);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule();
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule();
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule();
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule();

        public float time { get; set; }
        public bool isEmitting => m_Playing;

        /// <summary>
        /// Emits every burst at once, ignoring burst time and duration, where Unity spreads bursts
        /// over playback; a burst of 10 with cycleCount 3 gives 30 particles immediately.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
            if (!m_Data.emissionEnabled) return;
            foreach (Burst burst in m_Data.bursts)
                Emit((int)burst.count.constant * Math.Max(1, burst.cycleCount));
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }
        public void Play(bool withChildren) => Play();
        public void Stop() => m_Playing = false;
        /// <summary>
        /// Only marks the system as not emitting, and its particles keep ageing in UpdateAll,
        /// whereas Unity's Pause freezes them.
        /// </summary>
        public void Pause(bool withChildren) => m_Playing = false;
        public void Clear() { m_Particles.Clear(); m_Entered.Clear(); }
        public void Clear(bool withChildren) => Clear();
        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Particles.Count < m_Data.maxParticles; i++)
                m_Particles.Add(new Particle { startLifetime = m_Data.startLifetime.constant, remainingLifetime = m_Data.startLifetime.constant, position = transform.position });
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        /// <summary>
        /// Only Enter is filled, and only while Step is sending OnParticleTrigger, because Step
        /// clears the list afterwards, so other types and other times give 0, unlike Unity, where
        /// Exit, Inside and Outside can also be read.
        /// </summary>
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            if (type == ParticleSystemTriggerEventType.Enter) particles.AddRange(m_Entering.Select(i => m_Particles[i]));
            return particles.Count;
        }

        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            if (type != ParticleSystemTriggerEventType.Enter) return;
            for (int i = 0; i < particles.Count && i < m_Entering.Count; i++) m_Particles[m_Entering[i]] = particles[i];
        }

        /// <summary>Ages the particles; those drawn to a trigger collider enter it at half their life.</summary>
        private void Step(float deltaTime)
        {
            bool hasTrigger = m_Data.colliders.Any(c => c != null);
            m_Entering.Clear();
            for (int i = 0; i < m_Particles.Count; i++)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= deltaTime;
                m_Particles[i] = p;
                if (hasTrigger && !m_Entered.Contains(i) && p.remainingLifetime <= p.startLifetime / 2f)
                {
                    m_Entered.Add(i);
                    m_Entering.Add(i);
                }
            }
            if (m_Entering.Count > 0) gameObject.SendMessage("OnParticleTrigger", SendMessageOptions.DontRequireReceiver);
            m_Entering.Clear();
            if (m_Particles.All(p => p.remainingLifetime <= 0f)) { m_Particles.Clear(); m_Entered.Clear(); m_Playing = false; }
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (ParticleSystem ps in s_Playing.ToArray())
            {
                if (!ps || !ps.gameObject.activeInHierarchy) { if (!ps) s_Playing.Remove(ps); continue; }
                if (ps.m_Particles.Count > 0) ps.Step(deltaTime);
                if (ps.m_Particles.Count == 0) s_Playing.Remove(ps);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect == null ? screenPoint : (Vector2)rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public struct SortingLayer
    {
        private static readonly SortingLayer[] s_Layers = Enumerable.Range(0, 10)
            .Select(i => new SortingLayer { id = i }).ToArray();

        public int id { get; private set; }

        public static SortingLayer[] layers => s_Layers;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Gives a blank texture a tenth of the screen size (108x192 for a 1080x1920 screen),
        /// instead of the rendered frame at full size as Unity does.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width / 10, Screen.height / 10) { name = "Screenshot" };
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
