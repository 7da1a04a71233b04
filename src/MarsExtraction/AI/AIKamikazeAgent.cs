using UnityEngine;

namespace MarsExtraction.AI
{
    public sealed class AIKamikazeAgent : AIFlyingAgent
    {
        [SerializeField, Header("Kamikaze Settings")]
        private int _damages = 10;

        /// <summary>
        /// Attack just steers into the player; the damage comes from the collision.
        /// </summary>
        protected override void Attack()
        {
            m_agent.destination = m_target.position;
        }

        protected override void OnCollisionEnter(Collision collision)
        {
            // On touching the player it deals its own damage in place of the base collision damage,
            // and then destroys itself: shield 0 and power 10, so 100 damage always kills it.
            if (collision.collider.tag == "Player")
            {
                var player = collision.collider.GetComponent(typeof(Player)) as Player;

                if(player != null)
                {
                    player.SetDamages(_damages);
                }

                Enemy enemy = (Enemy)GetComponent(typeof(Enemy));
                      enemy.power  = 10;
                      enemy.shield = 0;
                      enemy.SetDamages(100);
            }
            else
            {
                base.OnCollisionEnter(collision);
            }
        }
    }
}
