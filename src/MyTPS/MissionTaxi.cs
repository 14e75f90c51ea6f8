/*
 * Runs one taxi fare each time its GameObject is enabled, using a scene passenger object that is
 * reused between fares. Activation picks a random pickup spot and a random drop-off spot from the
 * same zone list. It also moves the passenger to its start point and adds a Passenger component
 * that fails the mission if the passenger dies or runs. The first action press brakes the player's
 * car and hands it to the passenger's AIManager. The second press makes the passenger get out and
 * sends MissionComplete with the trip distance to the parent object.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace MyTPS
{
    public class MissionTaxi : MonoBehaviour
    {
        public Transform containerCarGetPoints;
        /// <summary>
        /// Filled once from the container's children. Both pickup and drop-off are drawn from this
        /// list.
        /// </summary>
        List<Transform> carGetPoints = new List<Transform>();
        public Transform passengerGetPoint;
        public GameObject stopPlace;

        bool passengerSeated;
        public GameObject passenger;
        VehicleControl playerCar;

        Transform carGetPoint;
        Transform carSetPoint;
        Vector3 carGetPos;
        Vector3 carSetPos;

        public float distance;

        private void OnEnable()
        {
            Reset();
        }

        void Reset()
        {
            passengerSeated = false;
            if (carGetPoints.Count == 0)
            {
                foreach (Transform t in containerCarGetPoints)
                {
                    carGetPoints.Add(t);
                }
            }
            GetCarGetPos();
            GetCarSetPos();
            // A new Passenger component is added on every activation. Deactivate and the
            // Passenger's own handlers remove it when a fare ends.
            InitPassenger();
        }

        void InitPassenger()
        {
            passenger.transform.position = passengerGetPoint.position;
            passenger.GetComponent<AIManager>().InitTaxi();
            // Passenger listens for death and for the run state and then calls MissionFailed.
            passenger.AddComponent<Passenger>();
        }

        void GetCarGetPos()
        {
            carGetPoint = carGetPoints[Random.Range(0, carGetPoints.Count)];
            carGetPos = new Vector3(Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.x, carGetPoint.GetComponent<Collider>().bounds.max.x),
                                                        carGetPoint.position.y, Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.z, carGetPoint.GetComponent<Collider>().bounds.max.z));
            // The pickup marker uses the raw random point without grounding it.
            stopPlace.transform.position = carGetPos;
            stopPlace.transform.rotation = carGetPoint.rotation;
            stopPlace.SetActive(true);
        }

        void GetCarSetPos()
        {
            // Drawn from the pickup list, so the drop-off can land in the same zone as the pickup,
            // which gives a short distance.
            carSetPoint = carGetPoints[Random.Range(0, carGetPoints.Count)];
            carSetPos = new Vector3(Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.x, carSetPoint.GetComponent<Collider>().bounds.max.x),
                                                    carSetPoint.position.y, Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.z, carSetPoint.GetComponent<Collider>().bounds.max.z));
            distance = (carSetPos - carGetPos).magnitude;
        }

        //mission is active
        void Start()
        {
            // The passenger is assigned in the scene, so this only runs InitPassenger if that
            // reference is empty.
            if (!passenger)
            {
                InitPassenger();
            }
        }

        public void OnBtnAction()
        {
            if (!passengerSeated)
            {
                passengerSeated = true;
                stopPlace.transform.position = carSetPos;
                stopPlace.transform.rotation = carSetPoint.rotation;
                // The car is found from the root of the player object held by GameManager and kept
                // in playerCar for the second press.
                playerCar = GameManager.instance.player.transform.root.GetComponent<VehicleControl>();
                playerCar.LongBrake();
                // Hands the car's transform to the passenger AI, which runs the boarding
                // behaviour.
                passenger.GetComponent<AIManager>().TaxiComponent(playerCar.transform);
            }
            else
            {
                Analytics.CustomEvent("taxi_complete");
                passengerSeated = false;
                passenger.GetComponent<AIManager>().getOut = true;
                // Enabling DestroyGameObject lets the passenger object remove itself after getting
                // out.
                passenger.GetComponent<DestroyGameObject>().enabled = true;
                // Removed before MissionComplete so the passenger's later running or death no
                // longer fails the mission.
                Destroy(passenger.GetComponent<Passenger>());
                transform.parent.SendMessage("MissionComplete", distance);
                playerCar.LongBrake();
            }
        }

        /// <summary>
        /// If seated, the passenger is told to get out. Otherwise a passenger that is neither
        /// leaving nor afraid is sent to walk away.
        /// </summary>
        void Deactivate()
        {
            if (passengerSeated)
            {
                passengerSeated = false;
                passenger.GetComponent<AIManager>().getOut = true;
            }
            else
            {
                if (!passenger.GetComponent<AIManager>().getOut && !passenger.GetComponent<AIManager>().fear)
                {
                    passenger.GetComponent<AIManager>().ChangeAIState(AIStates.walkAway);
                }
            }
            if (passenger.GetComponent<Passenger>())
            {
                Destroy(passenger.GetComponent<Passenger>());
            }
            // In every case the passenger object is left to remove itself through
            // DestroyGameObject.
            passenger.GetComponent<DestroyGameObject>().enabled = true;
        }
    }
}
