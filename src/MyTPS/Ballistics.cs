/*
 * Casts a ray from o along d up to r on layers lm, ignoring triggers; only a hit sets s true, and
 * the hit info is returned either way.
 */
using UnityEngine;

namespace MyTPS
{
    public static class Ballistics
    {
        public static RaycastHit RaycastShoot(Vector3 o, Vector3 d, float r, ref bool s, LayerMask lm)
        { //Класс для простой реализации стрельбы через рэйкаст
            Debug.DrawRay(o, d, Color.red, r);
            RaycastHit cs;
            if (Physics.Raycast(o, d, out cs, r, lm, QueryTriggerInteraction.Ignore))
            {
                s = true;
                return cs;
            }
            return cs;
        }
    }
}
