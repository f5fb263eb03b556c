/*
 * Shows the mission-failed panel. Enabling it logs an analytics event with the mission number and
 * pauses the game with timeScale 0. Each button restores timeScale, notifies the integration
 * manager, plays a click, logs which button was used and loads scene 0 for home or scene 1 for
 * replay. SetText puts a message on the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
    public class GameFailed : MonoBehaviour
    {
        [SerializeField]
        private string msg;
        [SerializeField]
        private Text msgText;
        private void OnEnable()
        {
            IntegrationManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>{
                    {"Mission NO.", GameController.Instance.missionNo }
            });
            Time.timeScale = 0;
        }
        public void OnHomeButtonClick()
        {
            // timeScale is global and stays set across scene loads, so it is restored before
            // leaving; otherwise the next scene would start paused.
            Time.timeScale = 1;
            IntegrationManager.Instance.OnHomeButton();
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            IntegrationManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>{
                    {"Mission NO.", GameController.Instance.missionNo },{"Home Button Click", 0 }
            });
            GameController.Instance.uiController.LoadLevel(0);
        }


        public void OnReplayButtonClick()
        {
            Time.timeScale = 1;
            IntegrationManager.Instance.OnReplayButton();
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            GameController.Instance.uiController.LoadLevel(1);
            IntegrationManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>{
                    {"Mission NO.", GameController.Instance.missionNo },{"Replay", 0 }
            });
        }
        public void SetText(string _msg)
        {
            msg = _msg;
            msgText.text = msg;
        }
    }
}
