// Stand-in for Unity's rendering, animation, audio, video and 2D physics parts: nothing is drawn, heard or simulated; they keep what they are told
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public List<string> Triggers = new List<string>();
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public string State; // the last state given to Play

        // FNV-1a: the same name always gives the same hash
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public bool GetBool(string name) => Bools.TryGetValue(name, out var v) && v;
        public void Play(string stateName) => State = stateName;

        /// <summary>
        /// layerIndex is ignored, and the state is only the last name given to Play, hashed after
        /// its last dot; Unity reports the state the animator is really in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = State ?? "";
            return new AnimatorStateInfo { shortNameHash = StringToHash(s.Substring(s.LastIndexOf('.') + 1)) };
        }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public List<AudioClip> OneShots = new List<AudioClip>(); // what PlayOneShot was given
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<int, Vector4> _globals = new Dictionary<int, Vector4>();
        Shader() { }
        public static int PropertyToID(string name) => Animator.StringToHash(name);
        public static void SetGlobalVector(int nameID, Vector4 value) => _globals[nameID] = value;
    }

    public class Texture : Object { }

    public enum RenderTextureFormat { Default = 7, R8 = 16 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int width { get; set; }
        public int height { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        internal Renderer _owner; // the renderer whose own copy this is

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public enum MeshTopology { Triangles = 0 }

    public sealed class Mesh : Object
    {
        Dictionary<int, int[]> _indices = new Dictionary<int, int[]>();
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => _indices[submesh] = (int[])indices.Clone();

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            _indices.Clear();
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public static class Graphics
    {
        public static int DrawMeshCount; // how many times DrawMesh was called
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) => DrawMeshCount++;
        /// <summary>
        /// Does nothing here, unlike Unity, which renders source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Bounds bounds { get; set; }

        // like Unity, the first access makes this renderer its own copy of the shared material
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial._owner != this)
                    sharedMaterial = new Material(sharedMaterial ?? new Material((Shader)null)) { _owner = this };
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object { }

    public sealed class ParticleSystem : Component
    {
        bool _emission = true;
        public EmissionModule emission => new EmissionModule { _system = this };

        public struct EmissionModule
        {
            internal ParticleSystem _system;
            public bool enabled { get => _system._emission; set => _system._emission = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D { }

    public sealed class CircleCollider2D : Collider2D { }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }

    public enum RigidbodyType2D { Kinematic = 1 }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> _values = new Dictionary<string, float>();
        /// <summary>
        /// Always stores the value and returns true, unlike Unity, which returns false for a name
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
    }
}
