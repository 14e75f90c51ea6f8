using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Flies the helicopter while the player holds it (helicFlying): the gas pedal climbs, the
    /// back pedal sinks, the wheel turns it, and once off the ground it cruises forward unless the
    /// handbrake holds it hovering. Unflown, it drops under gravity.
    /// </summary>
    public class HelicopterController : MonoBehaviour
    {
        private AIVehicle aiv;
        private Rigidbody rb;
        private float groundY;

        private void Awake()
        {
            aiv = GetComponent<AIVehicle>();
            rb = GetComponent<Rigidbody>();
        }

        private void FixedUpdate()
        {
            bool flying = GameManager.helicFlying && aiv.vehicleStatus == VehicleStatus.Player && !aiv.dead;
            rb.useGravity = !flying;
            if (!flying)
            {
                groundY = transform.position.y;
                return;
            }
            transform.Rotate(0, GameManager.steerAmount * 45f * Time.fixedDeltaTime, 0);
            // Airborne once 2 units above where it took off; climbs and sinks at up to 6 m/s and
            // cruises at 20 m/s.
            bool airborne = transform.position.y > groundY + 2f;
            rb.velocity = (airborne && !GameManager.brake ? transform.forward * 20f : Vector3.zero) + Vector3.up * 6f * (GameManager.accelFwd - GameManager.accelBack);
        }
    }
}
