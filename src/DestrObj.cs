/*
 * When a collider tagged Vehicle enters, knocks this object loose: its Rigidbody becomes
 * physics-driven, a pooled object named by obj may spawn, its sphere and capsule colliders turn
 * off, and DestroyGameObject is enabled.
 */
using MyTPS;
using UnityEngine;

public class DestrObj : MonoBehaviour
{
    public string obj;
    public bool up;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            GetComponent<Rigidbody>().isKinematic = false;
            // An empty obj skips the spawn; up raises the spawn point one unit.
            if(obj!=string.Empty)
            {
                ObjectPooler.instance.SpawnFromPool(obj, up ? transform.position + Vector3.up : transform.position, Quaternion.identity);
            }
            if (GetComponent<SphereCollider>())
            {
                GetComponent<SphereCollider>().enabled = false;
            }
            if (GetComponent<CapsuleCollider>())
            {
                GetComponent<CapsuleCollider>().enabled = false;
            }
            GetComponent<DestroyGameObject>().enabled = true;
        }
    }
}
