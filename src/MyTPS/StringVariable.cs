using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Asset wrapping one string so several objects can share it.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/String")]
    public class StringVariable : ScriptableObject
    {
        public string value;
    }
}
