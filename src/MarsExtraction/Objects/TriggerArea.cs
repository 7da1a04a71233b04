/*
 * Trigger volume that reacts the first time an object tagged Player enters it. It can show a
 * message, lock some interactive objects and unlock others, and store this position as the
 * player's waypoint. The component then removes itself unless told to stay.
 */
using UnityEngine;

namespace MarsExtraction.Objects
{
    [RequireComponent(typeof(BoxCollider))]
    public sealed class TriggerArea : MonoBehaviour
    {
        [SerializeField]
        private bool _checkpoint;
        [SerializeField]
        private InteractiveObject[] _objectsToLock;
        [SerializeField]
        private InteractiveObject[] _objectsToUnlock;
        [SerializeField]
        private Color _color = Color.green;
        [SerializeField]
        private string _message = string.Empty;
        [SerializeField]
        private bool _destroyAfterTrigger = true;

        private void Start()
        {
            var col = GetComponent<Collider>();

            if (col == null)
            {
                col = gameObject.AddComponent<BoxCollider>();
            }

            // The collider is forced into trigger mode so that entering calls OnTriggerEnter
            // instead of blocking movement.
            col.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                var player = (Player)other.GetComponent(typeof(Player));

                if (_message != string.Empty)
                {
                    player.ShowMessage(_message, true, 2.5f);
                }

                // Lock & Unlock
                int i = 0;
                int l = 0;

                if (_objectsToLock != null)
                {
                    l = _objectsToLock.Length;

                    for (i = 0; i < l; i++)
                    {
                        _objectsToLock[i].SetLocked(true);
                    }
                }

                if (_objectsToUnlock != null)
                {
                    l = _objectsToUnlock.Length;

                    for (i = 0; i < l; i++)
                    {
                        _objectsToUnlock[i].SetLocked(false);
                    }
                }

                // Checkpoint
                if (_checkpoint)
                {
                    // The saved checkpoint is the area's centre, not where the player crossed in.
                    player.Waypoint = transform.position;
                }

                if (_destroyAfterTrigger)
                {
                    // Only this component is destroyed; the collider stays but no longer reacts.
                    Destroy(this);
                }
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = _color;
            // The cube uses localScale as its size, so the gizmo matches the box only when the
            // collider has unit size.
            Gizmos.DrawCube(transform.position, transform.localScale);
        }
    }
}
