using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    /// <summary>
    /// Keeps inactive copies of each prefab as its children and hands them out by type.
    /// </summary>
    public class PoolingManager : MonoBehaviour
    {
        public static PoolingManager Instance;

        [System.Serializable]
        public class Pool
        {
            public PoolObjectType type;
            public GameObject prefab;
            public int size = 3;
            [HideInInspector]
            public List<GameObject> objects;
        }
        public List<Pool> pools;

        void Awake()
        {
            Instance = this;
            foreach (Pool pool in pools)
            {
                for (int i = 0; i < pool.size; i++)
                {
                    AddObject(pool);
                }
            }
        }

        GameObject AddObject(Pool pool)
        {
            GameObject obj = Instantiate(pool.prefab, transform);
            obj.SetActive(false);
            pool.objects.Add(obj);
            return obj;
        }

        /// <summary>
        /// A free (inactive) object of the type, placed at position; a new copy when every one is
        /// in use. The caller activates it.
        /// </summary>
        public GameObject getPoolPrefab(PoolObjectType type, Vector3 position, Quaternion rotation)
        {
            Pool pool = pools.Find(p => p.type.Equals(type));
            GameObject obj = pool.objects.Find(o => o && !o.activeSelf);
            if (!obj)
            {
                obj = AddObject(pool);
            }
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            return obj;
        }
    }
}
