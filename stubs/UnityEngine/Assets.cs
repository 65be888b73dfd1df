// Stand-in for UnityEngine asset types (Unity engine absent): blank art placeholders; Texture2D keeps its pixels.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        private Texture2D() : this(1, 1)
        {
        }

        /// <summary>
        /// The format and mipChain arguments are ignored; pixels are held as Color32 whatever the
        /// format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
        }

        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;

        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];

        private int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;

        public void Apply()
        {
        }

        /// <summary>
        /// Leaves the pixels unchanged, where Unity copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() => true;
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal float PixelsPerUnit => 100f;

        /// <summary>
        /// The pivot argument is dropped, unlike Unity, where it sets the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>
        /// Returns a new Shader for any name, where Unity returns null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalVectorArray(string name, List<Vector4> values)
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            name = source.name;
        }

        internal Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length => 0f;
    }

    public class TextAsset : Object
    {
        private TextAsset()
        {
        }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; } = Array.Empty<byte>();
        public string text => new System.IO.StreamReader(new System.IO.MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; } = Array.Empty<AnimationClip>();
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
