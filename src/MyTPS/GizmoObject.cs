using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Marks a zombie spawn zone for CreateAI: radius around this point, and height, the highest
    /// ground (world y) in it that a spawn may stand on. The editor draws the zone.
    /// </summary>
    public class GizmoObject : MonoBehaviour
    {
        public float radius = 10;
        public float height;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
