using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Forwards vehicle damage to the AIVehicle and the Tank on the same object, whichever it has.
    /// </summary>
    public class VehicleHit : MonoBehaviour
    {
        private AIVehicle v;
        private Tank t;

        private void Start()
        {
            v = GetComponent<AIVehicle>();
            t = GetComponent<Tank>();
        }

        /// <summary>
        /// The expl flag is accepted but not passed on.
        /// </summary>
        public void HitVehicle(float damage, Transform shooter = null, bool fromGG = false, bool expl = false)
        {
            if (v != null)
            {
                v.HitVehicle(damage, shooter, fromGG);
            }
            if (t != null)
            {
                t.HitVehicle(damage);
            }
        }
    }
}
