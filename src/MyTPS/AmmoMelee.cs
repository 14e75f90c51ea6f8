/*
 * Each frame, the two ammo text labels are made fully transparent while the current weapon is
 * melee, and shown in white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{

  public class AmmoMelee : MonoBehaviour
  {
    public StatesManager states;
    public Text curAmmo;
    public Text curCar;

    private void Update()
    {
      if (states.curWeapon.w_actual.weaponType == WeaponType.melee)
      {
        curAmmo.color = Color.clear;
        curCar.color = Color.clear;
      }
      else
      {
        curAmmo.color = Color.white;
        curCar.color = Color.white;
      }
    }
  }
}
