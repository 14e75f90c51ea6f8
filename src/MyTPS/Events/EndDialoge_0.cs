/*
 * Dialogue-end event asset whose Something override does nothing.
 */
using UnityEngine;

namespace MyTPS.Events
{
    [CreateAssetMenu(menuName = "Mission/DialogeEvents/End_D_0")]
    public class EndDialoge_0 : EventSystem
    {
        public override void Something()
        {
        }
    }
}
