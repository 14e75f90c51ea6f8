/*
 * An asset that holds a set of audio clips and a pitch range, and hands out a random clip and a
 * random pitch from them.
 */
using UnityEngine;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Audio Holder")]
    public class AudioHolder : ScriptableObject
    {
        public AudioClip[] clips;
        public float minPitch = 1;
        public float maxPitch = 1;

        public AudioClip GetClip()
        {
            // The integer Random.Range excludes its upper bound, so idx runs from 0 to Length-1;
            // an empty array makes the index throw.
            int idx = Random.Range(0, clips.Length);
            return clips[idx];

        }

        public float GetPitch()
        {
            return Random.Range(minPitch, maxPitch);
        }
    }
}
