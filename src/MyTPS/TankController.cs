/*
 * Reads the tank buttons and axes each frame and forwards them to TargetTank, which is hidden in
 * the inspector and so must be set from code. Nothing runs with no tank or while timeScale is 0.
 * SwitchGun and FireWeapon are public and null-check TargetTank themselves.
 */
using CnControls;
using UnityEngine;

namespace MyTPS
{
    public class TankController : MonoBehaviour
    {
        [HideInInspector]
        public Tank TargetTank;         

        private void Update()
        {
            if (TargetTank == null || Time.timeScale == 0)
                return;

            // GetButton is true on every held frame, so holding FireTank calls FireWeapon each
            // frame, and the launcher's FireRate limits the actual shots.
            if (CnInputManager.GetButton("FireTank"))
            {
                FireWeapon();
            }
            // GetButtonDown is true only in the frame of the press, so one press switches once.
            if (CnInputManager.GetButtonDown("SwitchGunTank"))
            {
                SwitchGun();
            }

            var moveVector = new Vector2(CnInputManager.GetAxis("TankHor"), CnInputManager.GetAxis("TankVer"));
            // Aim input is scaled to a tenth before Tank.Aim multiplies it by TurretSpeed.
            var aimVector = new Vector2(CnInputManager.GetAxis("TankHor2"), CnInputManager.GetAxis("TankVer2")) * 0.1F;
            TargetTank.Aim(aimVector);
            TargetTank.Move(moveVector);
        }

        public void SwitchGun()
        {
            if(TargetTank == null)
            {
                return;
            }
            TargetTank.SwitchWeapon();
        }

        public void FireWeapon()
        {
            if (TargetTank == null)
            {
                return;
            }
            TargetTank.FireWeapon();
        }        
    }
}
