/*
 * Dialogue-end event asset that keeps the base Something, which does nothing.
 */
using UnityEngine;

namespace MyTPS.Events
{
    [CreateAssetMenu(menuName = "Mission/DialogeEvents/End_D_2")]
    public class EndDialoge_2 : EventSystem
    {
        
    }
}
