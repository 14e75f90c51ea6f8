/*
 * A pooled rocket driven by its Rigidbody. FixedUpdate pins its velocity to forward times Speed,
 * and the first collision calls Active, which spawns a pooled explosion effect, applies area
 * damage and deactivates the object. ExplosionDamage shakes the camera and damages StatesManager
 * targets on layers 9 and 14 with distance falloff. It also damages each vehicle root once and
 * pushes loose rigidbodies on layer 10.
 */
using UnityEngine;

namespace MyTPS
{
    public class MoverBullet : MonoBehaviour
    {
        public int Lifetime;
        public float Speed = 80f;
        public GameObject Effect;
        public float DamageRadius = 20f;
        public float ExplosionForce = 1000f;
        public float bulDamage = 300f;

        private void OnDisable()
        {
            // Zeroing velocity on disable makes a reused pooled rocket start at rest until the
            // next FixedUpdate sets it.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        private void FixedUpdate()
        {
            // Setting velocity every physics step overrides gravity and any force added at launch,
            // so the rocket flies straight along its facing.
            GetComponent<Rigidbody>().velocity = transform.forward * Speed;
        }

        public void Active()
        {
            GameObject exlosion = ObjectPooler.instance.SpawnFromPool("Expl", transform.position, transform.rotation);
            exlosion.GetComponent<ParticleSystem>().Play();
            
            ExplosionDamage();          
            gameObject.SetActive(false);
        }

        void ExplosionDamage()
        {
            EZCameraShake.CameraShaker.Instance.ShakeOnce(2.5f, 4f, 0.2f, 0.7f);

            Collider[] enemys = Physics.OverlapSphere(transform.position, DamageRadius, 1 << 9 | 1 << 14);
            var vehicles = new System.Collections.Generic.HashSet<VehicleHit>();
            foreach (var enemy in enemys)
            {
                StatesManager health = enemy.GetComponent<StatesManager>();
                if (health != null)
                {
                    float distance = (transform.position - enemy.transform.position).magnitude;
                    // Falloff divides by twice the radius, so damage only drops to half at the
                    // edge. With bulDamage 300 and radius 20, a target 10 away takes 300 × (1 −
                    // 10/40) = 225, and one at 20 takes 150.
                    float bd = bulDamage * (1 - (distance / (DamageRadius * 2)));
                    health.ExplosionHit(bd, true, true, true);
                }

                VehicleHit aiv = enemy.transform.root.GetComponent<VehicleHit>();
                if (aiv != null && vehicles.Add(aiv))
                {
                    // Vehicles take flat tenfold damage with no distance falloff, once however many
                    // colliders they have, and this is credited to the player.
                    aiv.HitVehicle(bulDamage * 10f, GameManager.instance.player, true);
                }
            }

            Collider[] cols = Physics.OverlapSphere(transform.position, DamageRadius, 1 << 10);
            foreach (var hit in cols)
            {
                Rigidbody rb = hit.GetComponent<Rigidbody>();

                if (rb != null)
                {
                    if (rb.isKinematic == false)
                    {
                        // The offset is not normalized, so farther objects get a larger impulse.
                        // At 5 units the impulse is 100; at 15 units it is 300.
                        Vector3 vectorFromCenterToObject = rb.transform.position - transform.position;
                        rb.AddForceAtPosition(vectorFromCenterToObject * 20f, transform.position, ForceMode.Impulse);
                    }
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            Active();
        }
    }
}
