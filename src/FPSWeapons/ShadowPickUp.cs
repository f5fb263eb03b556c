/*
 * Registers this pickup marker and its type with the mission handler on Start.
 */
using UnityEngine;

namespace FPSWeapons
{
    public class ShadowPickUp : MonoBehaviour
    {
        public InventoryType PickUpType;

        void Start()
        {
            GameController.Instance.currentMissionHandler.shadowPickUp.Add(this);
        }
    }
}
