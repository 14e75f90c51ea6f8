/*
 * Drives a day-night cycle from game time. Each frame UpdateSky turns Time.time into a minute of a
 * 1440-minute day. It then fades the main light, the skybox exposure and the lens flare up between
 * hours 6 and 10 and down after hour 16. The other lights copy the main light's intensity only
 * while it is below 0.4.
 */
using UnityEngine;
namespace MyTPS
{
    public class DayNight : MonoBehaviour
    {
        public float startHour = 0;
        public float secondsPerMinute = 0.625f;
        public Light[] lightSun;
        public LensFlare flare;
        public Material skybox;

        private float smoothMin;

        void Start()
        {
            // A zero rate would divide by zero in UpdateSky.
            if (secondsPerMinute == 0)
                secondsPerMinute = 0.01f;
            skybox.SetFloat("_Exposure", 0.5f);
        }
        void Update()
        {
            UpdateSky();
        }

        public void UpdateSky()
        {
            if (secondsPerMinute == 0)
                secondsPerMinute = 0.01f;
            // With the default 0.625 seconds per game minute, a full day lasts 1440 × 0.625 = 900
            // seconds; the next line wraps the total into 0..1440.
            smoothMin = Time.time / secondsPerMinute + startHour * 60;
            smoothMin -= Mathf.Floor(smoothMin / 1440) * 1440;

            float hour = smoothMin / 60;

            if (hour > 6 && hour < 10)  //6-10  рассвет
            {
                // At hour 8, lerp is 0.5, which gives intensity 0.6 and exposure 0.3.
                float lerp = (hour - 6) / 4;
                lightSun[0].intensity = Mathf.Lerp(0.2f, 1, lerp);
                skybox.SetFloat("_Exposure", Mathf.Lerp(0.1f, 0.5f, lerp));
                if (lightSun[0].intensity < 0.4)
                {
                    for (int i = 1; i < lightSun.Length; i++)
                    {
                        lightSun[i].intensity = lightSun[0].intensity;
                    }
                }
                flare.brightness = Mathf.Lerp(0, 1, lerp);
            }
            if (hour > 16)      //16-20  закат
            {
                // lerp reaches 1 at hour 20 and 2 at midnight; Mathf.Lerp clamps t, so from 20
                // onward the night values hold. Outside both ranges nothing is written and the
                // last values stay.
                float lerp = (hour - 16) / 4;
                lightSun[0].intensity = Mathf.Lerp(1, 0.2f, lerp);
                skybox.SetFloat("_Exposure", Mathf.Lerp(0.5f, 0.1f, lerp));
                if (lightSun[0].intensity < 0.4)
                {
                    for (int i = 1; i < lightSun.Length; i++)
                    {
                        lightSun[i].intensity = lightSun[0].intensity;
                    }
                }
                flare.brightness = Mathf.Lerp(1, 0, lerp);
            }
        }
    }
}
