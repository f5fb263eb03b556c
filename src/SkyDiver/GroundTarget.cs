/*
 * Only holds a Transform reference, target, for other code to read.
 */
using UnityEngine;
namespace SkyDiver
{
    public class GroundTarget : MonoBehaviour
    {
        public Transform target;
    }
}
