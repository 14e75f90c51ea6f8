using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points, sounds and camera views a rider uses while on this bike.
/// </summary>
public class BikeComponents : MonoBehaviour
{
    public Transform leftHandleTrigger;               // The point to which the left hand animates.
    public Transform rightHandleTrigger;              // The point to which the right hand animates.
    public Transform sitPoint;                        // sit point.
    /// <summary>
    /// One clip is chosen from this set when the rider is kicked off.
    /// </summary>
    public AudioClip[] deathSoundClips;               //seat audio clip playing death voice sound on kickoff.
    public CameraViewSetting cameraViewSetting;       // Camera view setting.
    // Use this class to set the distance and height of camera with on bike mode.
    [System.Serializable]
    public class CameraViewSetting {
        /// <summary>
        /// Camera positions to use in bike mode.
        /// </summary>
        public List<Transform> cameraViews;
        /// <summary>
        /// Distance, height and angle set the camera's follow offset while riding.
        /// </summary>
        public float distance = 5.0f;
        public float height = 1.0f;
        public float Angle = 20.0f;
    }
}
