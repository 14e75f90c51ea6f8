/*
 * Asset holding one float, which components such as BulletPath read as a shared value.
 */
using UnityEngine;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Variables/Float")]
    public class FloatVariable : ScriptableObject
    {
        public float value;
    }
}
