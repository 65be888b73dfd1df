// Stand-in for UnityEngine rendering, animation and audio components (Unity engine absent): state holders, no output.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first enabled camera found and ignores tags, while Unity's Camera.main looks
        /// for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindLiveObjects(typeof(Camera)))
                {
                    if (((Camera)o).enabled)
                        return (Camera)o;
                }
                return null;
            }
        }

        private Rect? _pixelRect;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        public Rect pixelRect
        {
            get => _pixelRect ?? new Rect(0f, 0f, Screen.width, Screen.height);
            set => _pixelRect = value;
        }

        private float HalfHeight(float depth) =>
            orthographic ? orthographicSize : depth * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>
        /// Ignores the camera's rotation and adds z to the camera's z, while Unity measures z along
        /// the camera's forward direction.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float unitsPerPixel = HalfHeight(position.z) / (r.height / 2f);
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - r.center.x) * unitsPerPixel, camera.y + (position.y - r.center.y) * unitsPerPixel, camera.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector3 camera = transform.position;
            float depth = position.z - camera.z;
            float half = HalfHeight(depth);
            float pixelsPerUnit = half == 0f ? 0f : r.height / 2f / half;
            return new Vector3(r.center.x + (position.x - camera.x) * pixelsPerUnit, r.center.y + (position.y - camera.y) * pixelsPerUnit, depth);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3((screen.x - r.x) / r.width, (screen.y - r.y) / r.height, screen.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>
        /// Draws nothing; Unity renders the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material material
        {
            // Unity's getter copies the shared material; this one makes a blank material only when
            // none is set, and otherwise returns the shared one.
            get => _material ??= new Material((Shader)null);
            set => _material = value;
        }

        public Material sharedMaterial
        {
            get => _material;
            set => _material = value;
        }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));

        internal virtual Vector3 LocalSize => Vector3.zero;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Vector3 LocalSize => sprite == null ? Vector3.zero : (Vector3)(sprite.rect.size / sprite.PixelsPerUnit);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<Color32> _colors = new List<Color32>();
        private readonly List<Vector2> _uv = new List<Vector2>();
        private readonly List<List<int>> _triangles = new List<List<int>>();

        public int subMeshCount
        {
            get => _triangles.Count;
            set
            {
                while (_triangles.Count < value)
                    _triangles.Add(new List<int>());
                _triangles.RemoveRange(value, _triangles.Count - value);
            }
        }

        public void SetVertices(List<Vector3> vertices) => Replace(_vertices, vertices);
        public void SetColors(List<Color32> colors) => Replace(_colors, colors);

        /// <summary>
        /// Only channel 0 is kept; Unity stores the other UV channels as well.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0)
                Replace(_uv, uvs);
        }

        public void SetTriangles(List<int> triangles, int submesh) => Replace(_triangles[submesh], triangles);

        public void Clear()
        {
            _vertices.Clear();
            _colors.Clear();
            _uv.Clear();
            _triangles.Clear();
        }

        private static void Replace<T>(List<T> target, List<T> source)
        {
            target.Clear();
            target.AddRange(source);
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, value);
        }

        public float widthMultiplier { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public class EdgeCollider2D : Behaviour
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public class ParticleSystem : Component
    {
        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public Vector3 scale
            {
                get => _system._shapeScale;
                set => _system._shapeScale = value;
            }
        }

        private Vector3 _shapeScale = Vector3.one;

        public bool isPlaying { get; private set; }
        public ShapeModule shape => new ShapeModule(this);

        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;

        /// <summary>
        /// Empty body: no particles exist here to remove, and Play and Stop only flip isPlaying.
        /// </summary>
        public void Clear(bool withChildren = true)
        {
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// Parameters are only recorded; no state machine runs, and triggers are never reset,
        /// unlike Unity.
        /// </summary>
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetTrigger(string name) => _parameters[name] = true;
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;
        private int _startFrame;
        private float _endTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying
        {
            get
            {
                // Playback counts as finished once Time.time passes the clip's length, ignoring
                // pitch, and never in the frame Play was called; no sound is produced.
                if (_playing && !loop && Time.frameCount != _startFrame && Time.time >= _endTime)
                    _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startFrame = Time.frameCount;
            _endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            _paused = isPlaying;
            _playing = false;
        }

        public void UnPause()
        {
            _playing = _paused || _playing;
            _paused = false;
        }
    }
}
