/*
 * Kills anything that sinks in this water trigger. A GG-tagged collider more than 1.5 units below
 * the water's origin takes fatal explosion damage. A vehicle whose driver seat holds the GG-tagged
 * player forces that player out if they are getting in or out, and the vehicle is then destroyed
 * through VehicleHit.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace MyTPS
{
    public class Water : MonoBehaviour
    {
        float t;
        private void OnTriggerStay(Collider other)
        {
            // Positive when the other object is below this transform. For example, water at y 10
            // and the player at y 8 gives 2, which is past the 1.5 threshold.
            float dist = transform.position.y - other.transform.position.y;

            if (other.CompareTag("GG") && dist > 1.5f)
            {
                // 999 damage is passed to make the hit fatal.
                other.GetComponent<StatesManager>().ExplosionHit(999f, false, false, true);
                Analytics.CustomEvent("death_from_water");
            }

            if (other.CompareTag("Vehicle"))
            {
				// Requires CarComponents on the vehicle root, at least one child in seat 0, that
				// child tagged GG, and the player's DriveVehicle gettingIntoOut flag.
				if (other.transform.root.GetComponent<CarComponents>() && other.transform.root.GetComponent<CarComponents>().sitPoint[0].childCount != 0 && other.transform.root.GetComponent<CarComponents>().sitPoint[0].GetChild(0).CompareTag("GG") && PlayerManager.inst.player.GetComponent<DriveVehicle>().gettingIntoOut)
                {
                    PlayerManager.inst.player.GetComponent<DriveVehicle>().FastOut();
                }
                if (other.transform.root.GetComponent<VehicleHit>())
                {
                    // 9999 damage is passed to wreck the vehicle. The analytics event is logged on
                    // every physics step while it stays inside.
                    other.transform.root.GetComponent<VehicleHit>().HitVehicle(9999f);
                    Analytics.CustomEvent("death_from_water");
                }
            }
        }
    }
}
