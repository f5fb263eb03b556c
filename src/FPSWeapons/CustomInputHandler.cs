/*
 * Picks objects under the mouse. A ray from the main camera, limited to hitDistance and the
 * layerHit mask, finds the nearest collider, which is disabled and marked as picked when it
 * carries ExtraPickUp. The camera is cached in Start, so GetInputMousePosition needs Start to have
 * run first.
 */
using UnityEngine;

namespace FPSWeapons
{
    public class CustomInputHandler : MonoBehaviour
    {
        public LayerMask layerHit;
        [Range(1, 100)]
        public float hitDistance = 5f;
        Ray ray;
        RaycastHit hit;
        Camera cam;
        void Start()
        {
            cam = Camera.main;
        }

        public void GetInputMousePosition()
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, hitDistance, layerHit))
            {   print("I am here ");
                if (hit.collider)
                {
                    print("Hit Collider Name :" + hit.collider.gameObject.name);
                    hit.collider.enabled = false;
                    InputAction(hit.collider);
                }
            }
        }
        void InputAction(Collider collider)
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
