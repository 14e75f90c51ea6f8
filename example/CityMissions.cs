using UnityEngine;

namespace MyTPS.Example
{
    // The city scene's missions.
    public static partial class CityScene
    {
        static void Missions(Handles h, Transform city, Transform canvas, Transform group)
        {
        }
    }
}
