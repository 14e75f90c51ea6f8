using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// One weapon definition. fireRate is the least time in seconds between shots, spread and range
    /// feed the raycast scatter, and useGren weapons throw a grenade along BulletPath instead of
    /// casting a ray. A scope weapon keeps its scope as child 0 of modelPrefab.
    /// </summary>
    [CreateAssetMenu(menuName = "Weapons/Weapon")]
    public class Weapon : ScriptableObject
    {
        public int id;
        public WeaponType weaponType;
        public int magazineAmmo;
        public int maxAmmo;
        public float fireRate;
        public int bulletAmount = 1;
        public float spread;
        public float range;
        public float damage;
        public float randomDamage;
        public bool useGren;
        public bool scope;
        public GameObject modelPrefab;
        public WeaponAudio audio;

        [System.Serializable]
        public class WeaponAudio
        {
            public AudioClip shoot;   //выстрел или взмах кулака / shot or fist swing
            public AudioClip reload;
        }
    }
}
