using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// A vehicle's state: who drives it, its health, the gauges VehicleControl keeps for the
    /// tachometer, and the AI that drives it along the road nodes while vehicleStatus is AI.
    /// </summary>
    public class AIVehicle : MonoBehaviour
    {
        public VehicleStatus vehicleStatus;
        public VehicleType vehicleType;
        public float health = 1000;

        [Header("AI route")]
        public WayMove wayMove;
        public string myStatue;
        public Transform currentNode, nextNode, lastNode;
        public float forwardSpeed = 12;   //Скорость AI в м/с
        [HideInInspector]
        public bool react, stop, dead;
        /// <summary>
        /// True while the AI has the wheel, so the player's own car never has it.
        /// </summary>
        public bool startCar => vehicleStatus == VehicleStatus.AI && !dead;

        [Header("Gauges")]
        public bool automaticGear = true;
        [HideInInspector]
        public bool neutralGear;
        /// <summary>
        /// Gear 0 is reverse, 1 and up the forward gears; speed is in km/h.
        /// </summary>
        [HideInInspector]
        public int currentGear;
        [HideInInspector]
        public float motorRPM, vehicleSpeed;

        [HideInInspector]
        public Rigidbody rb;

        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        private void FixedUpdate()
        {
            if (!startCar || nextNode == null)
                return;

            Vector3 to = nextNode.position - transform.position;
            to.y = 0;
            // A node within 3 units counts as reached, and the route moves one node on.
            if (to.sqrMagnitude < 9)
            {
                lastNode = currentNode;
                currentNode = nextNode;
                nextNode = currentNode.GetComponent<Node>().nextNode;
                return;
            }
            // Turns up to 60 degrees a second toward the node; stop brakes to a standstill.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(to), 60 * Time.fixedDeltaTime);
            float speed = Mathf.MoveTowards(Vector3.Dot(rb.velocity, transform.forward), stop ? 0 : forwardSpeed, 8 * Time.fixedDeltaTime);
            rb.velocity = transform.forward * speed + Vector3.up * rb.velocity.y;
        }

        /// <summary>
        /// Occupants react to the shooter. At zero health the car is dead: a player inside dies in
        /// it (StatesManager.DeathInVehicle takes them out through DriveVehicle.DeathInCar), the
        /// engine is off for good and the wreck is left to DestroyGameObject.
        /// </summary>
        public void HitVehicle(float damage, Transform shooter, bool fromGG)
        {
            if (dead)
                return;
            if (shooter != null)
            {
                foreach (AIManager ai in GetComponentsInChildren<AIManager>())
                {
                    ai.Reaction(shooter, null, true, true);
                }
            }
            health -= damage;
            if (health > 0)
                return;

            if (GameManager.instance.player.root == transform)
            {
                GameManager.instance.player.GetComponent<StatesManager>().DeathInVehicle(false);
            }
            dead = true;
            vehicleStatus = VehicleStatus.EmptyOff;
            DestroyGameObject dgo = GetComponent<DestroyGameObject>();
            if (dgo != null)
            {
                dgo.wreckage = true;
            }
        }
    }
}
