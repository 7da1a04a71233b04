/*
 * Scrolls a material's _MainTex offset by elapsed time times scrollSpeed each frame. With no
 * material assigned, Start takes the renderer's shared material, which changes every renderer
 * using it, or the renderer's own instance when useSharedMaterial is false.
 */
namespace UnityToolbox.Utils {
    using UnityEngine;

    /// <summary>
    /// Simple material UV Scroller script.
    /// </summary>
    public sealed class UVScroller : MonoBehaviour {
        public Material material;
        public Vector2 scrollSpeed = new Vector2(0.5f, 0.5f);
        public bool useSharedMaterial = true;

        private Vector2 _offset = Vector2.zero;
        private float _elapsedTime;

        private void Start() {
            if (material == null) {
                Renderer rdr = (Renderer)GetComponent(typeof(Renderer));
                material = useSharedMaterial ? rdr.sharedMaterial : rdr.material;
            }
        }

        private void Update() {
            _elapsedTime += Time.deltaTime;

            _offset.x = _elapsedTime * scrollSpeed.x;
            _offset.y = _elapsedTime * scrollSpeed.y;

            material.SetTextureOffset("_MainTex", _offset);
        }
    }
}
