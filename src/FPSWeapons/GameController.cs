using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// The game scene's start: runs the MissionHandler of the mission chosen in the menu and is the
    /// one place the other scripts reach the player, the HUD and the inventory through.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        static GameController _instance;
        public static GameController Instance
        {
            get
            {
                if (!_instance)
                {
                    // Looked up lazily, so other scripts can use it from their own Awake.
                    _instance = FindObjectOfType<GameController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The buttons the HUD holds down or taps; UIController writes them and the player reads
        /// them each frame.
        /// </summary>
        [System.Serializable]
        public class PlayerSettings
        {
            public bool fire1;
            public bool fire2;
            public bool jump;
            public bool reload;
            public bool aim;
            public bool crouch;
            public bool throwGrenade;
            public bool weapons;
        }
        public PlayerSettings playerSettings;

        /// <summary>
        /// One handler per mission, mission 1 first; all start hidden.
        /// </summary>
        [SerializeField]
        private List<MissionHandler> missionHandlers;
        public MissionHandler currentMissionHandler;
        public InventorySystem inventory;
        public UIController uiController;
        public playercontroller playerController;
        public MiniMap minMap;
        public GameObject MainFPS;
        public int missionNo;
        public bool isGameOver;
        public float gameStartTime;

        void Awake()
        {
            missionNo = PlayerPrefs.GetInt("CurrentMission", 1);
            currentMissionHandler = missionHandlers[missionNo - 1];
            currentMissionHandler.gameObject.SetActive(true);
        }

        void Start()
        {
            gameStartTime = Time.realtimeSinceStartup;
            currentMissionHandler.StartGame();
        }

        public GameObject getPlayer()
        {
            return playerController.gameObject;
        }

        public void SwitchWeapon(int weaponIndex)
        {
            playerController.SwitchWeapon(weaponIndex);
        }

        /// <summary>
        /// Shows the fail screen once; later calls, and calls after the game is over, do nothing.
        /// </summary>
        public void MissionFailed(string msg)
        {
            if (isGameOver)
            {
                return;
            }
            isGameOver = true;
            uiController.MissionFailed(msg);
        }

        public void MissionCompleted()
        {
            uiController.MissionCompleted();
        }
    }
}
