/*
 * Tracks whether the player's car is inside this trigger and reports each change to the parent
 * with SendMessage("Triggered", bool), which StopPlace counts. A plain zone, with neither left nor
 * right set, reacts to any car collider not tagged RightHandle or LeftHandle. A left or right zone
 * reacts only to the matching handle tag. The triggered flag makes enter and exit report only on a
 * change of state.
 */
using UnityEngine;


namespace MyTPS
{
    public class TriggerPlace : MonoBehaviour
    {
        public bool triggered;
        public bool left;
        public bool right;
        public Transform playerCar;

        public void Reset()
        {
            triggered = false;
        }

        private void OnEnable()
        {
            // The car is the root of GameManager's player, read each time the object is enabled,
            // while StopPlace finds its own copy by the GG tag.
            playerCar = GameManager.instance.player.transform.root;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.root == playerCar && triggered == false)
            {
                // left is tested before right, so a zone with both flags set behaves as a left
                // zone only.
                if (left == false && right == false && !other.CompareTag("RightHandle") && !other.CompareTag("LeftHandle"))
                {
                    triggered = true;
                    transform.parent.SendMessage("Triggered", true);
                }
                else if (left)
                {
                    if (other.CompareTag("LeftHandle"))
                    {
                        triggered = true;
                        transform.parent.SendMessage("Triggered", true);
                    }
                }
                else if (right)
                {
                    if (other.CompareTag("RightHandle"))
                    {
                        triggered = true;
                        transform.parent.SendMessage("Triggered", true);
                    }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.transform.root == playerCar && triggered == true)
            {
                // Exit mirrors enter with no count of colliders, so in a plain zone any one
                // non-handle car collider leaving clears the flag, even if others are still
                // inside.
                if (left == false && right == false && !other.CompareTag("RightHandle") && !other.CompareTag("LeftHandle"))
                {
                    triggered = false;
                    transform.parent.SendMessage("Triggered", false);
                }
                else if (left)
                {
                    if (other.CompareTag("LeftHandle"))
                    {
                        triggered = false;
                        transform.parent.SendMessage("Triggered", false);
                    }
                }
                else if (right)
                {
                    if (other.CompareTag("RightHandle"))
                    {
                        triggered = false;
                        transform.parent.SendMessage("Triggered", false);
                    }
                }
            }            
        }
    }
}
