/*
 * Base event asset with a virtual Something that does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace MyTPS.Events
{
    public class EventSystem : ScriptableObject
    {
        public virtual void Something()
        {

        }
    }
}
