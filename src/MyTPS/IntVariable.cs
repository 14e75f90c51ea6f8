/*
 * Asset holding one int value shared through the asset.
 */
using UnityEngine;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Variables/Int")]
    public class IntVariable : ScriptableObject
    {
        public int value;
    }
}
