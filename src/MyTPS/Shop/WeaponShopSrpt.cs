/*
 * Weapon shop item asset: damage and rof are 0–1 sliders in the inspector, alongside ammo amount,
 * ammo cost and a weaponID.
 */
using UnityEngine;

namespace MyTPS.Shop
{
    [CreateAssetMenu(menuName = "GunShop/Weapon")]
    public class WeaponShopSrpt : ItemShopSrpt
    {
        [Range(0, 1)]
        public float damage;
        [Range(0, 1)]
        public float rof;
        public float amountAmmo;
        public float costAmmo;

        public int weaponID;
    }
}
