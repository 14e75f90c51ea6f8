/*
 * Eases the crosshair rect's size toward the shared targetSpread, which other code can raise.
 * Meanwhile targetSpread itself decays toward defaultSpread each frame.
 */
using UnityEngine;
using MyTPS;

namespace MyTPS
{
    // Fixed UI
    public class Crosshair : MonoBehaviour
    {
        public Vector2Variable targetSpread;
        public RectTransform cross;
        public float spreadSpeed = 5.0f;                 // UI cross speed
        public Vector2 defaultSpread;               
        public Vector2 maxSpread = new Vector2(180, 180);// Max spread
       
        float t;

        Vector2 curSpread;

        private void Update()
        {
            t = Time.deltaTime * spreadSpeed;

            // Only x is compared; when it is over the limit, both axes are replaced by maxSpread.
            if (targetSpread.value.x > maxSpread.x)
            {
                targetSpread.value = maxSpread;
            }

            curSpread = Vector2.Lerp(curSpread, targetSpread.value, t);

            cross.sizeDelta = curSpread;

            // At 60 fps this closes about 1.7% of the gap per frame, against about 8% for the
            // displayed size at speed 5, so the cross lags the target only briefly.
            targetSpread.value = Vector2.Lerp(targetSpread.value, defaultSpread, Time.deltaTime);
        }
    }
}
