// Stand-in for the EZ Camera Shake package: one-off shakes that offset the object's local position and fade away.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        internal readonly float magnitude, fadeIn, fadeOut;
        internal float time;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            this.magnitude = magnitude; fadeIn = fadeInTime; fadeOut = fadeOutTime;
        }

        // Rises over fadeIn, then falls to zero over fadeOut.
        public float CurrentFade
        {
            get
            {
                if (time < fadeIn) return fadeIn > 0f ? time / fadeIn : 1f;
                return fadeOut > 0f ? Mathf.Clamp01(1f - (time - fadeIn) / fadeOut) : 0f;
            }
        }
        public bool IsDone { get { return time >= fadeIn + fadeOut; } }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        Vector3 applied;

        void Awake() { Instance = this; }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
            shakes.Add(s);
            return s;
        }

        // Replaces last frame's offset with this frame's, so the rest pose comes back when the shakes end.
        void Update()
        {
            Vector3 offset = Vector3.zero;
            foreach (CameraShakeInstance s in shakes.ToArray())
            {
                s.time += Time.deltaTime;
                if (s.IsDone) { shakes.Remove(s); continue; }
                float amount = s.magnitude * s.CurrentFade;
                offset += new Vector3(Random.Range(-1f, 1f) * DefaultPosInfluence.x, Random.Range(-1f, 1f) * DefaultPosInfluence.y, Random.Range(-1f, 1f) * DefaultPosInfluence.z) * amount;
            }
            transform.localPosition = transform.localPosition - applied + offset;
            applied = offset;
        }
    }
}
