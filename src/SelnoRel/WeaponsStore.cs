/*
 * Runs the weapon store screen: a carousel of WeaponDetail cards, with the menu character holding
 * the weapon on show. Next and Prev move currentIndex round the list at most once per
 * nextWeaponTime seconds. Each move shows the new card, tells MenuPlayer to equip the matching
 * InventoryType, and sets a flag that Update uses to slide the cards frame by frame. Buying spends
 * cash first, or gold otherwise, through MainMenuController, and selecting saves the index under
 * CurrentGun. Enabling and disabling the object swaps the menu and store backgrounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using FPSWeapons;
namespace SelnoRel{
    public class WeaponsStore : MonoBehaviour
    {

        /// <summary>
        /// Index of the card on show; previousIndex holds the card sliding out. Both index weapons,
        /// and currentIndex is also cast to InventoryType.
        /// </summary>
        public int currentIndex;
        public int previousIndex;
        public List<WeaponDetail> weapons;
        public MenuPlayer menuPlayer;
        [SerializeField] GameObject bgObject;
        [SerializeField] GameObject storeBgObject;
        /// <summary>
        /// Next and Prev are ignored until Time.time reaches this value; each accepted click sets
        /// it nextWeaponTime seconds ahead.
        /// </summary>
        float tempWeaponTime;
        public Transform mainPos;
        public Transform startPos;
        public Transform endPos;
        /// <summary>
        /// Progress from 0 to 1 of the current slide; both slide directions share it, and each
        /// click resets it.
        /// </summary>
        public float tempSpeed;
        public float speed=2f;
        public bool isNextLerp;
        public bool isPrevLerp;
        public GameObject notEnoughPanel;
        public GameObject buyButton;
        [Range(0f, 5f)]
        [SerializeField] float nextWeaponTime=1f;

        void OnEnable()
        {
            bgObject.SetActive(false);
            storeBgObject.SetActive(true);
        }

        void OnDisable()
        {
            bgObject.SetActive(true);
            storeBgObject.SetActive(false);
        }
        // Use this for initialization
        void Start()
        {
            // The saved selection defaults to 0, the first card.
            int gun = PlayerPrefs.GetInt("CurrentGun", 0);
            if (gun >= 0)
            {
                weapons[gun].isSelected = true;
            }
            // Starting at the last index makes the OnNextButtonClick call below wrap round to
            // index 0, so the first card slides in.
            currentIndex = weapons.Count - 1;
            OnNextButtonClick();
            
        }

        void Update()
        {
            if (isNextLerp)
            {
               NextPlayAnimation();
            }
            if (isPrevLerp)
            {
               PrevPlayAnimation();
            }
        }

        public void OnNextButtonClick()
        {
            // Clicks during the cool-down are ignored so that one slide finishes before the next
            // begins; with nextWeaponTime 1 and speed 2, the slide ends after half a second.
            if(Time.time<tempWeaponTime){
                return;
            }
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            tempWeaponTime = Time.time + nextWeaponTime;
            previousIndex = currentIndex;
            currentIndex++;
            // Wraps round from the end: with 5 weapons, index 4 goes to 0.
            if (currentIndex >= weapons.Count)
            {
                currentIndex = 0;
            }
            if (previousIndex >= 0)
            {
                weapons[previousIndex].Hide();
            }
            weapons[currentIndex].Show();
            // Card i is equipped as the InventoryType whose value is i, so the list order must
            // follow the enum.
            menuPlayer.ActiveGun((InventoryType)currentIndex);
            SetBuyAndSelectButton();
            // Update then slides the cards until tempSpeed reaches 1.
            isNextLerp = true;
            tempSpeed = 0;

        }

        public void OnPrevButtonClick()
        {
            if(Time.time<tempWeaponTime){
                return;
            }
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            tempWeaponTime = Time.time + nextWeaponTime;
            previousIndex = currentIndex;
            // Wraps round from the start: with 5 weapons, index 0 becomes 5 and then 4 after the
            // decrement.
            if (currentIndex <= 0)
            {
                currentIndex = weapons.Count;
            } 
            currentIndex--;
            weapons[previousIndex].Hide();
            weapons[currentIndex].Show();
            menuPlayer.ActiveGun((InventoryType)currentIndex);
            isPrevLerp = true;
            SetBuyAndSelectButton();
            tempSpeed = 0;
        }

        public void NextPlayAnimation()
        {
            // Steps by frame time, so a slide lasts 1 / speed seconds at any frame rate.
            tempSpeed += Time.deltaTime* speed;
            // Next brings the new card in from startPos and sends the old card out to endPos; Prev
            // uses the opposite sides.
            weapons[currentIndex].transform.localPosition = Vector3.Lerp(startPos.localPosition, mainPos.localPosition, tempSpeed);
            weapons[previousIndex].transform.localPosition = Vector3.Lerp(mainPos.localPosition, endPos.localPosition, tempSpeed);
            // Both cards reach their targets once tempSpeed reaches 1, because Lerp clamps.
            if (tempSpeed >= 1)
            {
                isNextLerp = false;
                tempSpeed = 0;
            }
        }

        public void PrevPlayAnimation()
        {
            tempSpeed += Time.deltaTime * speed;
            weapons[currentIndex].transform.localPosition = Vector3.Lerp(endPos.localPosition, mainPos.localPosition, tempSpeed);
            // This lerps from the card's current position on each frame, so the card eases out and
            // lands on startPos once tempSpeed reaches 1.
            weapons[previousIndex].transform.localPosition = Vector3.Lerp(weapons[previousIndex].transform.localPosition, startPos.localPosition, tempSpeed);
            if (tempSpeed >= 1)
            {
                isPrevLerp = false;
                tempSpeed = 0;
            }
        }

        public void OnBuyButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Cash is tried first, and gold only when cash falls short, so a weapon affordable
            // both ways is paid for in cash.
            if (MainMenuController.Instance.GetTotalCash() >= weapons[currentIndex].price)
            {
                // This receives a negative amount here and a positive one in WatchVideoReward, so
                // the value acts as an adjustment to the total.
                MainMenuController.Instance.SetTotalCash(-weapons[currentIndex].price);
                IntegrationManager.Instance.SetEventWithParam("Weapon Store", new Dictionary<string, object>() { { "Buy From Cash :", weapons[currentIndex].price } });
                weapons[currentIndex].Purchased();
                SetBuyAndSelectButton();
            }
            else if (MainMenuController.Instance.GetTotalGold() >= weapons[currentIndex].goldPrice)
            {
                MainMenuController.Instance.SetTotalGold(-weapons[currentIndex].goldPrice);
                weapons[currentIndex].Purchased();
                IntegrationManager.Instance.SetEventWithParam("Weapon Store", new Dictionary<string, object>() { { "Buy From Gold :", weapons[currentIndex].goldPrice } });
                SetBuyAndSelectButton();
            }
            else
            {
                notEnoughPanel.SetActive(true);
            }
        }

        public void OnSelectButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Every flag is cleared before one is set, so at most one card in the list is marked
            // as selected.
            for (int i = 0; i < weapons.Count; i++)
            {
                if (weapons[i].isSelected)
                {
                    weapons[i].isSelected = false;
                }
            }
            weapons[currentIndex].Selected();
            // Saves the list index, which Start reads back on the next load.
            PlayerPrefs.SetInt("CurrentGun", currentIndex);
            SetBuyAndSelectButton();
        }

        void SetBuyAndSelectButton()
        {
            if (weapons[currentIndex].isSelected)
            {
            }
            else if (!weapons[currentIndex].isSelected && weapons[currentIndex].isPurchased)
            {
            }

            // The buy button shows only for weapons not yet owned.
            if (weapons[currentIndex].isPurchased)
            {
                buyButton.SetActive(false);
            }
            else
            {
                buyButton.SetActive(true);
            }
        }

        public void OnWatchVideoButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Subscribes once however often it is clicked; WatchVideoReward unsubscribes on any
            // result.
            IntegrationManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
            IntegrationManager.Instance.OnRewardedVideoCallBack += WatchVideoReward;
            // Requests a 100 cash reward; the reward type and amount come back through the
            // callback.
            IntegrationManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
        }

        void WatchVideoReward(RewardVideoResults result, RewardType type, int ammount)
        {
            // Only a completed video pays out; any other result just unsubscribes.
            if (result.Equals(RewardVideoResults.Completed))
            {
                if (type.Equals(RewardType.Gold))
                {
                    MainMenuController.Instance.SetTotalGold(ammount);

                }
                else if (type.Equals(RewardType.Cash))
                {
                    MainMenuController.Instance.SetTotalCash(ammount);
                }
                IntegrationManager.Instance.SetEventWithParam("watch Video", new Dictionary<string, object>{{type.ToString(),ammount}});
            }
            IntegrationManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
        }

        public void PlayButton()
        {
            // Hands over to MainMenuController's mission screen.
            MainMenuController.Instance.OnMissionButtonClick();
        }

    }

}
