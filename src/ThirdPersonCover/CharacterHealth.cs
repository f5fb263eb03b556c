/*
 * Regenerates health every frame up to MaxHealth, subtracts hit damage and sends OnDead once
 * health reaches zero.
 */
using UnityEngine;

namespace ThirdPersonCover
{
    public class CharacterHealth : MonoBehaviour
    {
        [Tooltip("Amount of health regenerated per second.")]
        public float Regeneration;
        [Tooltip("Current health of the character."), Range(0, 1000)]
        public float Health = 100;
        [Tooltip("Max health to regenerate to."), Range(0, 1000)]
        public float MaxHealth = 100;

        void LateUpdate()
        {
            // Example: Regeneration 5, deltaTime 0.02 and Health 90 give 90.1. Negative health is
            // raised to 0.
            Health = Mathf.Clamp(Health + Regeneration * Time.deltaTime, 0, MaxHealth);
        }

        public void OnHit(Hit hit)
        {
            Health -= hit.Damage;
            if (Health <= 0)
            {
                SendMessage("OnDead");
            }
        }
    }
}
