// Stand-in for Unity's rendering, audio and effects (UnityEngine): they keep their state and draw nothing;
// a camera renders its background colour into its target, and Texture2D writes real PNG files.
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Keeps rendering, audio and effect state in plain fields for the game and the tests to read
    /// back; each ParticleSystem module is a struct that reads and writes its owner's fields, so
    /// every copy of a module edits the same system.
    /// </summary>
    public class ParticleSystem : Component
    {
        float rate, radius;
        MinMaxCurve lifetime;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public float rateOverTimeMultiplier { get => system.rate; set => system.rate = value; }
        }
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public MinMaxCurve startLifetime { get => system.lifetime; set => system.lifetime = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem s) { system = s; }
            public float radius { get => system.radius; set => system.radius = value; }
        }
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public float time;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public void SetFloat(string property, float value) => floats[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;
        public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0;
    }

    public class MeshRenderer : Component
    {
        Material shared;
        bool ownMaterial;
        public bool enabled = true;
        public Material sharedMaterial { get => shared; set { shared = value; ownMaterial = false; } }
        // As in Unity, material gives this renderer its own copy on first use.
        public Material material
        {
            get
            {
                if (!ownMaterial) { shared = shared == null ? new Material() : new Material(shared); ownMaterial = true; }
                return shared;
            }
        }
    }

    public class Animator : Behaviour
    {
        public string state;
        public float normalizedTime;
        /// <summary>
        /// The layer argument is ignored in this stub, whereas Unity plays the state on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float time) { state = stateName; normalizedTime = time; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Canvas : Behaviour { }
    public class Sprite : Object { }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public readonly int width, height;
        internal Color content;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Color backgroundColor;
        public float orthographicSize = 5;
        public int pixelWidth = 1080, pixelHeight = 1920;
        public void Render() { if (targetTexture != null) targetTexture.content = backgroundColor; }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly byte[] pixels;
        /// <summary>
        /// The format and mip flag are ignored here, so every pixel is three bytes, whereas Unity
        /// keeps four channels for RGBA32.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // This stub fills the clipped area with the active target's single colour, or zero
            // bytes when no target is active, whereas Unity copies the real pixels.
            Color c = RenderTexture.active == null ? default : RenderTexture.active.content;
            byte[] rgb = { (byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255) };
            for (int y = destY; y < Mathf.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Mathf.Min(width, destX + (int)source.width); x++)
                    System.Array.Copy(rgb, 0, pixels, (y * width + x) * 3, 3);
        }
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            using MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }
}
