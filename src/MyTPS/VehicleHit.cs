using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Forwards vehicle damage to the AIVehicle on the same object; does nothing if there is none.
    /// </summary>
    public class VehicleHit : MonoBehaviour
    {
        private AIVehicle v;

        private void Start()
        {
            v = GetComponent<AIVehicle>();
        }

        /// <summary>
        /// The expl flag is accepted but not passed on.
        /// </summary>
        public void HitVehicle(float damage, Transform shooter, bool fromGG, bool expl = false)
        {
            if (v != null)
            {
                v.HitVehicle(damage, shooter, fromGG);
            }
        }
    }
}
