/*
 * Records the local pose of every transform in this hierarchy on Awake, and ResetMeat puts the
 * children back into it, matched by list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeatPosition : MonoBehaviour
{
    private List<Vector3> pos;
    private List<Quaternion> rot;

    private void Awake()
    {
        pos = new List<Vector3>();
        rot = new List<Quaternion>();
        foreach(Transform t in GetComponentsInChildren<Transform>())
        {
            pos.Add(t.localPosition);
            rot.Add(t.localRotation);
        }
    }

    public void ResetMeat()
    {
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for(int i=0;i< transforms.Length; i++)
        {
            // The root keeps its current pose; indices only line up while the hierarchy and its
            // active objects are the same as in Awake.
            if (transforms[i] == transform) continue;
            transforms[i].localPosition = pos[i];
            transforms[i].localRotation = rot[i];
        }
    }
}
