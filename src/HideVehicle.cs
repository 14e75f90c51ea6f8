/*
 * Keeps a vehicle hidden until its PlayerPrefs key "CarHave" plus id is set, and shows it on the
 * minimap in the meantime. Once the AIVehicle on the same object reports a player driver, it
 * removes the marker, points the navigation arrow at the base and shows a message. For ids 1 to 5
 * it also sends an analytics event. UnlockCar sets the key to 1, so later loads skip all of this.
 */
using MyTPS;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;

public class HideVehicle : MonoBehaviour
{
    public int id;
    private bool hide;
    private bool find;

    private AIVehicle aiv;

    private void Start()
    {
        // hide is true when the key is missing or 0. Only then is aiv fetched, so Update depends
        // on hide being true before it reads aiv.
        hide = (PlayerPrefs.GetInt("CarHave" + id.ToString(), 0) == 0) ? true : false;
        if (hide)
        {
            aiv = GetComponent<AIVehicle>();
            StartCoroutine(MinimapIE());
        }
    }

    private IEnumerator MinimapIE()
    {
        // Waiting for the end of the frame lets every other object's Start and Update in that
        // frame run before the marker is added.
        yield return new WaitForEndOfFrame();
        Minimap.inst.AddObject(transform, 4);
    }

    private void Update()
    {
        if (hide && !find)
        {
            if (aiv.vehicleStatus == VehicleStatus.Player)
            {
                // find is set first so this block runs only once, on the first frame the player
                // drives. The key itself is written only by UnlockCar.
                find = true;
                Minimap.inst.RemoveObject(transform);
                NavigationArrow.inst.RotateOnOff(PlayerManager.inst.baseTr, true);
                PlayerManager.inst.TextMessage(5, "Return the car to the Base", true);
                switch (id)
                {
                    case 1:
                        Analytics.CustomEvent("Found_F150");
                        break;

                    case 2:
                        Analytics.CustomEvent("Found_Ram");
                        break;

                    case 3:
                        Analytics.CustomEvent("Found_Challenger");
                        break;

                    case 4:
                        Analytics.CustomEvent("Found_Camaro");
                        break;

                    case 5:
                        Analytics.CustomEvent("Found_Escalade");
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public void UnlockCar()
    {
        PlayerPrefs.SetInt("CarHave" + id.ToString(), 1);
        PlayerManager.inst.TextMessage(2, "Unlock the car", true);
    }
}
