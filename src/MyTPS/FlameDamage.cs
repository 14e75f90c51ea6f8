/*
 * Plays the attached particle system while Fire is held and turns particle collisions into damage.
 * StatesManager targets get FlameHit, and Vehicle-tagged objects take 8 damage through their
 * parent VehicleHit, credited to this object's root. A bike with someone on its sitPoint also
 * burns that rider.
 */
using System.Collections.Generic;
using UnityEngine;
using CnControls;

namespace MyTPS
{
    public class FlameDamage : MonoBehaviour
    {
        private ParticleSystem ps;
        private List<ParticleCollisionEvent> coll;

        void Start()
        {
            ps = GetComponent<ParticleSystem>();

            coll = new List<ParticleCollisionEvent>();
        }

        private void Update()
        {
            // The system starts only on the frame Fire is pressed, and Stop runs on every frame
            // the button is up, so releasing Fire stops emission.
            if (CnInputManager.GetButtonDown("Fire"))
            {
                ps.Play();

            }

            if (CnInputManager.GetButton("Fire") == false)
            {
                ps.Stop();
            }
        }

        private void OnParticleCollision(GameObject other)
        {
            if (other.GetComponent<StatesManager>())
            {
                other.GetComponent<StatesManager>().FlameHit();
            }

            if (other.CompareTag("Vehicle"))
            {
                // GetComponentInParent searches upward from the hit collider, so a collider on a
                // child of the vehicle still reaches the VehicleHit above it.
                other.GetComponentInParent<VehicleHit>().HitVehicle(8, transform.root, true);

                if (other.GetComponentInParent<BikeComponents>() && other.GetComponentInParent<BikeComponents>().sitPoint.childCount != 0)
                {
                    other.GetComponentInParent<BikeComponents>().sitPoint.GetComponentInChildren<StatesManager>().FlameHit();
                }
            }
        }
    }
}
