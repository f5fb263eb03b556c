/*
 * Drives the on-foot player from the flags on GameController.Instance.playerSettings, which Update
 * reads every frame: fire, reload, aim and jump act whenever they are set, while crouch, grenade
 * and next-gun are set back to false after acting once. Firing casts a ray from fpsCamera, spends
 * a round from the current Weapon and sends OnHit with a Hit to whatever it strikes, and Reload
 * refills that clip from the same Weapon's spare ammo. Jump and Grenade run as coroutines: one
 * moves the transform along a parabola, and the other waits out the fuse and then hits each
 * CharacterHealth in range. Health is kept here between 0 and 100, and OnHit fails the mission
 * when it reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using ThirdPersonCover;
using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// The on-foot player: health, shield, and each frame the buttons that
    /// GameController.playerSettings holds (fire, reload, aim, crouch, jump, grenade, next gun).
    /// </summary>
    public class playercontroller : MonoBehaviour
    {
        public enum DamageType
        {
            Normal,
            MagicMode // Shield on: hits do no damage
        }
        /// <summary>
        /// Read only by OnHit; SetPlayerShield does not change it.
        /// </summary>
        public DamageType damageType;

        /// <summary>
        /// Per-gun state that Fire, Reload and AddAmmo change during play, so each entry also holds
        /// that gun's ammo count.
        /// </summary>
        [System.Serializable]
        public class Weapon
        {
            public InventoryType type;
            public float damage = 25;
            // Seconds between two shots.
            public float fireRate = 0.2f;
            public float range = 50;
            public int clipSize = 10;
            public int clip = 10;
            // Spare rounds that reload takes from.
            public int ammo = 30;
        }
        /// <summary>
        /// One entry per gun, in InventoryType order.
        /// </summary>
        public List<Weapon> weapons;
        /// <summary>
        /// Only colliders on these layers stop the Fire ray.
        /// </summary>
        public LayerMask hitMask;
        [SerializeField]
        private Camera fpsCamera;
        [SerializeField]
        private float aimFieldOfView = 30;
        [SerializeField]
        private float crouchDepth = 0.8f;
        [SerializeField]
        private float jumpHeight = 1.5f;
        [SerializeField]
        private float jumpTime = 0.6f;

        [Header("Grenade")]
        [SerializeField]
        private int grenades = 3;
        [SerializeField]
        private float grenadeDistance = 8;
        [SerializeField]
        private float grenadeFuse = 2;
        [SerializeField]
        private float grenadeRadius = 5;
        [SerializeField]
        private float grenadeDamage = 100;

        private float health = 100;
        private int currentWeapon;
        /// <summary>
        /// The Time.time of the next allowed shot. It is set only when Fire actually spends a
        /// round, so with an empty clip Fire is called again every frame.
        /// </summary>
        private float nextFireTime;
        private float normalFieldOfView;
        private Vector3 standPosition;
        private bool isCrouched;
        private bool isGrounded = true;

        /// <summary>
        /// Snapshots the unaimed field of view and the standing camera position, which aim and
        /// crouch switch back to.
        /// </summary>
        void Start()
        {
            normalFieldOfView = fpsCamera.fieldOfView;
            standPosition = fpsCamera.transform.localPosition;
        }

        void Update()
        {
            GameController.PlayerSettings input = GameController.Instance.playerSettings;
            if ((input.fire1 || input.fire2) && Time.time >= nextFireTime)
            {
                Fire();
            }
            if (input.reload)
            {
                Reload();
            }
            fpsCamera.fieldOfView = input.aim ? aimFieldOfView : normalFieldOfView;
            // Crouch, grenade and weapons are taps: each is cleared once handled.
            if (input.crouch)
            {
                isCrouched = !isCrouched;
                // Toggles rather than holds: with standPosition at height 1.6 and crouchDepth 0.8,
                // the camera goes to 0.8, then back to 1.6 on the next tap.
                fpsCamera.transform.localPosition = isCrouched ? standPosition + Vector3.down * crouchDepth : standPosition;
                input.crouch = false;
            }
            if (input.jump && isGrounded)
            {
                // Jump sets isGrounded to false before its first yield, so a held jump button
                // cannot start a second jump while one is running.
                StartCoroutine(Jump());
            }
            if (input.throwGrenade && grenades > 0)
            {
                grenades--;
                // The blast point is fixed at throw time, grenadeDistance ahead of the player
                // along its forward; no projectile moves.
                StartCoroutine(Grenade(transform.position + transform.forward * grenadeDistance));
                input.throwGrenade = false;
            }
            if (input.weapons)
            {
                NextWeapon();
                input.weapons = false;
            }
        }

        /// <summary>
        /// One round from the clip along the camera's forward; whatever it hits on hitMask gets
        /// OnHit.
        /// </summary>
        void Fire()
        {
            Weapon weapon = weapons[currentWeapon];
            if (weapon.clip <= 0)
            {
                return;
            }
            weapon.clip--;
            nextFireTime = Time.time + weapon.fireRate;
            RaycastHit hit;
            if (Physics.Raycast(new Ray(fpsCamera.transform.position, fpsCamera.transform.forward), out hit, weapon.range, hitMask))
            {
                hit.collider.SendMessage("OnHit", new Hit { Damage = weapon.damage });
            }
        }

        void Reload()
        {
            Weapon weapon = weapons[currentWeapon];
            // Example: clipSize 10, clip 3 and ammo 5 give rounds = min(7, 5) = 5, leaving clip 8
            // and ammo 0.
            int rounds = System.Math.Min(weapon.clipSize - weapon.clip, weapon.ammo);
            weapon.clip += rounds;
            weapon.ammo -= rounds;
        }

        IEnumerator Jump()
        {
            isGrounded = false;
            // Landing returns to this starting height, whatever is below the player by then.
            float groundHeight = transform.position.y;
            for (float t = 0; t < jumpTime; t += Time.deltaTime)
            {
                // A parabola that peaks at jumpHeight halfway through.
                float k = t / jumpTime;
                // At k = 0.5 the rise is 4·h·0.25 = jumpHeight, and at k = 0.25 it is
                // 0.75·jumpHeight.
                transform.position = new Vector3(transform.position.x, groundHeight + 4 * jumpHeight * k * (1 - k), transform.position.z);
                yield return null;
            }
            // The last loop step stops short of k = 1, so the height is snapped back to the ground
            // here.
            transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
            isGrounded = true;
        }

        IEnumerator Grenade(Vector3 point)
        {
            yield return new WaitForSeconds(grenadeFuse);
            // Every CharacterHealth within grenadeRadius of the point takes the full
            // grenadeDamage, with no falloff by distance.
            foreach (CharacterHealth target in FindObjectsOfType<CharacterHealth>())
            {
                if (Vector3.Distance(target.transform.position, point) <= grenadeRadius)
                {
                    target.SendMessage("OnHit", new Hit { Damage = grenadeDamage });
                }
            }
        }

        /// <summary>
        /// Switches to the next gun the inventory shows, wrapping round.
        /// </summary>
        void NextWeapon()
        {
            // Tries the following indices and the current one last: with 6 guns and currentWeapon
            // 4, it checks 5, 0, 1, 2, 3, 4. An index counts as owned when an active inventory
            // item's InventoryType has that value.
            for (int i = 1; i <= weapons.Count; i++)
            {
                int index = (currentWeapon + i) % weapons.Count;
                if (GameController.Instance.inventory.items.Exists(item => item && item.gameObject.activeSelf && item.itemDetail.type.GetHashCode() == index))
                {
                    GameController.Instance.SwitchWeapon(index);
                    return;
                }
            }
        }

        public void SwitchWeapon(int weaponIndex)
        {
            currentWeapon = weaponIndex;
            GameController.Instance.uiController.ChangeIcon(weaponIndex);
        }

        public float getHealth()
        {
            return health;
        }

        /// <summary>
        /// Adds to health, up to 100.
        /// </summary>
        public void SetHealth(float value)
        {
            // Adds the value rather than setting it: health 90 plus 25 gives 100.
            health = Mathf.Clamp(health + value, 0, 100);
        }

        public void OnHit(Hit hit)
        {
            if (damageType.Equals(DamageType.MagicMode))
            {
                return;
            }
            // Example: health 30 hit for 45 gives 0 and calls MissionFailed; each later hit at 0
            // calls it again.
            health = Mathf.Clamp(health - hit.Damage, 0, 100);
            if (health <= 0)
            {
                GameController.Instance.MissionFailed("You are dead");
            }
        }

        public void SetPlayerShield(float time)
        {
            GameController.Instance.uiController.ActivePlayerShield(time);
        }

        public void AddAmmo(float ammount)
        {
            // Only the current gun gets the ammo, and the amount is truncated: 12.9 adds 12.
            weapons[currentWeapon].ammo += (int)ammount;
        }
    }
}
