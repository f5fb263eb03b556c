using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// A camera that follows its target from above and draws only the layers it is given.
    /// </summary>
    public class MiniMap : MonoBehaviour
    {
        [SerializeField]
        private float height = 30;
        private Transform target;
        private Camera mapCamera;

        public void SetTarget(GameObject _target)
        {
            target = _target.transform;
        }

        public void SetLayerMask(LayerMask mask)
        {
            if (!mapCamera)
            {
                mapCamera = GetComponent<Camera>();
            }
            mapCamera.cullingMask = mask;
        }

        void LateUpdate()
        {
            if (target)
            {
                transform.position = target.position + Vector3.up * height;
            }
        }
    }
}
