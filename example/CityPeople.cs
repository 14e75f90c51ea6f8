using UnityEngine;

namespace MyTPS.Example
{
    // The city scene's people.
    public static partial class CityScene
    {
        static void People(Handles h, Transform city, Transform canvas, Transform group)
        {
        }
    }
}
