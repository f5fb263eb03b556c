using System.Collections.Generic;
using FPSWeapons;
using UnityEngine;

namespace SkyDiver
{
    /// <summary>
    /// The sky-dive start: falls toward its GroundTarget's target and, on arrival, hands the game
    /// back to the on-foot player at the landing place.
    /// </summary>
    public class SkyDiver : MonoBehaviour
    {
        public static SkyDiver Instance;
        public GroundTarget groundTarget;
        [Range(1, 50)]
        public float fallSpeed = 10;
        // Shown on landing.
        public List<GameObject> ActiveOrDeactiveObjs;
        // Turned to the landing place's rotation.
        public List<Transform> RotationObjects;
        // Moved to the landing place.
        public List<Transform> PostionObjects;
        bool isLanded;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (isLanded)
            {
                return;
            }
            Vector3 target = groundTarget.target.position;
            // Constant speed: the step fraction is fallSpeed units over the remaining distance.
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * fallSpeed / Vector3.Distance(transform.position, target));
            if (transform.position == target)
            {
                Land();
            }
        }

        void Land()
        {
            isLanded = true;
            foreach (GameObject obj in ActiveOrDeactiveObjs)
            {
                obj.SetActive(true);
            }
            foreach (Transform obj in PostionObjects)
            {
                obj.position = groundTarget.target.position;
            }
            foreach (Transform obj in RotationObjects)
            {
                obj.rotation = groundTarget.target.rotation;
            }
            GameController.Instance.uiController.SetFPsHud();
            GameController.Instance.currentMissionHandler.StarttMission();
            // Hides the helicopter camera, and this diver with it.
            GameController.Instance.currentMissionHandler.skyDiverMission.skyDiver_Helicopter_Camera.SetActive(false);
        }
    }
}
