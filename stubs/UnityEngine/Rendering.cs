// Stand-in for Unity's cameras, lights, renderers, materials, particles, animation and Canvas (UnityEngine):
// plain state only; nothing is drawn or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
    }

    public class Light : Behaviour { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool _own;

        public Material material
        {
            get
            {
                if (!_own) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); _own = true; }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;

        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Stop(bool withChildren) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => _bools[name] = value;
        /// <summary>
        /// A parameter that was never set gives false here with no message. Unity also returns
        /// false, but it logs a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// This stub always reports success and plays nothing. Unity returns false when the named
        /// animation cannot be played, such as when no clip of that name exists.
        /// </summary>
        public bool Play(string animation) => true;
        public void Stop() { }
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}
