/*
 * Acts as a pooled pickup. ShowPickUp resets the object, caches both colliders and turns on the
 * model whose type matches. Picked disables the colliders, adds the amount to the inventory, plays
 * the UI icon animation and advances a pick mission when the type fits, then starts Scale. Scale
 * shrinks the object over half a second, then parents it under the pooling manager and deactivates
 * it. ShowPickUp must have run before Picked, because it fills the collider fields and
 * currentPickUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    public class ExtraPickUp : MonoBehaviour
    {
        [System.Serializable]
        public class PickUp
        {
            [SerializeField]
            private string name;
            public InventoryType type;
            public GameObject pickupObject;
            /// <summary>
            /// This amount is added to the matching inventory slot when picked.
            /// </summary>
            public float ammount;
        }

        public PickUp currentPickUp;
        public List<PickUp> pickups;
        public GameObject particle;
        float tempTime;
        BoxCollider boxCollider;
        CapsuleCollider capsuleCollider;
        /// <summary>
        /// Every matching entry with a model is shown, and the last match becomes currentPickUp. If
        /// nothing matches, currentPickUp keeps its previous value.
        /// </summary>
        public void ShowPickUp(InventoryType _type)
        {
            ResetObject();
            for (int i = 0; i < pickups.Count; i++)
            {
                if (pickups[i].type.Equals(_type) && pickups[i].pickupObject)
                {
                    currentPickUp = pickups[i];
                    pickups[i].pickupObject.SetActive(true);
                }
            }
        }

        public void Picked()
        {
            // A picker disables only the collider it touched; both go off so the other one cannot
            // pick the shrinking pickup a second time.
            boxCollider.enabled = false;
            capsuleCollider.enabled = false;
            GameController.Instance.inventory.AddPickUpItem(currentPickUp.type, currentPickUp.ammount);
            // The icon flies from screen centre to the inventory animation's start point, and the
            // type is passed as its enum integer value.
            GameController.Instance.uiController.IconAnimation(new Vector3(Screen.width / 2,Screen.height / 2,0),GameController.Instance.inventory.ivAnimation.startPos.position,currentPickUp.type.GetHashCode());
            switch (GameController.Instance.currentMissionHandler.currentMissionType)
            {
                case MissionHandler.MissionType.PickHealth:
                    {
                        if (currentPickUp.type.Equals(InventoryType.Health))
                        {
                            GameController.Instance.currentMissionHandler.NextMission();
                        }
                    }
                    break;
                case MissionHandler.MissionType.PickShield:
                    {
                        if (currentPickUp.type.Equals(InventoryType.Shield))
                        {
                            GameController.Instance.currentMissionHandler.NextMission();
                        }
                    }
                    break;
                case MissionHandler.MissionType.PickWeapon:
                    {
                        // Any type other than Health, Shield and Ammo counts as a weapon pick.
                        if (!currentPickUp.type.Equals(InventoryType.Health) && !currentPickUp.type.Equals(InventoryType.Shield) && !currentPickUp.type.Equals(InventoryType.Ammo))
                        {
                            GameController.Instance.currentMissionHandler.NextMission();
                        }
                    }
                    break;
                default:
                    break;
            }
            // tempTime is cleared so the shrink starts again from full size.
            tempTime = 0;
            StopCoroutine(Scale());
            StartCoroutine(Scale());
        }

        private IEnumerator Scale()
        {
                tempTime += Time.deltaTime;
                // Scale is one minus twice the elapsed time, so the shrink takes 0.5 s. For
                // example, tempTime 0.25 gives scale 0.5. Once Lerp clamps at zero, the else
                // branch returns the object to the pool.
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, tempTime * 2);
            yield return null;
            if (!transform.localScale.Equals(Vector3.zero))
            {
                StopCoroutine(Scale());
                StartCoroutine(Scale());
            }
            else
            {
                currentPickUp.pickupObject.SetActive(false);
                transform.SetParent(PoolingManager.Instance.transform);
                gameObject.SetActive(false);
                StopCoroutine(Scale());
            }
        }
        /// <summary>
        /// Both a BoxCollider and a CapsuleCollider must be on this object. The object is also
        /// moved to the scene root and set back to full size for reuse.
        /// </summary>
        void ResetObject()
        {
            gameObject.SetActive(true);
            transform.parent = null;
            if (!boxCollider)
                boxCollider = gameObject.GetComponent<BoxCollider>();
            if (!capsuleCollider)
                capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
            boxCollider.enabled = true;
            capsuleCollider.enabled = true;
            transform.localScale = Vector3.one;
        }

    }
}
