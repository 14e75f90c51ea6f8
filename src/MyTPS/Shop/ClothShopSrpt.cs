/*
 * Shop item asset that adds a material to the base name, id and cost.
 */
using UnityEngine;

namespace MyTPS.Shop
{
    [CreateAssetMenu(menuName = "GunShop/Cloth")]
    public class ClothShopSrpt : ItemShopSrpt
    {
        public Material cloth;
    }
}
