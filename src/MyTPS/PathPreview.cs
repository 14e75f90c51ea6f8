using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Draws the grenade arc that BulletPath hands it: the first pointCount of points.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class PathPreview : MonoBehaviour
    {
        public Vector3[] points;
        public int pointCount;

        private LineRenderer line;

        private void Awake()
        {
            line = GetComponent<LineRenderer>();
        }

        private void LateUpdate()
        {
            line.positionCount = pointCount;
            for (int i = 0; i < pointCount; i++)
            {
                line.SetPosition(i, points[i]);
            }
        }
    }
}
