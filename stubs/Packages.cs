// Stand-ins for two outside packages the game's scripts name: the UltimateAI pack (its AI and motor
// behaviours, which the scripts only turn on and off) and CnControls (named only in a using).
using UnityEngine;

namespace UltimateAIPack
{
    public class UltimateAI : MonoBehaviour
    {
    }

    public class UltimateMotor : MonoBehaviour
    {
    }
}

namespace CnControls
{
    internal static class CnControlsNamespace { }
}
