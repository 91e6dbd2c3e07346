// Stand-in for the Unity engine, not Unity: what is drawn and heard is only kept, so that it can
// be read (textures, sprites, meshes, materials, lights, particles, animators, audio, camera).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Material : Object { }
    public class AudioClip : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh => mesh; }
    public class MeshRenderer : Component { public Material material; }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Material material;
        public Sprite sprite;
    }

    public enum TextureFormat { RGB24, RGBA32 }
    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        readonly bool alpha;
        public int width { get; }
        public int height { get; }
        public FilterMode filterMode = FilterMode.Bilinear;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            alpha = format == TextureFormat.RGBA32;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = alpha ? c : new Color(c.r, c.g, c.b, 1);
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
        /// repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void Apply() { }

        // A PNG file, 8-bit RGBA, rows from the top.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = GetPixel(x, y);
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(v) * 255));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var head = new List<byte>();
            head.AddRange(BigEndian(width)); head.AddRange(BigEndian(height));
            head.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", head.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            s.Write(BigEndian(data.Length));
            var body = new List<byte>(System.Text.Encoding.ASCII.GetBytes(type));
            body.AddRange(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(body.ToArray());
            s.Write(BigEndian((int)~crc));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Only the texture is kept; Unity's sprite also uses rect, pivot and pixels per unit,
        /// which this stub ignores.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    public class Light : Behaviour
    {
        public float range = 10, spotAngle = 30;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        // The camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Live())
                    if (c is Camera cam && c.tag == "MainCamera") return cam;
                return null;
            }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    // A looping clip; it plays while the animator's bool parameter playWhile is true (what the
    // animator controller's transitions would decide in Unity).
    public class AnimationClip : Object
    {
        public float length = 1;
        public string playWhile;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    // Keeps the parameters that the scripts set, readable; plays its clip's events.
    public class Animator : Behaviour
    {
        public AnimationClip clip;
        float clip_time;

        // Calls the functions of the events that the clip passes this frame, on the animator's object.
        internal void Play(float dt)
        {
            if (clip == null || !GetBool(clip.playWhile)) return;
            float from = clip_time;
            clip_time = (clip_time + dt) % clip.length;
            foreach (var e in clip.events)
                if (from < clip_time ? e.time > from && e.time <= clip_time : e.time > from || e.time <= clip_time)
                    Engine.SendToObject(gameObject, e.functionName, null);
        }

        Dictionary<string, float> parameters;
        public void SetBool(string name, bool value) => SetFloat(name, value ? 1 : 0);
        /// <summary>
        /// Any name is stored and reads back; Unity's animator keeps only the parameters its
        /// controller defines and warns on others.
        /// </summary>
        public void SetFloat(string name, float value) => (parameters ??= new Dictionary<string, float>())[name] = value;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public float GetFloat(string name) => parameters != null && parameters.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never turns false here; in Unity it does when the clip ends or playback is
        /// stopped.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned; Unity's mixer returns false for a name that is
        /// not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
