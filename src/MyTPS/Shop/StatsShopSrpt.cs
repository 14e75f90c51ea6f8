/*
 * Shop item asset that adds a description and a real flag.
 */
using UnityEngine;

namespace MyTPS.Shop
{
    [CreateAssetMenu(menuName = "GunShop/Stats")]
    public class StatsShopSrpt : ItemShopSrpt
    {
        public string description;
        public bool real;
    }
}
