/*
 * Named values for aircraft kind, aircraft weapon options and helicopter flight phases, with no
 * behaviour of their own.
 */
namespace FPSWeapons
{
    public enum AircraftType
    {
        Helicopter,
        Plane,
    }

    public enum AircraftWeapons
    {
        None,
        BOMBER,
        ROCKET,
        Soldiers,
    }

    public enum HeliState
    {
        None,
        RunWay,
        Fly,
        Attack,
        Land,
    }
}
