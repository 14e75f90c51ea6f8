/*
 * On Awake turns off every MeshCollider on this object and its active children.
 */
using UnityEngine;

public class MeshInTrash : MonoBehaviour
{
    private void Awake()
    {
        MeshCollider[] colliders = GetComponentsInChildren<MeshCollider>();
        foreach(MeshCollider co in colliders)
        {
            co.enabled = false;
        }
    }
}
