/*
 * Represents one inventory slot for an InventoryType. It keeps a purchase flag saved in
 * PlayerPrefs under the type's name, plus an amount shown in titleText. The consume methods pass
 * the amount to the player through GameController, clear it, hide the slot and play the inventory
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
    public class InventoryItem : MonoBehaviour
    {
        [System.Serializable]
        public class Detail
        {
            public Text titleText;
            public InventoryType type;
            public bool isPurchased;
            public bool isPicked;
            public float ammount;
        }
        public Detail itemDetail;

        void Start()
        {

        }

        public bool IsPurchased()
        {
            return itemDetail.isPurchased;
        }

        /// <summary>
        /// The key is the enum name, and only a stored 1 counts as purchased. A missing key or any
        /// other value means not purchased.
        /// </summary>
        public void SetDetail()
        {
            if (PlayerPrefs.GetInt(itemDetail.type.ToString(), 0).Equals(1))
            {
                itemDetail.isPurchased = true;
            }
            else
            {
                itemDetail.isPurchased = false;
            }
        }
        //make is purchased
        public void Purchased()
        {
            PlayerPrefs.SetInt(itemDetail.type.ToString(), 1);
            itemDetail.isPurchased = true;
        }


        /// <summary>
        /// The weapon is chosen by the type's enum integer value. For a slot that is not purchased,
        /// the decrement happens on a local copy, so the stored amount is unchanged. The slot hides
        /// only when the truncated amount is 1 or less (1.8 → 1 → 0 hides; 3 → 2 stays).
        /// </summary>
        public void ChangeWeapon()
        {
            GameController.Instance.uiController.SwitchWeapon(itemDetail.type.GetHashCode());
            if (!IsPurchased())
            {
                int temp = (int)itemDetail.ammount;
                temp--;
                if (temp <= 0)
                    gameObject.SetActive(false);
            }
        }

        public void AddPlayerHealth()
        {
            // temp is the room left below 100 health. Example: health 70 and amount 50 give temp
            // 30, which is passed to SetHealth, leaving 20 in the slot. If temp is larger, the
            // whole amount is passed and the slot hides. If they are equal, the amount drops to 0
            // but the slot stays visible.
            float temp = 100 - GameController.Instance.playerController.getHealth();
            if(temp > itemDetail.ammount)
            {
                GameController.Instance.playerController.SetHealth(itemDetail.ammount);
                itemDetail.ammount = 0;
                gameObject.SetActive(false);
            }
            else
            {
                GameController.Instance.playerController.SetHealth(temp);
                itemDetail.ammount = itemDetail.ammount - temp;
            }
            UpdateAmmount();
            GameController.Instance.inventory.PlayAnimation();
        }
        public void UpdateAmmount()
        {
            if (itemDetail.titleText)
            {
                string msg = string.Empty;
                if (itemDetail.type.Equals(InventoryType.Ammo))
                {
                    // The "00" format pads to two digits and rounds: 5 shows as 05, 12.6 as 13.
                    msg = "Ammo :+" + itemDetail.ammount.ToString("00");
                }
                else if (itemDetail.type.Equals(InventoryType.Health))
                {
                    msg = "Health :+" + itemDetail.ammount.ToString("00");
                }
                else if (itemDetail.type.Equals(InventoryType.Shield))
                {
                    msg = "Shield Time :" + itemDetail.ammount.ToString("00");
                }
                else
                    msg = itemDetail.type.ToString();
                itemDetail.titleText.text = msg;
            }
        }

        /// <summary>
        /// The whole amount goes to the player in one go, unlike health, which is capped.
        /// </summary>
        public void AddAmmoClip()
        {
            GameController.Instance.playerController.AddAmmo(itemDetail.ammount);
            itemDetail.ammount = 0;
            gameObject.SetActive(false);
            GameController.Instance.inventory.PlayAnimation();
        }
        public void ApplyArmourShield()
        {
            GameController.Instance.playerController.SetPlayerShield(itemDetail.ammount);
            itemDetail.ammount = 0;
            gameObject.SetActive(false);
            GameController.Instance.inventory.PlayAnimation();
        }
    }
}
