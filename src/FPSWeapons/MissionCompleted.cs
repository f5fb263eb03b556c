/*
 * Shows the mission-complete panel. Start unlocks the next mission in PlayerPrefs when the latest
 * one was played, works out cash and gold from kills and health, shows the unlocked gun and the
 * mission time, pauses the game and logs an event. The watch-video button subscribes a one-shot
 * handler that saves the gun as purchased when the reward completes. The other buttons restore
 * timeScale, log the click and load scene 1 for restart or scene 0 for next and home.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
    public class MissionCompleted : MonoBehaviour
    {
        public Text cashText,goldText,unlockGunText,missionTimeText;
        [SerializeField]
        private InventoryType unlockGun;
        int currentMission;
        int unlockedMission;
        private void Start()
        {
            SetMissionCompleteValue();
            IntegrationManager.Instance.SetEventWithParam("Mission Completed", new Dictionary<string, object>{
                    {"Mission NO.", GameController.Instance.missionNo }
            });
        }
        public void SetMissionCompleteValue()
        {
            // Both values default to 1. Only playing the highest unlocked mission unlocks another:
            // current 3 with unlocked 3 gives 4, while replaying mission 2 with unlocked 4 changes
            // nothing.
            currentMission = PlayerPrefs.GetInt("CurrentMission", 1);
            unlockedMission = PlayerPrefs.GetInt("UnlockedMission", 1);
            print("current mission " + currentMission + "unlockedMission" + unlockedMission);
            if (currentMission >= unlockedMission)
            {
                unlockedMission++;
                PlayerPrefs.SetInt("UnlockedMission", unlockedMission);
            }
            int killed = GameController.Instance.currentMissionHandler.getTotalEnemiesKilled();
            float health = GameController.Instance.playerController.getHealth();
            // Health is truncated before multiplying. Example: 12 kills at 75.6 health give 12 ×
            // 75 = 900 cash and 12 gold.
            int cash = killed * (int)health;
            int gold = killed;
            GameController.Instance.uiController.SetTotalCash(cash);
            GameController.Instance.uiController.SetTotalGold(gold);
            goldText.text = gold.ToString();
            cashText.text = cash.ToString();
            // The gun is the InventoryType whose integer value is currentMission + 2, e.g. mission
            // 1 gives value 3. If no member has that value, ToString shows the number.
            unlockGun = (InventoryType)(currentMission + 2);
            unlockGunText.text = unlockGun.ToString();
            // The timer uses real time since gameStartTime, so the pause does not affect it. For
            // example, 3725 s shows as 01:02:05.
            float missionTime = Time.realtimeSinceStartup - GameController.Instance.gameStartTime;
            System.TimeSpan tempTime = System.TimeSpan.FromSeconds(missionTime);
            missionTimeText.text = string.Format(
     			    "{0:D2}:{1:D2}:{2:D2}", tempTime.Hours, tempTime.Minutes, tempTime.Seconds);
            // The game is paused after display; every button handler sets timeScale back to 1.
            Time.timeScale = 0;
        }

        public void OnWatchVideoClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Subscribes once however often it is clicked; the handler unsubscribes itself after
            // any result.
            IntegrationManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
            IntegrationManager.Instance.OnRewardedVideoCallBack += WatchVideoReward;
            IntegrationManager.Instance.ShowRewardedVideo(RewardType.Gun,unlockGun.GetHashCode());
        }
        private void WatchVideoReward(RewardVideoResults result, RewardType type, int ammount)
        {
            if (result.Equals(RewardVideoResults.Completed))
            {
                // This is the same key InventoryItem.SetDetail reads, so the gun counts as
                // purchased from then on.
                if (type.Equals(RewardType.Gun))
                    PlayerPrefs.SetInt(unlockGun.ToString(), 1);
                IntegrationManager.Instance.SetEventWithParam("Watch Video", new Dictionary<string, object>{
                    {type.ToString(), ammount }
                });
            }
            IntegrationManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
        }
        public void OnRestartButtonClick()
        {
            Time.timeScale = 1;
            IntegrationManager.Instance.OnReplayButton();
            IntegrationManager.Instance.SetEventWithParam("Mission Completed", new Dictionary<string, object>{
                    {"Restart Button Click", GameController.Instance.missionNo }
            });
            GameController.Instance.uiController.LoadLevel(1);
        }

        public void OnNextButtonClick()
        {
            Time.timeScale = 1;
            IntegrationManager.Instance.SetEventWithParam("Mission Completed", new Dictionary<string, object>{
                    {"Next Button Click", GameController.Instance.missionNo }
            });
            // Next goes to scene 0, the same scene as home.
            IntegrationManager.Instance.OnHomeButton();
            GameController.Instance.uiController.LoadLevel(0);
        }

        public void OnHomeButtonClick()
        {
            Time.timeScale = 1;
            IntegrationManager.Instance.OnHomeButton();
            IntegrationManager.Instance.SetEventWithParam("Mission Completed", new Dictionary<string, object>{
                    {"Home Button Click", GameController.Instance.missionNo }
            });
            GameController.Instance.uiController.LoadLevel(0);
        }
    }
}
