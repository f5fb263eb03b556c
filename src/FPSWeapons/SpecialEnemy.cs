/*
 * Lands a spawned commando. On each enable, a coroutine switches off the navigation agent, health
 * and AI components, raises an animator layer and moves the body down until a short raycast finds
 * ground on hitMask. It then switches the components back on, waits 0.2 s and drops the layer
 * weight. As in the aircraft, each step yields a frame and restarts the coroutine by name until
 * the state reaches End.
 */
using CnControls;
using System.Collections;
using System.Collections.Generic;
using ThirdPersonCover;
using UltimateAIPack;
using UnityEngine;

namespace FPSWeapons
{
    public class SpecialEnemy : MonoBehaviour
    {
        [Header("Commando")]
        public MetaData metaData;
        private CommandoState commandoState;
        private RaycastHit hit;
        private Ray ray;

        /// <summary>
        /// The agent and animator are fetched only while the agent is unset, so a pooled reuse
        /// keeps the cached ones. Every enable restarts the sequence from Start.
        /// </summary>
        private void OnEnable()
        {
            if (!metaData.agent)
            {
                metaData.agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
                metaData.anim = gameObject.GetComponent<Animator>();
            }
            commandoState = CommandoState.Start;
            StopCoroutine("Commando");
            StartCoroutine("Commando");
        }

        /// <summary>
        /// All four references must be assigned in the inspector. They are switched off during the
        /// fall so navigation and AI do not move the body.
        /// </summary>
        void ExtraComponents(bool isTrue)
        {
             metaData.agent.enabled = isTrue;
             metaData.health.enabled = isTrue;
             metaData.ultimationAI.enabled = isTrue;
             metaData.ultimateMotor.enabled = isTrue;
        }

        private IEnumerator Commando()
        {
            switch (commandoState)
            {
                case CommandoState.Start:
                    {
                        ExtraComponents(false);
                        // The layer index must exist on the animator. It is weighted fully while
                        // falling, with IsGrounded false.
                        metaData.anim.SetLayerWeight(metaData.animatorLayerIndex, 1);
                        metaData.anim.SetBool("IsGrounded", false);
                        commandoState = CommandoState.Fall;
                    }
                    break;

                case CommandoState.Fall:
                    {
                        ray = new Ray(transform.position, -transform.up);
                        // Translate uses local space here, matching the ray along -transform.up.
                        // Speed 3 at deltaTime 0.02 moves 0.06 units per frame.
                        transform.Translate(Vector3.down * Time.deltaTime * metaData.fallingSpeed);
                        // Probes from where this frame's step began to 0.5 units below where it
                        // ends, so a long step cannot pass the ground.
                        if (Physics.Raycast(ray, out hit, 0.5f + Time.deltaTime * metaData.fallingSpeed, metaData.hitMask))
                        {
                            if (hit.collider)
                            {
                                Debug.DrawLine(transform.position, hit.point, Color.blue, 1);
                                commandoState = CommandoState.Land;
                            }
                                
                        }
                    }
                    break;

                case CommandoState.Land:
                    {
                        metaData.anim.SetBool("IsGrounded", true);
                        ExtraComponents(true);
                        // This pauses only this coroutine, for 0.2 scaled seconds. The AI is
                        // already running while the landing layer still has full weight.
                        yield return new WaitForSeconds(0.2f);
                        metaData.anim.SetLayerWeight(metaData.animatorLayerIndex, 0);
                        commandoState = CommandoState.End;
                    }
                    break;
                case CommandoState.End:
                    break;
                default:
                    break;
            }
            yield return null;
            StopCoroutine("Commando");
            if (!commandoState.Equals(CommandoState.End))
            {
                StopCoroutine("Commando");
                StartCoroutine("Commando");
            }
        }

        [System.Serializable]
        public class MetaData
        {
            /// <summary>
            /// Hidden in the inspector because OnEnable fills it.
            /// </summary>
            [HideInInspector]
            public UnityEngine.AI.NavMeshAgent agent;
            [HideInInspector]
            public Animator anim;
            public LayerMask hitMask;
            [Header("Extra Components ")]
            public UltimateAI ultimationAI;
            public UltimateMotor ultimateMotor;
            public CharacterHealth health;
            /// <summary>
            /// Falling speed is in units per second.
            /// </summary>
            [Range(1,20)]
            public float fallingSpeed = 3;
            [Range(1,10)]
            public int animatorLayerIndex = 4;

        }
        private enum CommandoState
        {
            Start,
            Fall,
            Land,
            End
        }
    }
}
