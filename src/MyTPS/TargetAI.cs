/*
 * Animates a pop-up shooting target. Init lays it flat at 90 degrees of local z and records its
 * start position. Update then raises it to 0 degrees and optionally slides it to start + dir at
 * speedMove. After that it waits time seconds, then tips it back and destroys it. Hit, or the
 * timer running out, jumps straight to the tipping phase and disables the collider. Init must run
 * before Hit or the timeout, because it caches the collider and audio source.
 */
using UnityEngine;

namespace MyTPS
{
    public class TargetAI : MonoBehaviour
    {

        bool up;
        Vector3 offset;
        bool hit;

        bool move;
        Vector3 dir;
        float speedMove;
        float time;
        MeshCollider mc;
        AudioSource source;

        public void Init(float speedMove, Vector3 dir, float time)
        {
            mc = GetComponent<MeshCollider>();
            source = GetComponent<AudioSource>();
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 90);
            offset = transform.position;
            up = true;
            hit = false;
            this.speedMove = speedMove;
            // A speed of 0 skips the slide phase entirely.
            move = speedMove == 0 ? false : true;
            // dir is treated as an offset from the starting position and stored as an absolute
            // destination.
            this.dir = dir + offset;
            this.time = time;
        }

        // Update is called once per frame
        void Update()
        {
            if (hit)
            {
                transform.localEulerAngles = Vector3.MoveTowards(transform.localEulerAngles, new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 90), Time.deltaTime * 200);
                // Destroys the target once it is within a degree of lying flat again. It falls at
                // 200 degrees per second, so this takes under half a second.
                if (transform.localEulerAngles.z > 89)
                {
                    Destroy(gameObject);
                }
            }
            else
            if (up)
            {
                transform.localEulerAngles = Vector3.MoveTowards(transform.localEulerAngles, new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0), Time.deltaTime * 160);
                // Snaps the angle to exactly 0 once it is within a degree, then moves on to the
                // slide or the wait.
                if (transform.localEulerAngles.z < 1)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
                    up = false;
                }
            }

            else
            if (move)
            {
                transform.position = Vector3.MoveTowards(transform.position, dir, Time.deltaTime * speedMove);
                // A squared distance under 0.01 means within 0.1 units of the destination.
                if ((transform.position - dir).sqrMagnitude < 0.01f)
                {
                    move = false;
                }
            }
            else
            if (time < 0)
            {
                hit = true;
                // Disabling the MeshCollider stops the target from being hit again while it falls.
                mc.enabled = false;
            }
            else
            {
                time -= Time.deltaTime;
            }
        }
        public void Hit()
        {
            source.Play();
            hit = true;
            mc.enabled = false;
        }
    }
}
