using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Drives the player's car from GameManager's pedals, wheel, handbrake and nitro (shift), and
    /// keeps AIVehicle's speed, gear and RPM for the tachometer. A car nobody drives rolls to a
    /// stop; while the AI drives, only the gauges are kept.
    /// </summary>
    public class VehicleControl : MonoBehaviour
    {
        [System.Serializable]
        public class CarSounds
        {
            public AudioSource openDoor, closeDoor;
        }
        public CarSounds carSounds;
        /// <summary>
        /// Holds the car still from LongBrake until the taxi passenger's step clears it or the
        /// player leaves the car.
        /// </summary>
        [HideInInspector]
        public bool stopCar;

        private AIVehicle aiv;
        private Rigidbody rb;
        private float brakeTimer;

        private void Awake()
        {
            aiv = GetComponent<AIVehicle>();
            rb = GetComponent<Rigidbody>();
        }

        public void ShortBrake()
        {   //Останавливает машину на секунду
            brakeTimer = 1f;
        }

        public void LongBrake()
        {
            stopCar = true;
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            float fwd = Vector3.Dot(rb.velocity, transform.forward);
            bool player = aiv.vehicleStatus == VehicleStatus.Player && !aiv.dead;
            if (!player)
            {
                stopCar = false;
            }
            if (aiv.vehicleStatus != VehicleStatus.AI)
            {
                brakeTimer -= dt;
                // Speeds in m/s: 30 top, 45 with nitro, 8 in reverse. The back pedal brakes a car
                // rolling forward and then reverses it.
                float throttle = player ? GameManager.accelFwd - GameManager.accelBack : 0;
                float target = throttle > 0 ? throttle * (GameManager.shift ? 45f : 30f) : throttle * 8f;
                if (!player || stopCar || brakeTimer > 0 || GameManager.brake)
                {
                    target = 0;
                }
                // Speeding up gains 8 m/s each second; slowing down, braking or turning back loses 15.
                bool slowing = Mathf.Abs(target) < Mathf.Abs(fwd) || target * fwd < 0;
                fwd = Mathf.MoveTowards(fwd, target, (slowing ? 15f : 8f) * dt);
                // Full steering comes at 5 m/s and turns 60 degrees a second, the other way in reverse.
                if (player)
                {
                    transform.Rotate(0, GameManager.steerAmount * 60f * Mathf.Clamp(fwd / 5f, -1f, 1f) * dt, 0);
                }
                rb.velocity = transform.forward * fwd + Vector3.up * rb.velocity.y;
            }

            // Automatic box: a gear for each 35 km/h up to the fifth, gear 0 while reversing; the
            // RPM climbs from 800 to 5000 through each gear.
            aiv.vehicleSpeed = rb.velocity.magnitude * 3.6f;
            aiv.currentGear = fwd < -0.1f ? 0 : Mathf.Min(1 + (int)(aiv.vehicleSpeed / 35f), 5);
            aiv.neutralGear = aiv.vehicleSpeed < 1;
            float inGear = Mathf.Clamp01((aiv.vehicleSpeed - (Mathf.Max(aiv.currentGear, 1) - 1) * 35f) / 35f);
            aiv.motorRPM = 800 + 4200 * inGear;
        }
    }
}
