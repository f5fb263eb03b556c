/*
 * Flies an aircraft through a short sortie, stepping a state machine once per frame. Attack reads
 * the weapon from metaData, works out the target with SetTarget and then starts the bomber or
 * soldier coroutine; ROCKET and None start nothing. Both coroutines share currentState. Each call
 * runs one state step, waits one frame and starts itself again by name, until the state returns to
 * None and the object is deactivated. The bomber drops one bomb over the attack point. The soldier
 * run lowers a rope, releases pooled enemies at timed intervals and pulls the rope back in on the
 * way to the end airbase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// Settings for one sortie, read through metaData. Every transform must be assigned, because
    /// the coroutines read their positions on every step.
    /// </summary>
    [System.Serializable]
    public class CurrentAirCraft
    {
        public AircraftWeapons weapon;
        public Transform startAirbase;
        public Transform endAirbase;
        public Transform attackTransform;
        public float Speed;
        public int maxSoldier;
    }

    public class AircraftController : MonoBehaviour
    {
        public AircraftType type;
        private AircraftWeapons aircraftWeapon;
        AudioSource audioSource;
        /// <summary>
        /// Shared by both coroutines. A run goes None → RunWay → Fly → Attack → Land → None, and it
        /// must be None for a new Attack to start cleanly from the start airbase.
        /// </summary>
        public HeliState currentState;
        [System.Serializable]
        public class Wings
        {
            public Transform wingTransform;
            public Vector3 rotation;
            public string name = "wing";
        }
        public List<Wings> wing;
        public Transform bombDropPoint;

        Quaternion landRotation;
        Vector3 targetPosition;
        Quaternion targetRotation;

        [SerializeField]
        GameObject bombPrefab;

        /// <summary>
        /// waitTime is in seconds. It is the pause before the first soldier, between soldiers and
        /// after the last one.
        /// </summary>
        [Header("Soldiers")]
        [Range(0,10)]
        public float waitTime = 2;
        /// <summary>
        /// The rope's Y scale stops growing once it reaches this value. It can pass it by up to one
        /// step, e.g. 3.95 + 0.1 = 4.05.
        /// </summary>
        [Range(0, 10)]
        public float scaleLimit = 4;
        /// <summary>
        /// Added to or taken from the rope's Y scale once per frame, not per second, so rope speed
        /// depends on frame rate.
        /// </summary>
        [Range(0, 1)]
        public float ropeDropPickSpeed = 0.1f;
        /// <summary>
        /// Length of the downward ray in RayCastHit. In the soldier Attack state, the aircraft
        /// keeps moving until this ray hits something on hitMask.
        /// </summary>
        [Range(0, 20)]
        public float hitDistance = 5;

        /// <summary>
        /// An absolute Time.time deadline, not a duration.
        /// </summary>
        float currentWaitTime;
        int currentSoldier;
        bool isDone;
        GameObject enemy;
        public Transform commandoRope;
        Ray ray;
        RaycastHit hit;
        public LayerMask hitMask;
        /// <summary>
        /// Set once the downward ray hits, and cleared again when the soldier run leaves Attack.
        /// </summary>
        public bool isHit;
        public CurrentAirCraft metaData;

        private void Start()
        {
            audioSource = gameObject.GetComponent<AudioSource>();
            if(audioSource)
            {
            }
        }

        /// <summary>
        /// Each coroutine is stopped by name before it starts, so a repeated Attack call cannot
        /// leave two copies stepping the same state. SetTarget runs even for ROCKET and None.
        /// </summary>
        public void Attack()
        {
            aircraftWeapon = metaData.weapon;
            SetTarget();
            switch (aircraftWeapon)
            {
                case AircraftWeapons.None:
                    break;
                case AircraftWeapons.BOMBER:
                    StopCoroutine("BomberController");
                    StartCoroutine("BomberController");
                    break;
                case AircraftWeapons.ROCKET:
                    break;
                case AircraftWeapons.Soldiers:
                    print(aircraftWeapon);
                    StopCoroutine("SoldierController");
                    StartCoroutine("SoldierController");
                    break;
                default:
                    break;
            }
        }
        #region utils
        /// <summary>
        /// The target keeps the attack point's x and z but takes the start airbase's height, so the
        /// flight is level. The facing points at the real attack point, so it can pitch. Example:
        /// start (0,50,0) and attack (100,0,0) give target (100,50,0) and a facing along
        /// (100,-50,0), nose down.
        /// </summary>
        void SetTarget()
        {
            targetPosition = metaData.attackTransform.position;
            targetPosition = new Vector3(targetPosition.x,metaData.startAirbase.position.y,targetPosition.z);
            Vector3 fwd = (metaData.attackTransform.position - metaData.startAirbase.position).normalized;
            targetRotation = Quaternion.LookRotation(fwd);
        }
        #endregion
        #region BomberController
        /// <summary>
        /// Runs one state step, yields one frame, then starts a fresh copy of itself while the
        /// state is not None.
        /// </summary>
        IEnumerator BomberController()
        {
            switch (currentState)
            {
                case HeliState.None:
                    currentState = HeliState.RunWay;
                    break;
                case HeliState.RunWay:
                    transform.position = metaData.startAirbase.position;
                    currentState = HeliState.Fly;
                    break;
                case HeliState.Fly:
                    WingsRotation();
                    // The lerp fraction is deltaTime·Speed/distance, so the aircraft moves a
                    // constant Speed·deltaTime units per frame. Example: distance 100, Speed 20
                    // and deltaTime 0.02 give t = 0.004, a 0.4-unit step. Once the remaining
                    // distance is under one step, t passes 1 and the position lands exactly on the
                    // target.
                    transform.position = Vector3.Lerp(transform.position, targetPosition, (Time.deltaTime / Vector3.Distance(transform.position, targetPosition)*metaData.Speed));
                    // This is not a constant turn rate: each frame closes a deltaTime·Speed/2
                    // share of the remaining angle.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime*(metaData.Speed/2));
                    // The state only advances once the fraction reaches 1 and the lerp lands on
                    // the target, up to float rounding.
                    if (transform.position == targetPosition)
                        currentState = HeliState.Attack;
                    break;
                case HeliState.Attack:
                    {
                        // Only one bomb drops per sortie, because the state leaves Attack in the
                        // same step. The bomb is pushed 15 units per second along its own forward
                        // axis, which it takes from bombDropPoint's rotation.
                        GameObject obj = Instantiate(bombPrefab, bombDropPoint.position, bombDropPoint.rotation);
                        Rigidbody hitRig = obj.GetComponent<Rigidbody>();
                        if (hitRig)
                        {
                            hitRig.AddForce(hitRig.transform.forward * 15, ForceMode.VelocityChange);
                        }
                        // The return heading is fixed once, from the position where the bomb is
                        // dropped.
                        landRotation = Quaternion.LookRotation((metaData.endAirbase.position - transform.position).normalized);
                        currentState = HeliState.Land;
                    }
                    break;
                case HeliState.Land:
                    WingsRotation();
                    transform.position = Vector3.Lerp(transform.position,metaData.endAirbase.transform.position, Time.deltaTime / Vector3.Distance(transform.position, metaData.endAirbase.transform.position) * metaData.Speed);
                    transform.rotation = Quaternion.Slerp(transform.rotation, landRotation, Time.deltaTime);
                    if (transform.position == metaData.endAirbase.position)
                    {
                        // The state is reset before deactivating, so the restart check below sees
                        // None and no coroutine is started on the inactive object. The next Attack
                        // then begins at RunWay.
                        currentState = HeliState.None;
                        gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
            yield return null;
            StopCoroutine("BomberController");
            // Each frame's step is a new coroutine instance, and the loop ends only by reaching
            // None.
            if (!currentState.Equals(HeliState.None))
            {
                StopCoroutine("BomberController");
                StartCoroutine("BomberController");
            }
        }
        #endregion
        #region SoldierController
        /// <summary>
        /// Same frame-by-frame, restart-by-name loop as BomberController, with a rope and timed
        /// soldier drops in place of the bomb.
        /// </summary>
        IEnumerator SoldierController()
        {
            switch (currentState)
            {
                case HeliState.None:
                    currentState = HeliState.RunWay;
                    break;
                case HeliState.RunWay:
                    transform.position = metaData.startAirbase.position;
                    currentState = HeliState.Fly;
                    break;
                case HeliState.Fly:
                    WingsRotation();
                    // Beyond 6 units, each frame covers a deltaTime share of the remaining
                    // distance, so the aircraft slows as it nears (at 100 units with deltaTime
                    // 0.02, it moves 2 units). Inside 6 units it switches to constant
                    // Speed·deltaTime steps so it actually reaches the target.
                    if (Vector3.Distance(transform.position, targetPosition) > 6)
                    {
                        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime);
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(transform.position, targetPosition, (Time.deltaTime / Vector3.Distance(transform.position, targetPosition) * metaData.Speed));
                    }
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * (metaData.Speed / 2));
                    if (transform.position == targetPosition)
                    {
                        // The first deadline is set on arrival. The first soldier still also waits
                        // for the downward ray to hit.
                        currentWaitTime = Time.time + waitTime;
                        currentState = HeliState.Attack;
                    }
                    break;
                case HeliState.Attack:
                    {
                        WingsRotation();
                        // The rope grows every frame in Attack, whichever branch below runs.
                        if (commandoRope.transform.localScale.y < scaleLimit)
                        {
                            commandoRope.transform.localScale += new Vector3(0, ropeDropPickSpeed, 0);
                        }
                        // Until something is found below, the aircraft raycasts and then keeps
                        // moving toward the attack transform's actual position at a fifth of
                        // Speed, turning to match its rotation. The move still happens on the
                        // frame the ray first hits.
                        if (!isHit)
                        {
                            isHit = RayCastHit();
                            transform.position = Vector3.Lerp(transform.position, metaData.attackTransform.transform.position, (Time.deltaTime / Vector3.Distance(transform.position, metaData.attackTransform.transform.position) * metaData.Speed / 5));
                            transform.rotation = Quaternion.Slerp(transform.rotation, metaData.attackTransform.transform.rotation, Time.deltaTime * (metaData.Speed / 20));
                        }
                        else if (Time.time > currentWaitTime && !isDone)
                        {
                            // The enemy is placed at the rope's transform position and rotation,
                            // and the next one waits another waitTime.
                            enemy = PoolingManager.Instance.getPoolPrefab(PoolObjectType.SpecialEnemy, commandoRope.position, commandoRope.rotation);
                            enemy.SetActive(true);
                            currentWaitTime = Time.time + waitTime;
                            currentSoldier++;
                            // The check follows the spawn, so at least one soldier drops even if
                            // maxSoldier is 0. With maxSoldier 3, soldiers drop at counts 1, 2 and
                            // 3, and then isDone is set.
                            if (currentSoldier >= metaData.maxSoldier)
                            {
                                isDone = true;
                            }
                        }
                        else if (isDone && Time.time > currentWaitTime)
                        {
                            // One more waitTime after the last soldier, the counters are cleared
                            // for the next sortie and the return heading is fixed from here.
                            currentSoldier = 0;
                            isDone = false;
                            isHit = false;
                            landRotation = Quaternion.LookRotation((metaData.endAirbase.position - transform.position).normalized);
                            currentState = HeliState.Land;
                        }
                    }
                    break;
                case HeliState.Land:
                    // The rope shrinks each frame while its Y scale is above zero, on the way
                    // back.
                    if (commandoRope.transform.localScale.y >0f)
                    {
                        commandoRope.transform.localScale -= new Vector3(0, ropeDropPickSpeed,0);
                    }
                    WingsRotation();
                    // The return leg flies at half Speed, with the same constant-step lerp as the
                    // outbound leg.
                    transform.position = Vector3.Lerp(transform.position, metaData.endAirbase.transform.position, Time.deltaTime / Vector3.Distance(transform.position, metaData.endAirbase.transform.position) * metaData.Speed/2);
                    transform.rotation = Quaternion.Slerp(transform.rotation, landRotation, Time.deltaTime);
                    if (transform.position == (metaData.endAirbase.position))
                    {
                        currentState = HeliState.None;
                        gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
            yield return null;
            StopCoroutine("SoldierController");
            if (!currentState.Equals(HeliState.None))
            {
                StopCoroutine("SoldierController");
                StartCoroutine("SoldierController");
            }
        }

        /// <summary>
        /// Casts along the aircraft's own down axis, hitDistance long, against hitMask only. It
        /// stores the ray and the hit in fields.
        /// </summary>
        bool RayCastHit()
        {
            ray = new Ray(transform.position, -transform.up);
            if (Physics.Raycast(ray, out hit, hitDistance, hitMask))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Spins each assigned wing by its rotation vector in degrees per second about its local
        /// axes. Entries without a transform are skipped, and the wing list itself must be set.
        /// </summary>
        private void WingsRotation()
        {
            for (int i = 0; i < wing.Count; i++)
            {
                if (wing[i].wingTransform != null)
                {
                    wing[i].wingTransform.Rotate(wing[i].rotation*Time.deltaTime);
                }
            }
        }
    }
}
