/*
 * Keeps anything staying in this trigger inside the map by clamping its root position: X into
 * -2000..1500 when X is set, otherwise Z into -1500..650; an X of 1600 becomes 1500.
 */
using UnityEngine;

public class MapBlock : MonoBehaviour
{
    public bool X;

    private void OnTriggerStay(Collider other)
    {
        if(X)
        {
            other.transform.root.position = new Vector3(Mathf.Clamp(other.transform.root.position.x, -2000, 1500), other.transform.root.position.y, other.transform.root.position.z);
        }
        else
        {
            other.transform.root.position = new Vector3(other.transform.root.position.x, other.transform.root.position.y, Mathf.Clamp(other.transform.root.position.z, -1500, 650));
        }
    }
}
