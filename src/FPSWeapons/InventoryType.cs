namespace FPSWeapons
{
    /// <summary>
    /// Everything the inventory holds. The guns come first in store order: the value is the store
    /// card index, the MenuPlayer list index and the icon index. Pistol is the default gun.
    /// </summary>
    public enum InventoryType
    {
        Pistol,         // 0
        Carbine,        // 1
        Shotgun,        // 2
        AssaultRifle,   // 3
        SniperRifle,    // 4
        MachineGun,     // 5
        Health,         // 6
        Shield,         // 7
        Ammo,           // 8
    }
}
