/*
 * Registers this enemy spawn marker with the current mission handler's enemyShadow list on Start.
 */
using UnityEngine;

namespace FPSWeapons
{
    public class ShadowEnemy : MonoBehaviour
    {
        public PoolObjectType shadowType;

        void Start()
        {
            GameController.Instance.currentMissionHandler.refObjects.enemyShadow.Add(this);
        }
    }
}
