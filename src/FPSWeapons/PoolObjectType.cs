/*
 * The keys by which PoolingManager.getPoolPrefab finds a pool.
 */
namespace FPSWeapons
{
    public enum PoolObjectType
    {
        Enemy,
        SpecialEnemy,
        Helicopter,
        PickUp,
    }
}
