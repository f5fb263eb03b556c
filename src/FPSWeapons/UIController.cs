/*
 * Drives the in-game HUD and menus. Awake registers this object and the inventory panel with
 * GameController, so it must run before code that reads them. On-screen buttons write input flags
 * into the player settings, and SetScreen shows or hides menu entries by type. Two self-restarting
 * coroutines animate the weapon icon and count down the shield. Mission popups relay their Yes and
 * No buttons through events that MissionHandler subscribes to, and cash and gold totals live in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// Input flags set by the on-screen buttons are written into this settings object, taken
        /// from GameController in Awake.
        /// </summary>
        private GameController.PlayerSettings playerSettings;

        /// <summary>
        /// The menu screen. it contains all needed cenes
        /// </summary>
        public List<MenuScreen> menuScreens;
        /// <summary>
        /// The iv system.
        /// </summary>
        private InventorySystem ivSystem;
        /// <summary>
        /// One menu entry; several entries may share a type, and SetScreen switches all of them
        /// together.
        /// </summary>
        [Serializable]
        public class MenuScreen
        {
            public string screenName;
            public GameObject screen;
            //Menu Type.
            public enum Type
            {
                FPSHUD,         // 0
                SkyDiverHUD,    // 1
                Pause,          // 2
                GameComplete,   // 3
                GameFail,       // 4
                InventoryPanel, // 5
            }
            public MenuScreen.Type screenType;
        }
        [SerializeField]
        private Loading loading;

        [Range(0.1f, 10)]
        [SerializeField]
        private float IconSpeed = 2f;
        [SerializeField]
        private List<Sprite> iconSprites;
        [SerializeField]
        private Image iconImage;
        /// <summary>
        /// Index of the icon shown; 0 counts as no weapon in hand for the weapon indicator.
        /// </summary>
        private int currentIconIndex = 0;
        private Vector3 startPos;
        private Vector3 endPos;
        private float animTempTime;
        /// <summary>
        /// Icon saved at the start of a fly animation and restored when it ends.
        /// </summary>
        private int tempIconIndex;
        /// <summary>
        /// Resting position of the icon, captured in Start and returned to after each animation.
        /// </summary>
        private Vector3 tempPosition;
        private bool isIconAnimating;
        [SerializeField]
        private GameObject weaponIndicator; // Show when no weapon in hand

        // Game Over Variables
        [SerializeField]
        private GameFailed missionFailed;
        [SerializeField]
        private MissionCompleted missionCompleted;

        // Level Demand Variables
        [SerializeField]
        private Text killCountText;

        // Shield
        [SerializeField]
        private Text shieldTime;
        /// <summary>
        /// Shield length in seconds; a shield picked while one is running adds its time here.
        /// </summary>
        private float maxShieldTime;
        private float currentTime;
        private bool isShieldON;

        [Serializable]
        class CustomClass
        {
            public GameObject mainObj;
            public Text titleText;
            public Text buttonText;
            public List<GameObject> missionTypes;

        }
        [SerializeField]
        private CustomClass customPopup;
        /// <summary>
        /// MissionHandler subscribes to the Yes event before each popup and removes itself when
        /// called.
        /// </summary>
        public delegate void CustomPopUpEvent();
        public event CustomPopUpEvent CustomPopUpEventYes;
        public event CustomPopUpEvent CustomPopUpEventNO;
        void Awake()
        {
            GameController.Instance.uiController = this;
            playerSettings = GameController.Instance.playerSettings;

            for (int i = 0; i < menuScreens.Count; i++)
            {
                // If more than one entry is an InventoryPanel with a screen, the last one becomes
                // the inventory.
                if (menuScreens[i].screen && menuScreens[i].screenType.Equals(MenuScreen.Type.InventoryPanel))
                {
                    ivSystem = menuScreens[i].screen.GetComponent<InventorySystem>();
                    GameController.Instance.inventory = ivSystem;
                }
            }
            SoundController.Instance.PlayMusic(SoundController.SoundType.GamePlay);
			IntegrationManager.Instance.HideBanner();
        }
		void Start()
        {
            tempPosition = iconImage.transform.position;
			IntegrationManager.Instance.SetCanvas(gameObject);
        }

        public void OnGrenadeButton(bool isClick)
        {
            playerSettings.throwGrenade = isClick;
        }

        public void OnCrouchButton()
        {
            playerSettings.crouch = true;
        }

        public void OnAimButton()
        {
            // Toggles on each press, unlike the other buttons, which set a held state or a one-way
            // flag.
            playerSettings.aim = !playerSettings.aim;
        }

        public void OnFire1Button(bool isClick)
        {
            playerSettings.fire1 = isClick;
        }

        public void OnFire2Button(bool isClick)
        {
            playerSettings.fire2 = isClick;
        }

        public void OnJumpButton(bool isClick)
        {
            playerSettings.jump = isClick;
        }

        public void OnReloadButton(bool isClick)
        {
            playerSettings.reload = isClick;
        }

        public void OnWeaponsButton()
        {
            playerSettings.weapons = true;
        }
        public void SwitchWeapon(int weaponIndex)
        {
            // Switches weapon through GameController, then plays the inventory panel animation.
            GameController.Instance.SwitchWeapon(weaponIndex);
            OnInventoryButtonClick();
        }

        // On pause button show paused screen
        public void OnPausedButtonClick()
        {
			IntegrationManager.Instance.OnGamePause();
			SetScreen(MenuScreen.Type.Pause, true);
        }

        public void SetScreen(MenuScreen.Type _type, bool isActive)
        {
            // Plays the click sound on every call, so SetFPsHud and SetSkyDiverHud each play it
            // twice.
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            for (int i = 0; i < menuScreens.Count; i++)
            {
                if (menuScreens[i].screenType.Equals(_type) && menuScreens[i].screen)
                {
                    menuScreens[i].screen.SetActive(isActive);
                }
            }
        }

        public void OnInventoryButtonClick()
        {
            ivSystem.PlayAnimation();
        }
        public void SetFPsHud()
        {
            SetScreen(MenuScreen.Type.FPSHUD, true);
            SetScreen(MenuScreen.Type.SkyDiverHUD, false);
        }
        public void SetSkyDiverHud()
        {
            SetScreen(MenuScreen.Type.FPSHUD, false);
            SetScreen(MenuScreen.Type.SkyDiverHUD, true);
        }

        // Load Level according to level index
        public void LoadLevel(int index)
        {
            // The loading screen is shown before the load starts; the pause menu passes 0 for home
            // and 1 for replay.
            loading.gameObject.SetActive(true);
            loading.Level(index);
        }


        //Change Icon on the base of icon index
        public void ChangeIcon(int index)
        {
            // A missing sprite at index leaves the current icon unchanged; the weapon indicator is
            // checked either way.
            if (iconSprites[index])
            {
                currentIconIndex = index;
                iconImage.sprite = iconSprites[index];
            }
            HideWeaponIndicator();
        }
        // Icon Animate According to point
        public void IconAnimation(Vector3 startPos, Vector3 targetPos, int index)
        {
            // Shows the icon and flies it from startPos to targetPos with the sprite at index;
            // AnimateIcon puts the earlier icon back at the end.
            iconImage.gameObject.SetActive(true);
            // A pick while the icon still flies keeps the icon saved before the first one.
            if (!isIconAnimating)
                tempIconIndex = currentIconIndex;
            isIconAnimating = true;
            this.startPos = startPos;
            endPos = targetPos;
            animTempTime = 0;
            ChangeIcon(index);
            // Stopping by name before restarting makes a new pick restart the flight from startPos
            // rather than run a second copy.
            StopCoroutine("AnimateIcon");
            StartCoroutine("AnimateIcon");
        }

        /// <summary>
        /// Moves the icon one step per frame and restarts itself until done; with IconSpeed 2 the
        /// flight lasts about half a second of game time.
        /// </summary>
        IEnumerator AnimateIcon()
        {

            animTempTime += Time.deltaTime;
            iconImage.transform.position = Vector3.Lerp(startPos, endPos, animTempTime * IconSpeed);
            yield return null;
            // The lerp reaches endPos once animTempTime * IconSpeed is 1 or more, because Lerp
            // clamps t.
            if (animTempTime * IconSpeed < 1)
            {
                StopCoroutine("AnimateIcon");
                StartCoroutine("AnimateIcon");
            }
            else
            {
                // Snaps the icon back to its rest position and restores the icon saved in
                // IconAnimation.
                iconImage.transform.position = tempPosition;
                ChangeIcon(tempIconIndex);
                isIconAnimating = false;
                StopCoroutine(AnimateIcon());
            }
        }
        public void ShowWeaponIndicator()
        {
            // The indicator shows only while icon 0 is selected; HideWeaponIndicator removes it
            // once another icon is chosen.
            if (currentIconIndex < 1 && weaponIndicator && !weaponIndicator.activeInHierarchy)
            {
                weaponIndicator.SetActive(true);
            }
        }
        void HideWeaponIndicator()
        {
            if (currentIconIndex > 0 && weaponIndicator && weaponIndicator.activeInHierarchy)
            {
                weaponIndicator.SetActive(false);
            }
        }

        public int GetTotalCash()
        {
            // A missing key reads as 100 cash.
            return PlayerPrefs.GetInt("TotalCash", 100);
        }

        public void SetTotalCash(int cash)
        {
            // Adds to the stored total: with no saved value, SetTotalCash(50) stores 150, and a
            // negative amount subtracts.
            int amount = GetTotalCash() + cash;
            PlayerPrefs.SetInt("TotalCash", amount);
        }

        public int GetTotalGold()
        {
            // A missing key reads as 10 gold.
            return PlayerPrefs.GetInt("TotalGold", 10);
        }

        public void SetTotalGold(int gold)
        {
            int amount = GetTotalGold() + gold;
            PlayerPrefs.SetInt("TotalGold", amount);
        }

        //MissionFailed on mission failed show popup with required msg
        //msg = mission failed reason
        public void MissionFailed(string msg)
        {
            // Reports the failure to IntegrationManager, then shows the fail screen with msg as
            // its text.
            IntegrationManager.Instance.OnGameFailed();
            missionFailed.SetText(msg);
            missionFailed.gameObject.SetActive(true);
        }
        //MissionSuccessfull on mission successfull show popup
        public void MissionCompleted()
        {
            IntegrationManager.Instance.OnGameCompleted();
            missionCompleted.gameObject.SetActive(true);
        }

        //Kill Count
        public void ShowKillCount(int killed, int max)
        {
            // Both counts pad to two digits, so 3 of 10 shows "03 / 10"; without a text object
            // nothing happens.
            if (killCountText)
            {
                killCountText.text = killed.ToString("00") + " / " + max.ToString("00");
            }
            else
            {
                return;
            }
            // The panel hides when the counts match, which covers a finished mission and the 0 / 0
            // shown while no enemy mission runs.
            if (killed.Equals(max))
            {
                killCountText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                killCountText.transform.parent.gameObject.SetActive(true);
            }
        }
        // Shield
        public void ActivePlayerShield(float time)
        {
            // While a shield runs, new time extends it: a 30-second shield that is 10 seconds in,
            // plus 20 more, gives maxShieldTime 50 and 40 seconds left. Otherwise the player
            // switches to MagicMode damage and the countdown starts from zero. The inventory
            // animation plays in both cases.
            if (isShieldON)
            {
                maxShieldTime += time;
            }
            else
            {
                GameController.Instance.playerController.damageType = playercontroller.DamageType.MagicMode;
                maxShieldTime = time;
                isShieldON = true;
                currentTime = 0;
                shieldTime.transform.parent.gameObject.SetActive(true);
                StopCoroutine(ShieldTime());
                StartCoroutine(ShieldTime());
            }
            OnInventoryButtonClick();
        }
        IEnumerator ShieldTime()
        {
            // Ticks once per frame and shows the remaining time as minutes and seconds, so 75.4
            // seconds left reads "01 : 15". Once currentTime reaches maxShieldTime, the player
            // returns to Normal damage and the timer hides.
            yield return null;
            currentTime += Time.deltaTime;
            TimeSpan mytime = TimeSpan.FromSeconds(maxShieldTime - currentTime);
            shieldTime.text = mytime.Minutes.ToString("00") + " : " + mytime.Seconds.ToString("00");
            if (currentTime < maxShieldTime)
            {
                StopCoroutine(ShieldTime());
                StartCoroutine(ShieldTime());
            }
            else
            {
                isShieldON = false;
                GameController.Instance.playerController.damageType = playercontroller.DamageType.Normal;
                shieldTime.transform.parent.gameObject.SetActive(false);
                StopCoroutine(ShieldTime());
            }
        }

        // Custom PopUp
        public void ShowCustomPopUp(string title, int index, string buttonTitle)
        {

            // Hides every mission icon, then shows only missionTypes[index], so index must be
            // within that list.
            customPopup.mainObj.SetActive(true);
            foreach (GameObject item in customPopup.missionTypes)
            {
                if (item.activeInHierarchy)
                {
                    item.SetActive(false);
                }
            }
            customPopup.titleText.text = title;
            customPopup.buttonText.text = buttonTitle;
            customPopup.missionTypes[index].SetActive(true);
        }
        public void CutomPopUpYesButtonClick()
        {
            // Invokes the subscribers directly, so a handler must be subscribed before the popup's
            // Yes button is pressed; the popup hides after they run.
            CustomPopUpEventYes();
            customPopup.mainObj.SetActive(false);
        }
        public void CutomPopUpNOButtonClick()
        {
            // The No event has the same requirement, and the popup stays shown afterwards.
            CustomPopUpEventNO();
        }
        public GameObject getCustomPopUp()
        {
            return customPopup.mainObj;
        }
    }
}
