using UnityEngine;

namespace MyTPS.Example
{
    // The city scene's ambient world, UI effects and helpers.
    public static partial class CityScene
    {
        static void World(Handles h, Transform city, Transform canvas, Transform group)
        {
        }
    }
}
