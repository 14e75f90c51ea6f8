using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Asset wrapping one bool so several objects can share it.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/Bool")]
    public class BoolVariable : ScriptableObject
    {
        public bool value;
    }
}
