/*
 * Fires pooled TankRocket objects from this transform, limited by FireRate. Each shot spawns a
 * pooled Muzzle effect parented to the launcher and jitters forward by Spread. It then adds
 * ForceShoot along that direction, plays a random gun clip and, if shake is set, shakes the
 * camera. Tank toggles OnActive when it switches weapons.
 */
using UnityEngine;

namespace MyTPS
{
    public class WeaponLauncher : MonoBehaviour
    {
        public bool OnActive = false;
        public GameObject Missile;
        public GameObject Muzzle;
        public float FireRate = 0.1f;
        public float Spread = 1;
        public float ForceShoot = 8000;
        public AudioClip[] SoundGun;
        public AudioClip SoundReloading;
        public AudioClip SoundReloaded;        
        public float MuzzleLifeTime = 2;
        public bool shake;

        private float nextFireTime = 0;

        private AudioSource audioSource;

        private void Start()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void Shoot()
        {
            // After a shot, nextFireTime is time plus FireRate, so shots are more than FireRate
            // apart. At 0.1, that means over 0.1 s apart.
            if (Time.time > nextFireTime)
            {
                nextFireTime = Time.time;
                if (shake)
                {
                    EZCameraShake.CameraShaker.Instance.ShakeOnce(4f, 6f, 0.2f, 1.2f);
                }
                Vector3 pos = transform.position;
                Quaternion rot = transform.rotation;

                GameObject muzzle = ObjectPooler.instance.SpawnFromPool("Muzzle", pos, rot);
                muzzle.GetComponent<ParticleSystem>().Play();
                // Parenting the muzzle effect makes it follow the launcher while it plays.
                muzzle.transform.parent = transform;

                // Each axis of forward gets up to Spread/100 added. With Spread 1, that is up to
                // ±0.01 per axis, a deviation of under about 1 degree.
                Vector3 fakeRate = new Vector3(Random.Range(-Spread, Spread), Random.Range(-Spread, Spread), Random.Range(-Spread, Spread)) / 100;
                Vector3 newFWD = transform.forward + fakeRate;

                rot = Quaternion.LookRotation(newFWD);
                GameObject missile = ObjectPooler.instance.SpawnFromPool("TankRocket", pos, rot);

                missile.GetComponent<Rigidbody>().AddForce(newFWD * ForceShoot);
                // The int overload of Random.Range excludes its maximum, so any clip in SoundGun
                // can be chosen, and the array must not be empty.
                audioSource.PlayOneShot(SoundGun[Random.Range(0, SoundGun.Length)]);
                nextFireTime += FireRate;
            }
        }
    }
}
