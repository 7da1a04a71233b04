/*
 * Trigger ring that turns its first child toward Target every frame. When the player enters it and
 * the parent's FlyingRingScenario accepts it through Validate, it disables its collider and hides
 * itself half a second later.
 */
using UnityEngine;

namespace MarsExtraction.Tutorial.Objects
{
    public sealed class FlyingRing : MonoBehaviour
    {
        // private fields
        private FlyingRingScenario _flyingGroup;
        private Transform _childTransform;

        // accesor
        public Transform Target { get; set; }

        void Start()
        {
            _childTransform = transform.GetChild(0);
            _flyingGroup = (FlyingRingScenario)transform.parent.GetComponent(typeof(FlyingRingScenario));   
        }

        void Update()
        {
            // Child position minus target position points the child's forward axis along the line
            // from Target through the child.
            _childTransform.rotation = Quaternion.LookRotation(_childTransform.position - Target.position);
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player" && _flyingGroup.Validate(this))
            {
                StartCoroutine(DisableObject());
            }
        }

        private System.Collections.IEnumerator DisableObject()
        {
            BoxCollider collider = (BoxCollider)GetComponent(typeof(BoxCollider));
            // Turning the collider off first stops further trigger entries during the half-second
            // before deactivation.
            collider.enabled = false;
            yield return new WaitForSeconds(.5f);
            gameObject.SetActive(false);
        }
    }
    
}
