using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Follows the vehicle the player is in from behind and above, looking at it.
    /// </summary>
    public class VehicleCamera : MonoBehaviour
    {
        public Transform target;

        private void LateUpdate()
        {
            if (target == null)
                return;
            // Six units behind and 2.5 above the target, closing a fifth of the gap each frame at
            // 50 fps, so the camera swings after the car instead of being fixed to it.
            Vector3 pos = target.position - target.forward * 6f + Vector3.up * 2.5f;
            transform.position = Vector3.Lerp(transform.position, pos, Mathf.Clamp01(10f * Time.deltaTime));
            transform.LookAt(target.position + Vector3.up);
        }
    }
}
