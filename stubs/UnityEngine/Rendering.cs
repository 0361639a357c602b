// Stand-in for Unity's rendering types: cameras, renderers, materials, textures and sprites hold their settings; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A new camera is orthographic here, while a camera added in Unity starts in perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public float nearClipPlane { get; set; } = 0.3f;

        public Color backgroundColor { get; set; }

        public RenderTexture targetTexture { get; set; }

        /// <summary>Nothing is drawn here.</summary>
        public void Render() { }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
        }

        public void Release() { }
    }

    public class Sprite : Object
    {
        public Rect textureRect { get; private set; }

        /// <summary>
        /// The texture and pivot are ignored and only the rect is kept, while Unity's sprite draws
        /// from that texture about that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { textureRect = rect };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
        }

        internal Material() { }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        /// <summary>A colour never set reads as white.</summary>
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.white;

        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial { get; set; }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get => _material ?? (_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material());
            set => _material = value;
        }

        /// <summary>
        /// A plain renderer's bounds here are an empty box at the object's position, while Unity
        /// measures the drawn geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// Sized as size times the world scale, ignoring rotation and the sprite itself, unlike
        /// Unity.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public struct Keyframe
    {
        public float time { get; set; }

        public float value { get; set; }

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Evaluated linearly between keys and held flat outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) => _keys = keys.OrderBy(k => k.time).ToArray();

        public Keyframe[] keys => _keys.ToArray();

        public int length => _keys.Length;

        public Keyframe this[int index] => _keys[index];

        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].time)
                {
                    var a = _keys[i - 1];
                    var b = _keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return _keys[_keys.Length - 1].value;
        }
    }
}
