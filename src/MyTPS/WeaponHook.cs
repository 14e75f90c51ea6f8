using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Sits on a weapon's model and gives it a voice and its muzzle effects.
    /// </summary>
    public class WeaponHook : MonoBehaviour
    {
        [HideInInspector]
        public ParticleSystem[] particles;
        private AudioSource source;

        /// <summary>
        /// Runs while the model is still hidden, so inactive particle systems are collected too. A
        /// model without its own AudioSource gets one.
        /// </summary>
        public void Init()
        {
            particles = GetComponentsInChildren<ParticleSystem>(true);
            source = GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
        }

        /// <summary>
        /// A missing clip plays nothing.
        /// </summary>
        public void PlayAudio(AudioClip clip, int volume)
        {
            if (clip != null)
            {
                source.PlayOneShot(clip, volume);
            }
        }
    }
}
