/*
 * Base shop item asset with name, id and cost. Its name field hides the name property inherited
 * from UnityEngine.Object.
 */
using UnityEngine;

namespace MyTPS.Shop
{
    public class ItemShopSrpt : ScriptableObject
    {
        public string name;
        public int id;
        public float cost;
    }
}
