/*
 * Runs the level as an ordered list of missions, one at a time. NextMission starts a coroutine
 * that waits 1.5 seconds, takes the mission at currentIndex, advances the index and shows a popup.
 * The matching handler is subscribed to the popup's Yes event and removes itself when it runs.
 * Pickup handlers swap the nearest fitting marker for a pooled pickup, and enemy handlers spawn
 * soldiers in waves or by helicopter drop. EnemyKilled counts kills against maxEnemies and calls
 * NextMission when the target is met, while the marker lists are filled by ShadowEnemy and
 * ShadowPickUp as their objects start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    public class MissionHandler : MonoBehaviour
    {
        /// <summary>
        /// Scene references for enemy missions: the spawn markers, the aircraft route and the caps
        /// on spawned enemies.
        /// </summary>
        [System.Serializable]
        public class Reference
        {
            // Start Position For Mission
            public Transform startPos;
            public List<ShadowEnemy> enemyShadow;
            public AirCraft aircraft;
            /// <summary>
            /// The max enemies.
            /// </summary>
            public int maxEnemies = 3;
            /// <summary>
            /// Cap on wave enemies alive at once in EnemyWaves; HelicopterEnemy also uses it as
            /// both the kill target and the number of soldiers dropped.
            /// </summary>
            public int maxWaveEnemies = 2;
            /// <summary>
            /// EnemyWaves spawns only at markers within this distance of the player, so distant
            /// markers wait until the player comes near.
            /// </summary>
            public float maxPlayerDistance = 10f;
        }

        /// <summary>
        /// Route and speed for the troop helicopter; DropSoldiers writes these into metaData before
        /// handing it to the pooled aircraft.
        /// </summary>
        [System.Serializable]
        public class AirCraft
        {
            public Transform startAirbase;
            public Transform endAirbase;
            public CurrentAirCraft metaData;
            public float speed = 10f;
        }
        /// <summary>
        /// When isSkyDiverMission is set, StartGame switches to the helicopter camera and its own
        /// minimap layers instead of starting the first mission.
        /// </summary>
        [System.Serializable]
        public class SkyDiverMission
        {
            public bool isSkyDiverMission;
            public Transform heliTargetPoint;
            public GameObject skyDiver_Helicopter_Camera;
            public LayerMask minMapLayers;
        }
        public Reference refObjects;
        /// <summary>
        /// The killed enemies.
        /// </summary>
        private int killedEnemies;
        /// <summary>
        /// Counts kills across all missions; unlike killedEnemies, no method here resets it.
        /// </summary>
        private int totalKilledEnemies;
        /// <summary>
        /// Kill target of the running enemy mission; zero means no enemy mission is running, which
        /// EnemyKilled uses to ignore kills.
        /// </summary>
        private int maxEnemies;
        /// <summary>
        /// Enemies spawned by EnemyWaves and not yet killed; EnemyKilled lowers it, and the wave
        /// cap is compared against it.
        /// </summary>
        private int alertEnemies;
        public SkyDiverMission skyDiverMission;
        public LayerMask minMapLayers;
        // All Mission LIst 
        public enum MissionType
        {
            PickWeapon, // 0
            PickHealth,  // 1
            PickShield,  // 2
            HeliEnemy,     // 3
            SimpleEnemy,       // 4
            GameOver            // 5 || Last Mission Index
        }
        /// <summary>
        /// Played in order through currentIndex. CurrentMission indexes it without a bound check,
        /// so the list must reach GameOver before the index passes its end.
        /// </summary>
        [SerializeField]
        private List<MissionType> missions;
        /// <summary>
        /// Index of the next mission to start; it is serialized, so the value set in the Inspector
        /// is where the run begins.
        /// </summary>
        [SerializeField]
        private int currentIndex;
        /// <summary>
        /// The current type of the mission.
        /// </summary>
        public MissionType currentMissionType;
        /// <summary>
        /// The shadow pick up.
        /// </summary>
        // Shadow Object 
        public List<ShadowPickUp> shadowPickUp;
        /// <summary>
        /// The player transform.
        /// </summary>
        private Transform playerTrans;
        /// <summary>
        /// The player distance.
        /// </summary>
        private float playerDistance;
        /// <summary>
        /// Last enemy taken from the pool by EnemyWaves.
        /// </summary>
        private GameObject obj;
        /// <summary>
        /// GameController must already hold the player here, since every distance check below
        /// measures from this cached transform.
        /// </summary>
        void Awake()
        {
            playerTrans = GameController.Instance.getPlayer().transform;
        }
        /// <summary>
        /// Entry point for a run: it either hands control to the sky-diver setup or starts the
        /// mission list at once.
        /// </summary>
        public void StartGame()
        {
            GameController.Instance.isGameOver = false;
            // With both counters at zero, ShowKillCount sees killed equal to max and hides the
            // kill panel.
            UpdateKillCount();
            if (skyDiverMission.isSkyDiverMission)
            {
                SetSkyDiverMission(true);
            }
            else
            {
                StarttMission();
            }
        }
        public void StarttMission()
        {
            // Points the minimap at the player and sets the ground layer mask, which
            // SetSkyDiverMission replaces during the sky-dive.
            GameController.Instance.minMap.SetTarget(GameController.Instance.playerController.gameObject);
            GameController.Instance.minMap.SetLayerMask(minMapLayers);
            NextMission();
        }
        /// <summary>
        /// Example with maxEnemies 3: the third kill makes killedEnemies 3, resets all three
        /// counters to zero and queues the next mission. The panel then shows 00 / 00 and is
        /// hidden.
        /// </summary>
        public void EnemyKilled()
        {
            // A kill while no enemy mission runs (kill target zero) counts toward nothing.
            if (maxEnemies == 0)
                return;
            alertEnemies--;
            killedEnemies++;
            totalKilledEnemies++;
            if (killedEnemies >= maxEnemies)
            {
                // Counters are reset before NextMission so the next enemy mission starts counting
                // from zero.
                alertEnemies = killedEnemies = maxEnemies = 0;
                NextMission();
            }
            UpdateKillCount();
        }
        private void UpdateKillCount()
        {
            GameController.Instance.uiController.ShowKillCount(killedEnemies, maxEnemies);
        }
        public int getTotalEnemiesKilled()
        {
            return totalKilledEnemies;
        }
        /// <summary>
        /// Sends a pooled helicopter from startAirbase toward attackTransform carrying index
        /// soldiers. The shared metaData is filled first and then assigned to the aircraft.
        /// </summary>
        public void DropSoldiers(int index, Transform attackTransform)
        {
            AircraftController airCraft = PoolingManager.Instance.getPoolPrefab(PoolObjectType.Helicopter, refObjects.aircraft.startAirbase.position, refObjects.aircraft.startAirbase.localRotation).GetComponent<AircraftController>();

            if (airCraft)
            {
                refObjects.aircraft.metaData.attackTransform = attackTransform;
                refObjects.aircraft.metaData.weapon = AircraftWeapons.Soldiers;
                refObjects.aircraft.metaData.startAirbase = refObjects.aircraft.startAirbase;
                refObjects.aircraft.metaData.endAirbase = refObjects.aircraft.endAirbase;
                refObjects.aircraft.metaData.Speed = refObjects.aircraft.speed;
                refObjects.aircraft.metaData.maxSoldier = index;
                airCraft.metaData = refObjects.aircraft.metaData;
                airCraft.gameObject.SetActive(true);
                airCraft.Attack();
            }
        }
        /// <summary>
        /// Hides the first-person rig, shows the helicopter camera and registers the rig with
        /// SkyDiver so it is shown, rotated and moved with the dive. Passing false does nothing.
        /// </summary>
        private void SetSkyDiverMission(bool isTrue)
        {
            if (isTrue)
            {
                GameController.Instance.uiController.SetSkyDiverHud();
                GameController.Instance.MainFPS.SetActive(!isTrue);
                skyDiverMission.skyDiver_Helicopter_Camera.SetActive(isTrue);

                SkyDiver.SkyDiver.Instance.ActiveOrDeactiveObjs.Add(GameController.Instance.MainFPS);
                SkyDiver.SkyDiver.Instance.RotationObjects.Add(GameController.Instance.MainFPS.transform);
                SkyDiver.SkyDiver.Instance.PostionObjects.Add(GameController.Instance.MainFPS.transform);
                GameController.Instance.minMap.SetLayerMask(skyDiverMission.minMapLayers);
            }
        }
        /// <summary>
        /// Each call starts a new CurrentMission run, which moves currentIndex forward by one.
        /// </summary>
        public void NextMission()
        {
            StopCoroutine(CurrentMission());
            StartCoroutine(CurrentMission());
        }
        IEnumerator CurrentMission()
        {
            yield return new WaitForSeconds(1.5f);
            currentMissionType = missions[currentIndex];
            // The index advances before the switch, so currentIndex already names the following
            // mission while this one runs.
            currentIndex++;
            switch (currentMissionType)
            {
                case MissionType.PickWeapon:
                    // The handler is subscribed before the popup shows, so the Yes button finds
                    // it. Each handler removes itself when it runs, which keeps one subscriber per
                    // popup.
                    GameController.Instance.uiController.CustomPopUpEventYes += PickWeapon;
                    // For these int-based enum values GetHashCode returns the number shown beside
                    // each member, so PickWeapon selects missionTypes[0] in the popup and
                    // HeliEnemy selects missionTypes[3].
                    GameController.Instance.uiController.ShowCustomPopUp("Pick Weapon", currentMissionType.GetHashCode(), "WEAPON");
                    break;
                case MissionType.PickShield:
                    GameController.Instance.uiController.CustomPopUpEventYes += PickUpShield;
                    GameController.Instance.uiController.ShowCustomPopUp("Shield", currentMissionType.GetHashCode(), "SHIELD");
                    break;
                case MissionType.PickHealth:
                    GameController.Instance.uiController.CustomPopUpEventYes += PickHealth;
                    GameController.Instance.uiController.ShowCustomPopUp("Health", currentMissionType.GetHashCode(), "HEALTH");
                    break;
                case MissionType.SimpleEnemy:
                    GameController.Instance.uiController.CustomPopUpEventYes += SimpleEnemy;
                    GameController.Instance.uiController.ShowCustomPopUp("Enemies", currentMissionType.GetHashCode(), "ENEMY");
                    break;
                case MissionType.HeliEnemy:
                    GameController.Instance.uiController.CustomPopUpEventYes += HelicopterEnemy;
                    GameController.Instance.uiController.ShowCustomPopUp("Helicopter", currentMissionType.GetHashCode(), "COMMANDO");
                    break;
                case MissionType.GameOver:
                    GameController.Instance.isGameOver = true;
                    GameController.Instance.MissionCompleted();
                    break;
                // Any value outside the listed cases ends the game the same way as GameOver.
                default:
                    GameController.Instance.isGameOver = true;
                    GameController.Instance.MissionCompleted();
                    break;
            }
            StopCoroutine(CurrentMission());
        }
        /// <summary>
        /// Finds the nearest active marker that is neither Health nor Shield, hides it and puts a
        /// pooled pickup of its type in its place. If none qualifies, marker 0 is replaced instead
        /// and the pickup shows Carbine, so shadowPickUp must not be empty.
        /// </summary>
        private void PickWeapon()
        {
            GameObject temp = null;
            InventoryType type = InventoryType.Carbine;
            // Starting at 1000 means markers 1000 units or more away are never chosen; of one
            // marker at 40 and another at 25, the one at 25 ends up selected.
            float distance = 1000;
            for (int i = 0; i < shadowPickUp.Count; i++)
            {
                if (shadowPickUp[i]
                    && shadowPickUp[i].gameObject.activeInHierarchy
                    && !shadowPickUp[i].PickUpType.Equals(InventoryType.Health)
                    && !shadowPickUp[i].PickUpType.Equals(InventoryType.Shield)
                    && (Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position) < distance))
                {
                    temp = shadowPickUp[i].gameObject;
                    type = shadowPickUp[i].PickUpType;
                    distance = Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position);
                }
            }
            GameObject newObj = null;
            if (temp)
            {
                temp.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, temp.transform.position, temp.transform.localRotation);
            }
            else
            {
                shadowPickUp[0].gameObject.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, shadowPickUp[0].transform.position, shadowPickUp[0].transform.localRotation);

            }
            newObj.SetActive(true);
            ExtraPickUp extra = newObj.GetComponent<ExtraPickUp>();
            if (extra)
            {
                extra.ShowPickUp(type);
            }
            // Unsubscribing here keeps a later Yes click from spawning another weapon.
            GameController.Instance.uiController.CustomPopUpEventYes -= PickWeapon;
        }
        /// <summary>
        /// Same search as PickWeapon, limited to Health markers; the fallback marker 0 shows Health
        /// whatever its own type.
        /// </summary>
        private void PickHealth()
        {
            GameObject temp = null;
            InventoryType type = InventoryType.Health;
            float distance = 1000;
            for (int i = 0; i < shadowPickUp.Count; i++)
            {
                if (shadowPickUp[i]
                    && shadowPickUp[i].gameObject.activeInHierarchy
                    && shadowPickUp[i].PickUpType.Equals(InventoryType.Health)
                    && (Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position) < distance))
                {
                    temp = shadowPickUp[i].gameObject;
                    print(distance + "Distance");
                    type = shadowPickUp[i].PickUpType;
                    distance = Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position);
                }
            }
            GameObject newObj = null;
            if (temp)
            {
                temp.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, temp.transform.position, temp.transform.localRotation);
            }
            else
            {
                shadowPickUp[0].gameObject.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, shadowPickUp[0].transform.position, shadowPickUp[0].transform.localRotation);

            }
            newObj.SetActive(true);
            ExtraPickUp extra = newObj.GetComponent<ExtraPickUp>();
            if (extra)
            {
                extra.ShowPickUp(type);
            }
            GameController.Instance.uiController.CustomPopUpEventYes -= PickHealth;
        }
        /// <summary>
        /// Same search as PickWeapon, limited to Shield markers; the fallback marker 0 shows Shield
        /// whatever its own type.
        /// </summary>
        private void PickUpShield()
        {
            GameObject temp = null;
            InventoryType type = InventoryType.Shield;
            float distance = 1000;
            for (int i = 0; i < shadowPickUp.Count; i++)
            {
                if (shadowPickUp[i]
                    && shadowPickUp[i].gameObject.activeInHierarchy
                    && shadowPickUp[i].PickUpType.Equals(InventoryType.Shield)
                    && (Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position) < distance))
                {
                    temp = shadowPickUp[i].gameObject;
                    type = shadowPickUp[i].PickUpType;
                    distance = Vector3.Distance(playerTrans.position, shadowPickUp[i].transform.position);
                }
            }
            GameObject newObj = null;
            if (temp)
            {
                temp.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, temp.transform.position, temp.transform.localRotation);
            }
            else
            {
                shadowPickUp[0].gameObject.SetActive(false);
                newObj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.PickUp, shadowPickUp[0].transform.position, shadowPickUp[0].transform.localRotation);
            }
            newObj.SetActive(true);
            ExtraPickUp extra = newObj.GetComponent<ExtraPickUp>();
            if (extra)
            {
                extra.ShowPickUp(type);
            }

            GameController.Instance.uiController.CustomPopUpEventYes -= PickUpShield;
        }
        /// <summary>
        /// Starts the wave spawner and sets the kill target, which lets EnemyKilled start counting;
        /// the mission ends through EnemyKilled, not here.
        /// </summary>
        private void SimpleEnemy()
        {
            StopCoroutine(EnemyWaves());
            StartCoroutine(EnemyWaves());
            maxEnemies = refObjects.maxEnemies;
            UpdateKillCount();
            GameController.Instance.uiController.ShowWeaponIndicator();
            GameController.Instance.uiController.CustomPopUpEventYes -= SimpleEnemy;
        }
        /// <summary>
        /// Runs once a frame, restarting itself until the number spawned reaches maxEnemies. Only
        /// active Enemy markers within maxPlayerDistance spawn, and at most maxWaveEnemies may be
        /// alive at once. Example with maxEnemies 3, maxWaveEnemies 2 and enough markers in range:
        /// the first frame spawns two, and nothing more spawns until one dies. Then the third
        /// spawns, and the next frame takes the else branch.
        /// </summary>
        private IEnumerator EnemyWaves()
        {
            yield return null;
            if ((alertEnemies + killedEnemies) < refObjects.maxEnemies)
            {
                for (int i = 0; i < refObjects.enemyShadow.Count; i++)
                {
                    if (refObjects.enemyShadow[i]
                        && refObjects.enemyShadow[i].gameObject.activeInHierarchy
                        && refObjects.enemyShadow[i].shadowType.Equals(PoolObjectType.Enemy))
                    {
                        playerDistance = Vector3.Distance(playerTrans.position, refObjects.enemyShadow[i].transform.position);
                        if (playerDistance <= refObjects.maxPlayerDistance)
                        {
                            if (alertEnemies < refObjects.maxWaveEnemies && (alertEnemies + killedEnemies) < refObjects.maxEnemies)
                            {
                                // Hiding the marker keeps the activeInHierarchy test from spawning
                                // at it twice.
                                refObjects.enemyShadow[i].gameObject.SetActive(false);
                                alertEnemies++;
                                obj = PoolingManager.Instance.getPoolPrefab(PoolObjectType.Enemy, refObjects.enemyShadow[i].transform.position, refObjects.enemyShadow[i].transform.localRotation);
                                obj.SetActive(true);
                            }
                        }
                    }
                }
                StopCoroutine(EnemyWaves());
                StartCoroutine(EnemyWaves());
            }
            else
            {
                // Shows every hidden enemy marker again so a later enemy mission can spawn from
                // them.
                foreach (ShadowEnemy shadow in refObjects.enemyShadow)
                {
                    if (shadow
                        && !shadow.gameObject.activeInHierarchy)
                    {
                        shadow.gameObject.SetActive(true);
                    }
                }
                StopCoroutine(EnemyWaves());
            }
        }
        /// <summary>
        /// Sets the kill target to maxWaveEnemies and drops that many soldiers aimed at the nearest
        /// Helicopter marker; unlike EnemyWaves, the search ignores whether the marker is active.
        /// With no Helicopter marker, the mission is skipped through NextMission.
        /// </summary>
        private void HelicopterEnemy()
        {
            maxEnemies = refObjects.maxWaveEnemies;
            UpdateKillCount();
            GameObject temp = null;
            // type also acts as the filter, and it stays Helicopter because only markers of that
            // type pass the test.
            PoolObjectType type = PoolObjectType.Helicopter;
            float distance = 1000;
            for (int i = 0; i < refObjects.enemyShadow.Count; i++)
            {
                if (refObjects.enemyShadow[i] &&
                    refObjects.enemyShadow[i].shadowType.Equals(type)
                    && (Vector3.Distance(playerTrans.position, refObjects.enemyShadow[i].transform.position) < distance))
                {
                    temp = refObjects.enemyShadow[i].gameObject;
                    type = refObjects.enemyShadow[i].shadowType;
                    distance = Vector3.Distance(playerTrans.position, refObjects.enemyShadow[i].transform.position);
                }
            }
            if (temp)
                DropSoldiers(maxEnemies, temp.transform);
            else
                NextMission();
            GameController.Instance.uiController.ShowWeaponIndicator();
            GameController.Instance.uiController.CustomPopUpEventYes -= HelicopterEnemy;
        }
    }
}
