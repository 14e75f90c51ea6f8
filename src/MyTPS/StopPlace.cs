/*
 * Decides whether the player's car sits in a parking spot made of child box colliders. Each
 * collider carries a TriggerPlace that sends Triggered to this object. When every child reports
 * triggered, it calls MissionController.PlayerCarInPlace; otherwise it calls PlayerOutOfPlace.
 * Enabling resets the children, finds the car by the GG tag and adds a minimap marker, which
 * disabling removes.
 */
using UnityEngine;

namespace MyTPS
{
    public class StopPlace : MonoBehaviour
    {
        public BoxCollider[] boxCollider;
        public Transform playerCar;

        private MissionController missionController;

        private void Awake()
        {
            // Awake replaces any inspector assignment. Every child BoxCollider is expected to
            // carry a TriggerPlace, because Reset and Triggered call into it without a null check.
            boxCollider = GetComponentsInChildren<BoxCollider>();
            missionController = FindObjectOfType<MissionController>();
        }
        private void OnEnable()
        {
            Reset();
            playerCar = GameObject.FindGameObjectWithTag("GG").transform.root;
            Minimap.inst.AddObject(transform, 3);
        }

        private void OnDisable()
        {
            Minimap.inst.RemoveObject(transform);
        }

        private void Reset()
        {           
            foreach (var item in boxCollider)
            {
                item.GetComponent<TriggerPlace>().Reset();
            }
        }

        /// <summary>
        /// Reached through SendMessage from TriggerPlace. The bool is ignored and the flags are
        /// recounted, so with three colliders all three must be triggered before PlayerCarInPlace
        /// is called.
        /// </summary>
        private void Triggered(bool _triggered)
        {
            int i = 0;
            foreach (var item in boxCollider)
            {
                if (item.GetComponent<TriggerPlace>().triggered)
                {
                    i++;
                }
            }

            if (i == boxCollider.Length)
            {
                missionController.PlayerCarInPlace(playerCar);
            }
            else
            {
                missionController.PlayerOutOfPlace();
            }

        }

        private bool InSameDirection()
        {
            Vector3 f = transform.TransformDirection(Vector3.right);
            if (playerCar)
            {
                Vector3 toOther = playerCar.position - transform.position;
                if (Vector3.Dot(f, toOther) < 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }
}
