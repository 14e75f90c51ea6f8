/*
 * Asset holding a Vector2. Both Apply overloads add to it, from another variable or from a raw
 * vector, so values accumulate rather than being replaced.
 */
using UnityEngine;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Variables/Vector2")]
    public class Vector2Variable : ScriptableObject
    {
        public Vector2 value;

        public void Apply(Vector2Variable v)
        {
            value += v.value;
        }

        public void Apply(Vector2 v)
        {
            value += v;
        }
    }
}
