/*
 * Points a UI arrow at a target transform and shows the distance to it in whole metres. Other
 * scripts switch it on and off through the static inst with RotateOnOff.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{
    public class NavigationArrow : MonoBehaviour
    {
        public static NavigationArrow inst;

        public Transform arrow;
        public Transform target;

        public GameObject meter;
        public bool rotate;

        private Text textMeters;

        private void Awake()
        {
            textMeters = meter.GetComponent<Text>();
            NavigationArrow.inst = this;
        }

        private void Update()
        {
            if (rotate)
            {
                // Only updates while rotate is set, so a null target is never read while the arrow
                // is off.
                arrow.rotation = Quaternion.LookRotation(target.position - arrow.position);
                // The "00" format rounds to at least two digits. For example, 7.4 shows "07 m" and
                // 123.6 shows "124 m".
                textMeters.text = Vector3.Distance(target.position, arrow.position).ToString("00") + " m";
            }
        }

        public void RotateOnOff(Transform t, bool on)
        {
            if (on)
            {
                this.rotate = true;
                target = t;
                arrow.gameObject.SetActive(true);
                // Clears the text until the next Update writes the distance.
                textMeters.text = string.Empty;
                meter.SetActive(true);
            }
            else
            {
                this.rotate = false;
                arrow.gameObject.SetActive(false);
                meter.SetActive(false);
            }
        }

    }
}
