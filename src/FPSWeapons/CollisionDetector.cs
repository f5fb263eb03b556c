/*
 * Handles trigger contacts. Touching a GameOver-tagged object fails the mission. The touched
 * collider is then disabled so it stops triggering, and any ExtraPickUp on its object is marked as
 * picked.
 */
using UnityEngine;

namespace FPSWeapons
{
    public class CollisionDetector : MonoBehaviour
    {

        void Start()
        {

        }

        void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "GameOver")
            {
                GameController.Instance.MissionFailed("Don't go out side the boundry line");
            }

            if (col.gameObject != null)
            {
                col.enabled = false;
                CollisionAction(col);
            }
        }

        void CollisionAction(Collider collider)
        {
            ExtraPickUp extra = collider.gameObject.GetComponent<ExtraPickUp>();
            if (extra)
            {
                extra.Picked();
            }
            return;
        }
    }
}
