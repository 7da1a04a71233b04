namespace Zennetix.Toolbox.VR {
    using OSVR.Unity;
    using UnityEngine;

    /// <summary>
    /// Gère le comportement du composant ClientKit Unity. Le composant ClientKit Unity gère la liaison entre Unity et le framework OSVR.
    /// </summary>
    public sealed class OSVRManager : MonoBehaviour {
        [SerializeField]
        private ClientKit _clientKit;

        /// <summary>
        /// Renvoi la référence du composant ClientKit.
        /// </summary>
        public ClientKit ClientKit {
            get { return _clientKit; }
        }

        private void Awake() {
            // The whole GameObject is removed as soon as it wakes, so Start never runs.
            DestroyImmediate(gameObject);
        }

        private void OnEnabled() {
            DestroyImmediate(gameObject);
        }

        private void Start() {
        }
    }
}
