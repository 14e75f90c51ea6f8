using UnityEngine;

namespace MyTPS.Example
{
    // The city scene's vehicles and their world.
    public static partial class CityScene
    {
        static void Vehicles(Handles h, Transform city, Transform canvas, Transform group)
        {
        }
    }
}
