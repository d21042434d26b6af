// Stand-in for the Unity engine: the built-in components and assets that the scripts use. Nothing is
// drawn, played or simulated by physics: a value that is set is kept and read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public DepthTextureMode depthTextureMode;

        public static Camera main { get { return Engine.Find<Camera>(); } }

        // Screen space is world space seen from the camera's position.
        public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position; }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position + transform.position; }
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Color32[] colorArray = new Color32[0];

        // Both hand out copies and take arrays back.
        public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }

        public Color32[] colors32 { get { return (Color32[])colorArray.Clone(); } set { colorArray = (Color32[])value.Clone(); } }

        public void RecalculateNormals() { }

        internal Mesh Copy() { return new Mesh { name = name, vertexArray = vertexArray, colorArray = colorArray }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh instance;

        // A copy of the shared mesh, made on first use, so each object keeps its own.
        public Mesh mesh
        {
            get
            {
                if (instance == null)
                    sharedMesh = instance = sharedMesh.Copy();
                return instance;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string property, Color color) { colors[property] = color; }

        public Color GetColor(string property) { return colors.TryGetValue(property, out Color color) ? color : Color.white; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material instance;

        // This renderer's own copy of its material, made on first use.
        public Material material
        {
            get
            {
                if (instance == null)
                    sharedMaterial = instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        MinMaxCurve rate;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Simulate(float time) { }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        // A copy that writes through to its system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    // What a trigger's clip does; clips are scene data, so the host fills them in.
    public class AnimationClip
    {
        public string[] events = new string[0];
        public GameObject[] show = new GameObject[0];
        public GameObject[] hide = new GameObject[0];
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        // The triggers whose clips have played, for the host's screen.
        public readonly List<string> played = new List<string>();
        readonly List<string> queued = new List<string>(), due = new List<string>();

        public void SetTrigger(string name) { queued.Add(name); }

        internal void TakeQueued()
        {
            due.AddRange(queued);
            queued.Clear();
        }

        // Shows its objects, raises its events on this object's scripts, then hides its objects.
        internal void PlayDue()
        {
            string[] names = due.ToArray();
            due.Clear();
            foreach (string name in names)
            {
                played.Add(name);
                if (!clips.TryGetValue(name, out AnimationClip clip))
                    continue;
                foreach (GameObject go in clip.show)
                    go.SetActive(true);
                foreach (string animationEvent in clip.events)
                {
                    bool received = false;
                    foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToArray())
                        received |= behaviour.Send(animationEvent);
                    if (!received)
                        throw new InvalidOperationException("AnimationEvent " + animationEvent + " has no receiver on " + gameObject.name);
                }
                foreach (GameObject go in clip.hide)
                    go.SetActive(false);
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }
}
