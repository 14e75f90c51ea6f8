using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// A weapon as one character holds it: loaded and carried rounds, the time of the last shot and
    /// the model instance in the hand with its hook.
    /// </summary>
    [System.Serializable]
    public class RuntimeWeapon
    {
        public Weapon w_actual;
        public int curAmmo;
        public int curCarrying;
        public float lastFired;
        public GameObject m_instance;
        public WeaponHook w_hook;

        /// <summary>
        /// Uses one round, flashes the muzzle and plays the shot. The fire-rate check is the
        /// caller's.
        /// </summary>
        public void ShootWeapon()
        {
            curAmmo--;
            foreach (ParticleSystem p in w_hook.particles)
            {
                p.Play();
            }
            PlayAudio();
        }

        public void PlayAudio()
        {
            w_hook.PlayAudio(w_actual.audio.shoot, 1);
        }
    }
}
