/*
 * Opens an animated gate while any vehicle or GG-tagged object (checked by root) is inside its
 * trigger, and closes it when none remain. Entering colliders are tracked in a list. Exits remove
 * them, and Update prunes destroyed ones, which never raise an exit, closing the gate once the
 * list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
    public class TriggerGate : MonoBehaviour
    {

        public Animator door;

        bool gateOpen;

        List<Collider> cols;
        private void Start()
        {
            cols = new List<Collider>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.root.CompareTag("Vehicle") || other.transform.root.CompareTag("GG"))
            {
                // The same collider can be listed twice if it re-enters, and Contains/Remove take
                // out one entry per exit.
                cols.Add(other);

                if (!gateOpen)
                {
                    DoorUp();
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (cols.Contains(other))
            {
                cols.Remove(other);

                if (cols.Count == 0)
                {
                    DoorDown();
                }
            }
        }
        private void Update()
        {
            if (cols.Count != 0)
            {
                // Removes at most one destroyed collider per frame. The break is needed because
                // the list cannot change during the foreach.
                foreach (Collider col in cols)
                {
                    if (col == null)
                    {
                        cols.Remove(col);
                        break;
                    }
                }
            }
            else
            if (gateOpen)
            {
                // Catches the case where the last collider was destroyed instead of leaving.
                DoorDown();
            }
        }

        public void DoorUp()
        {
            gateOpen = true;
            // The Animator is expected to have a bool parameter named "up".
            door.SetBool("up", true);
        }

        public void DoorDown()
        {
            door.SetBool("up", false);
            gateOpen = false;
        }
    }
}
