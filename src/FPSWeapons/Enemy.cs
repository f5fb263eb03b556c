using ThirdPersonCover;
using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// A pooled enemy: its death counts toward the running mission and sends it back to the pool.
    /// </summary>
    public class Enemy : MonoBehaviour
    {
        CharacterHealth health;
        bool isDead;

        /// <summary>
        /// A reused enemy comes back at full health.
        /// </summary>
        void OnEnable()
        {
            if (!health)
            {
                health = GetComponent<CharacterHealth>();
            }
            health.Health = health.MaxHealth;
            isDead = false;
        }

        /// <summary>
        /// Sent by CharacterHealth on every hit at or below zero health; only the first counts.
        /// </summary>
        void OnDead()
        {
            if (isDead)
            {
                return;
            }
            isDead = true;
            GameController.Instance.currentMissionHandler.EnemyKilled();
            transform.SetParent(PoolingManager.Instance.transform);
            gameObject.SetActive(false);
        }
    }
}
