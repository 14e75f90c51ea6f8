/*
 * Gives an AI enemy a timed vision check that, once it sees something, sets its AIManager to shoot
 * at the player. Start caches the StatesManager and AIManager on the same object, clears fear,
 * subscribes to death and hit events, and starts FOVDelay when FOV is on. FOVDelay scans every
 * delayFOV seconds while the enemy is alive and fear is unset. FindVisibleTargets sets fear on a
 * clear sighting, which ends the polling after that scan. Death and destruction both take the
 * transform off the minimap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
    public class MissionEnemy : MonoBehaviour
    {
        [HeaderAttribute("Field Of View")] 
        public bool FOV = true;
        public float delayFOV = 1;
        
        private bool find;
        private StatesManager sm;
        private AIManager aim;
        [System.NonSerialized]
        public Sector spawnPoint;

        public float viewRadius;
        [RangeAttribute(0f, 180f)]
        public float viewAngle;
        public float react;
        
        void Start()
        {
            sm = GetComponent<StatesManager>();
            aim = GetComponent<AIManager>();
            // fear must be false before the coroutine starts, because FOVDelay's loop runs only
            // while fear is unset.
            aim.fear = false;
            sm.deathEvent += OnDead;
            sm.hitEvent += Hit;
            // The coroutine is started by name with delayFOV as its argument.
            if(FOV)
                StartCoroutine("FOVDelay", delayFOV);
        }
        
        private void OnDestroy()
        {
            Minimap.inst.RemoveObject(transform);
        }

        private void OnDead(bool f)
        {
            Minimap.inst.RemoveObject(transform);
        }

        public void Hit(int weapID)
        {
        }

        ////////////F.O.V//////////
        public Vector3 DirFromAngle(float angleInDegrees)
        {
            // The angle is taken relative to the object's yaw, with sine for x and cosine for z,
            // so 0 means +Z; for a yaw of 90 and an input of 0, the result is (1, 0, 0).
            angleInDegrees += transform.eulerAngles.y;
            return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
        }
        IEnumerator FOVDelay(float delay)
        {
            while (!find && !sm.states.isDead && !aim.fear)
            {
                // The wait comes before the scan, so the first check happens delayFOV seconds
                // after Start.
                yield return new WaitForSeconds(delay);
                FindVisibleTargets();
            }
        }

        void FindVisibleTargets()
        {
            Collider[] targetsInViewRadius =
                Physics.OverlapSphere(transform.position, viewRadius, 17408);

            for (int i = 0; i < targetsInViewRadius.Length; i++)
            {
                Transform target = targetsInViewRadius[i].transform;
                Vector3 dirToTarget = (target.position - transform.position).normalized;
                // viewAngle is the full cone width, split across both sides; with 90, targets
                // within 45 degrees of forward pass.
                if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)
                {
                    float dstToTarget = Vector3.Distance(transform.position, target.position);

                    // The ray starts 1.5 units above the origin and is as long as the distance to
                    // the target; any hit on layer mask 1 counts as blocked.
                    if (!Physics.Raycast(transform.position + Vector3.up * 1.5f, dirToTarget, dstToTarget,
                        1))
                    {
                        // Setting fear ends FOVDelay after this scan, although the remaining
                        // colliders are still checked.
                        aim.fear = true;
                        aim.target = GameManager.instance.player;
                        aim.ChangeAIState(AIStates.shoot);
                    }
                }
            }
        }

        void OnDrawGizmos()
        {
            // Draws the react radius in the Scene view.
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, react);
        }
    }
}
