/*
 * Flying agent whose head gets a full look rotation toward the player's collider centre instead of
 * keeping its current roll.
 */
using UnityEngine;

namespace MarsExtraction.AI
{
    public class AIFlyingAgent : AIMoveableAgent
    {
        protected override void LookPlayer()
        {
            m_headTransform.rotation = Quaternion.LookRotation(m_targetCollider.bounds.center - m_headTransform.position);
        }
    }
}
