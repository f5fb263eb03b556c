/*
 * One weapon card in the store. It holds a cash price, a gold price and six stat ratings from 0 to
 * 100. It shows each rating as a bar fill and hides the bar group of any rating except damage that
 * is 0. Ownership is stored in PlayerPrefs under the weapon type's name, where 1 means owned.
 * Start marks default weapons as owned, and SetDetail rereads that key each time, so Show,
 * Purchased and Selected all refresh the price label through it.
 */
using UnityEngine;
using UnityEngine.UI;
using FPSWeapons;

namespace SelnoRel{
    public class WeaponDetail : MonoBehaviour
    {
        /// <summary>
        /// The type's name is both the displayed name and the PlayerPrefs key for ownership, so
        /// changing an enum name loses the saved purchase under the old key.
        /// </summary>
        [SerializeField] InventoryType type;
        /// <summary>
        /// Cash and gold are alternative prices; WeaponsStore tries cash first and falls back to
        /// gold.
        /// </summary>
        public int price;
        public int goldPrice;
        [SerializeField]
        [Range(0, 100)]
        int damage;
        [Range(0, 100)]
        [SerializeField]
        int fireRate;
        [Range(0, 100)]
        [SerializeField]
        int accuracy;
        [Range(0, 100)]
        [SerializeField]
        int ammo;
        [Range(0, 100)]
        [SerializeField]
        int zoom;
        [Range(0, 100)]
        [SerializeField]
        int range;

        [SerializeField] Text nameText;
        [SerializeField] Text priceText;
        [SerializeField] Image damageFiller;
        [SerializeField] Image fireRateFiller;
        [SerializeField] Image accuracyFiller;
        [SerializeField] Image ammoFiller;
        [SerializeField] Image zoomFiller;
        [SerializeField] Image rangeFiller;

        /// <summary>
        /// SetDetail refreshes this from PlayerPrefs, and WeaponsStore reads it to show or hide the
        /// buy button.
        /// </summary>
        public bool isPurchased;
        public bool isDefault;
        public bool isSelected;
        // Use this for initialization
        void Start()
        {
            
            if (isDefault)
            {
                PlayerPrefs.SetInt(type.ToString(), 1);
            }
            SetDetail();
        }

        public void SetDetail()
        {
            HideProperties();
            // Only the value 1 counts as owned; a missing key reads as 0.
            if (PlayerPrefs.GetInt(type.ToString(), 0).Equals(1))
            {
                priceText.text = "Purchased";
                isPurchased = true;
            }
            else
            {
                isPurchased = false;
                priceText.text = price.ToString() + " $   |   " + goldPrice.ToString() + "Gold";
            }
            // Dividing by 100f gives a float fill from 0 to 1, so a rating of 75 fills three
            // quarters of the bar, whereas integer division would give 0 for any value below 100.
            damageFiller.fillAmount = damage / 100f;
            fireRateFiller.fillAmount = fireRate / 100f;
            accuracyFiller.fillAmount = accuracy / 100f;
            ammoFiller.fillAmount = ammo / 100f;
            zoomFiller.fillAmount = zoom / 100f;
            rangeFiller.fillAmount = range / 100f;
            nameText.text = type.ToString();
        }

        public void Show()
        {
            SetDetail();
        }

        void HideProperties()
        {
            // A rating below 1 hides the filler's grandparent, two levels up, so the whole group
            // around the bar disappears; damage has no such check and always shows.
            if (fireRate < 1)
            {
                fireRateFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                fireRateFiller.transform.parent.parent.gameObject.SetActive(true);
            }
            if (accuracy < 1)
            {
                accuracyFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                accuracyFiller.transform.parent.parent.gameObject.SetActive(true);
            }
            if (ammo < 1)
            {
                ammoFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                ammoFiller.transform.parent.parent.gameObject.SetActive(true);
            }
            if (zoom < 1)
            {
                zoomFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                zoomFiller.transform.parent.parent.gameObject.SetActive(true);
            }
            if (range < 1)
            {
                rangeFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                rangeFiller.transform.parent.parent.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            
        }

        public void Purchased()
        {
             PlayerPrefs.SetInt(type.ToString(), 1);
             // Reports the purchase to IntegrationManager with the type's integer value and its
             // name.
             IntegrationManager.Instance.SetEventWithParam("Weapon Store", new System.Collections.Generic.Dictionary<string, object>(){{"Buy Weapon",type.GetHashCode()},{type.ToString(), 1}});
             SetDetail();
        }

        public void Selected()
        {
            // This only sets the flag; WeaponsStore clears the other cards' flags first and saves
            // the choice to PlayerPrefs.
            isSelected = true;
            SetDetail();
        }
    }
}
