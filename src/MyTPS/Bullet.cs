/*
 * Defines grenade settings as an asset, and a pooled projectile that follows a gravity arc. It
 * explodes on collision, on reaching a predicted impact point, or after destroyTime. Fly seeds the
 * velocity, FixedUpdate steps the arc through GrenadePath.Step and casts one ray to predict the
 * landing point, and Update watches for arrival there. Explosion damages vehicles, zombies and
 * loose rigidbodies, then deactivates the object and resets the per-flight state for reuse.
 */
using System.Collections;
using UnityEngine;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Weapons/Bullet")]
    public class BulletObject : ScriptableObject
    {
        /// <summary>
        /// velocity is the launch speed, which BulletPath scales by aim angle. step is the sample
        /// spacing of the path and also the divisor that turns the first two path points into a
        /// launch velocity.
        /// </summary>
        public float velocity;
        public float gravity;
        public float step;
        /// <summary>
        /// destroyTime serves both as the fuse checked in FixedUpdate and as the Duration of the
        /// previewed path.
        /// </summary>
        public float destroyTime;
        public float explosionRadius;
        public float centerDamage;
    }

    public class Bullet : MonoBehaviour
    {
        public BulletObject bullet;

        private bool _isFlying = false;
        private Vector3 _velocity;
        private Vector3 _offset;
        private float t;

        /// <summary>
        /// pos is the predicted impact point, with Vector3.zero meaning none. A hit exactly at the
        /// world origin is therefore read as no target.
        /// </summary>
        private Vector3 pos;

        /// <summary>
        /// expl keeps Explosion from running again while it is in progress. It is cleared at the
        /// end so a pooled reuse can explode.
        /// </summary>
        private bool expl;

        private bool check;

        private IEnumerator Check()
        {
            yield return new WaitForSeconds(0.5f);
        }

        public void Fly(Vector3 origin, Vector3 velocity)
        {
            _isFlying = true;
            _offset = transform.position - origin;
            if (_offset.magnitude > 0.5f)
                _offset = _offset.normalized * 0.5f;
            // Resetting t restarts the fuse for a pooled object. check and pos were already
            // cleared by the previous Explosion, so the ray is cast again on this flight.
            _velocity = velocity;
            t = 0;
        }

        private void OnCollisionEnter(Collision collision)
        {
            Explosion();
        }

        private void OnCollisionStay(Collision collision)
        {
            Explosion();
        }

        private void Explosion()
        {
            if (expl)
            {
                return;
            }

            expl = true;
            // 400 is a squared distance, so the camera shakes only when the blast is within 20
            // units of the player.
            if ((transform.position - GameManager.instance.player.transform.position).sqrMagnitude < 400)
                EZCameraShake.CameraShaker.Instance.ShakeOnce(2.5f, 4f, 0.2f, 0.7f);            

            _isFlying = false;
            GameObject gobj = ObjectPooler.instance.SpawnFromPool("Expl", transform.position, Quaternion.identity);
            gobj.GetComponent<ParticleSystem>().Play();

            // Vehicle roots on layer 14 take centerDamage times 10 regardless of distance,
            // credited to the player.
            Collider[] cols = Physics.OverlapSphere(transform.position, bullet.explosionRadius, 1 << 14);
            // A vehicle with several colliders is damaged once.
            var vehicles = new System.Collections.Generic.HashSet<VehicleHit>();
            foreach (var hit in cols)
            {
                VehicleHit aiv = hit.transform.root.GetComponent<VehicleHit>();
                if (aiv != null && vehicles.Add(aiv))
                {
                    aiv.HitVehicle(bullet.centerDamage * 10, GameManager.instance.player, true, true);

                }
            }

            // Iterating a copy keeps the loop valid even if ExplosionHit or MeatsCreate alters
            // zombieList. Zombies are tested by squared distance, so a radius of 5 hits any zombie
            // closer than 25 squared units.
            foreach (var zombie in CreateAI.inst.zombieList.ToArray())
            {
                ZombieAI z = zombie.GetComponent<ZombieAI>();
                float dist = (transform.position - zombie.position).sqrMagnitude;
                if (dist < bullet.explosionRadius * bullet.explosionRadius)
                {
                    z.states.ExplosionHit(200, true, true, true);
                    z.MeatsCreate();
                }
            }
            // Non-kinematic rigidbodies on layer 12 get a normalized impulse of 10 applied at the
            // blast centre, so the push does not change with distance.
            Collider[] cols1 = Physics.OverlapSphere(transform.position, bullet.explosionRadius, 1 << 12);
            foreach (var hit in cols1)
            {
                Rigidbody rb = hit.GetComponent<Rigidbody>();

                if (rb != null)
                {
                    if (rb.isKinematic == false)
                    {
                        Vector3 vectorFromCenterToObject = (rb.transform.position - transform.position).normalized;
                        rb.AddForceAtPosition(vectorFromCenterToObject * 10f, transform.position, ForceMode.Impulse);
                    }
                }
            }

            // Flags and the impact point are cleared after deactivation so a reused pooled grenade
            // can explode again and redo its raycast.
            gameObject.SetActive(false);
            expl = false;
            check = false;
            pos = Vector3.zero;
        }

        private void Update()
        {
            if (pos != Vector3.zero)
            {
                // 10 is a squared distance, so the grenade explodes within about 3.16 units of the
                // predicted point, even before a collision registers.
                if ((transform.position - pos).sqrMagnitude < 10f)
                {
                        Explosion();
                }
            }
        }

        private void FixedUpdate()
        {
            if (_isFlying)
            {
                Vector3 nextPos = transform.position;
                GrenadePath.Step(ref nextPos, ref _velocity, Time.fixedDeltaTime, bullet.gravity);
                // MoveTowards moves the transform at most 0.5 units per physics step, even when
                // the integrated step is longer. _velocity still advances by the full step, and
                // the next step starts from the capped position.
                transform.position = Vector3.MoveTowards(transform.position, nextPos, 0.5f);
                t += Time.fixedDeltaTime;

                if (t > bullet.destroyTime)
                {
                    Explosion();
                }

                // The raycast runs once per flight, along the velocity after the first step, using
                // layer mask 1.
                if (check == false)
                {
                    RaycastHit hit;
                    if (Physics.Raycast(transform.position, _velocity, out hit, 1000, 1, QueryTriggerInteraction.Ignore))
                    {
                        pos = hit.point;
                    }
                    else
                    {
                        // A miss stores zero, which Update reads as no target, so only the fuse or
                        // a collision can set this grenade off.
                        pos = Vector3.zero;
                    }

                    check = true;
                }                
            }
        }
    }
}
