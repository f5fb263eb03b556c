/*
 * Pause menu panel. Enabling it copies music, sound and sensitivity from SoundController into the
 * sliders and freezes game time. Each button restores normal time, writes the sliders back and
 * plays a click, then resumes, returns home to level 0 or replays level 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
    public class Paused : MonoBehaviour
    {

        [SerializeField]
        private Slider musicSlider;
        [SerializeField]
        private Slider soundSlider;
        [SerializeField]
        private Slider sensitivitySlider;

        #region Private Regime
        void OnEnable()
        {
            if (SoundController.Instance)
            {
                musicSlider.value = SoundController.Instance.musicVolume;
                soundSlider.value = SoundController.Instance.soundVolume;
                sensitivitySlider.value = SoundController.Instance.getSensitivity();
            }
            // A time scale of 0 halts time-based movement and timers while the menu is open.
            Time.timeScale = 0;
        }
        /// <summary>
        /// Slider values are written back only here, so changes take effect when a button is
        /// pressed, not while dragging.
        /// </summary>
        private void SetSliderValue()
        {
            if (SoundController.Instance)
            {
                SoundController.Instance.SetSoundVolume(soundSlider.value);
                SoundController.Instance.SetMusicVolume(musicSlider.value);
                SoundController.Instance.SetSensitivity(sensitivitySlider.value);
            }
        }
        #endregion
        #region Button Methods
        public void OnResumeButtonClick()
        {
            // Time scale is global and kept across scene loads, so it returns to 1 before the game
            // resumes or any level loads.
            Time.timeScale = 1;
            SetSliderValue();
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            GameController.Instance.uiController.SetScreen(UIController.MenuScreen.Type.Pause, false);
        }

        public void OnHomeButtonClick()
        {
            Time.timeScale = 1;
            SetSliderValue();
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
			IntegrationManager.Instance.OnHomeButton();
			GameController.Instance.uiController.LoadLevel(0);
        }

        public void OnReplayButtonClick()
        {
            Time.timeScale = 1;
            SetSliderValue();
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);

			IntegrationManager.Instance.OnReplayButton();
			GameController.Instance.uiController.LoadLevel(1);
        }

        #endregion
    }
}
