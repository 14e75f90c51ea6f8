/*
 * Runs one cargo delivery whenever its GameObject is enabled. It picks a random pickup zone and a
 * random drop-off zone, places a random cargo prefab and moves the shared stop marker to the
 * pickup spot. The first action press hides the cargo and moves the marker to the drop-off. The
 * second press sends MissionComplete with the straight-line pickup-to-drop-off distance to the
 * parent object. Deactivate, received through SendMessage, destroys the spawned cargo.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace MyTPS
{
    public class MissionCargo : MonoBehaviour
    {
        public Transform containerCarGetPoints, containerCarSetPoints;
        /// <summary>
        /// Filled once from the children of the containers, then reused on every later activation.
        /// </summary>
        List<Transform> carGetPoints = new List<Transform>();
        List<Transform> carSetPoints = new List<Transform>();

        public Transform passengerGetPoint;
        public GameObject stopPlace;

        public GameObject[] cargoPrefabs;

        bool cargoTaked;
        public GameObject cargo;
        VehicleControl playerCar;

        Transform carGetPoint;
        Transform carSetPoint;
        Vector3 carGetPos;
        Vector3 carSetPos;

        public float distance;

        private void OnEnable()
        {
            // Runs on every activation, so each started mission gets new points and a new cargo
            // object.
            Reset();
        }

        void Reset()
        {
            cargoTaked = false;
            if (carGetPoints.Count == 0)
            {
                foreach (Transform t in containerCarGetPoints)
                {
                    carGetPoints.Add(t);
                }
            }
            if (carSetPoints.Count == 0)
            {
                foreach (Transform t in containerCarSetPoints)
                {
                    carSetPoints.Add(t);
                }
            }
            GetCarGetPos();
            GetCarSetPos();
            InitCargo();
        }

        void InitCargo()
        {
            // Picks a random prefab, since the integer Random.Range excludes the upper bound. The
            // cargo is placed on the ground below passengerGetPoint, or at the world origin if the
            // raycast hits nothing.
            cargo = Instantiate(cargoPrefabs[Random.Range(0, cargoPrefabs.Length)], Vector3.zero, Quaternion.identity);
            cargo.transform.position = MissionController.CheckGround(passengerGetPoint.position);
            cargo.transform.rotation = passengerGetPoint.rotation;
        }

        void GetCarGetPos()
        {
            carGetPoint = carGetPoints[Random.Range(0, carGetPoints.Count)];
            // Picks a random x and z inside the chosen zone's collider bounds, keeping the zone
            // transform's height.
            carGetPos = new Vector3(Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.x, carGetPoint.GetComponent<Collider>().bounds.max.x),
                                                        carGetPoint.position.y, Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.z, carGetPoint.GetComponent<Collider>().bounds.max.z));
            // The marker sits 1.3 units above the ground found below the picked spot.
            stopPlace.transform.position = MissionController.CheckGround(carGetPos) + new Vector3(0f, 1.3f, 0f);

            stopPlace.transform.rotation = carGetPoint.rotation;
            stopPlace.SetActive(true);
        }

        void GetCarSetPos()
        {
            carSetPoint = carSetPoints[Random.Range(0, carSetPoints.Count)];
            carSetPos = new Vector3(Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.x, carSetPoint.GetComponent<Collider>().bounds.max.x),
                                                    carSetPoint.position.y, Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.z, carSetPoint.GetComponent<Collider>().bounds.max.z));
            // The straight-line distance between the two points. MissionController turns it into
            // the payout.
            distance = (carSetPos - carGetPos).magnitude;
        }

        //mission is active
        void Start()
        {
            // OnEnable runs before Start, so cargo normally already exists here. A new one is only
            // made if it is missing.
            if (!cargo)
            {
                InitCargo();
            }
        }

        public void OnBtnAction()
        {
            if (!cargoTaked)
            {
                cargoTaked = true;
                // Unlike the pickup marker, the drop-off marker uses carSetPos directly, with no
                // ground raycast or height offset.
                stopPlace.transform.position = carSetPos;
                stopPlace.transform.rotation = carSetPoint.rotation;
                stopPlace.SetActive(true);
                cargo.SetActive(false);
            }
            else
            {
                this.cargoTaked = false;
                Analytics.CustomEvent("cargo_complete");
                // Sent up to the parent object, whose MissionComplete(float) handler, such as
                // MissionController's, receives the distance.
                transform.parent.SendMessage("MissionComplete", distance);
            }
        }

        /// <summary>
        /// Called through SendMessage when the mission ends for any reason. The cargo is destroyed
        /// in both states and the reference is cleared.
        /// </summary>
        void Deactivate()
        {
            if (cargoTaked)
            {
                cargoTaked = false;
                Destroy(cargo);
            }
            else
            {
                Destroy(cargo);
            }
            cargo = null;
        }
    }
}
