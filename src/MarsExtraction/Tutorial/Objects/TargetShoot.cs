using MarsExtraction.Objects;
using UnityEngine;

namespace MarsExtraction.Tutorial.Objects
{
    /// <summary>
    /// Group of shooting targets (BreakableObject children) for the weapon stage.
    /// </summary>
    public sealed class TargetShoot : MonoBehaviour
    {
        /// <summary>
        /// True once every target has been shot down.
        /// </summary>
        public bool HasAllShoots
        {
            get
            {
                BreakableObject[] targets = GetComponentsInChildren<BreakableObject>();

                for (int i = 0; i < targets.Length; i++)
                {
                    if (targets[i].health > 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
