using CnControls;
using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// The player's camera rig: it follows the player tagged GG and turns from the look touchpad
    /// ("Mouse X", "Mouse Y"). mainCamera sits under it, so the rig keeps working while the intro
    /// switches the camera off.
    /// </summary>
    public class CameraHandler : MonoBehaviour
    {
        public Camera mainCamera;
        /// <summary>
        /// Set from the "Sens" setting: a pixel of touchpad drag turns rotateSpeed * 10 degrees, so
        /// the default 0.023 turns half round over about 780 pixels.
        /// </summary>
        public float rotateSpeed = 0.023f;
        /// <summary>
        /// The rig's yaw in degrees; InputHandler moves the player against it.
        /// </summary>
        [HideInInspector]
        public float LookAngle;

        private Transform target;
        private float tiltAngle;
        private float deathTime;

        private void Start()
        {
            target = GameObject.FindGameObjectWithTag("GG").transform;
            ReInit();
        }

        private void LateUpdate()
        {
            float d = Time.deltaTime;
            if (deathTime > 0)
            {
                // The touchpad is ignored while the view circles the body and looks down on it.
                deathTime -= d;
                LookAngle += 20 * d;
                tiltAngle = Mathf.MoveTowards(tiltAngle, 45, 20 * d);
            }
            else
            {
                LookAngle += CnInputManager.GetAxis("Mouse X") * rotateSpeed * 10;
                tiltAngle = Mathf.Clamp(tiltAngle - CnInputManager.GetAxis("Mouse Y") * rotateSpeed * 10, -35, 60);
            }
            transform.position = Vector3.Lerp(transform.position, target.position, d * 10);
            transform.rotation = Quaternion.Euler(tiltAngle, LookAngle, 0);
        }

        /// <summary>
        /// Puts the rig on the player, behind the way the player faces, level.
        /// </summary>
        public void ReInit()
        {
            deathTime = 0;
            tiltAngle = 0;
            LookAngle = target.eulerAngles.y;
            transform.position = target.position;
            transform.rotation = Quaternion.Euler(0, LookAngle, 0);
        }

        public void DeathCamera(float seconds)
        {
            deathTime = seconds;
        }
    }
}
