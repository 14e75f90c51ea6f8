/*
 * When a collider whose root object is tagged Vehicle hits this box, it plays a crash clip, spawns
 * a pooled "Box" in its place, fails the current mission and destroys itself.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    public AudioClip crash;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.root.CompareTag("Vehicle"))
        {
            AudioManager.inst.InstSource(crash, transform.position);
            MyTPS.ObjectPooler.instance.SpawnFromPool("Box", transform.position, Quaternion.identity);
            MissionController.inst.MissionFailed(30);
            Destroy(gameObject);
        }
    }
}
