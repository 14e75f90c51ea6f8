// Stand-in for Unity's navigation (UnityEngine.AI): an agent walking straight to its destination, and a NavMesh read from the static colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 dest, simPos;
        bool pathSet, placed;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        /// <summary>
        /// Always false here, since a destination takes effect at once, unlike Unity, which can
        /// compute the path over later frames.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return pathSet && isActiveAndEnabled; } }

        public Vector3 pathEndPosition { get { return hasPath ? dest : Position; } }

        // Straight toward the destination at full speed; zero once within the stopping distance or when stopped.
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || isStopped) return Vector3.zero;
                Vector3 to = dest - Position;
                float d = to.magnitude;
                return d <= Math.Max(stoppingDistance, 1e-4f) ? Vector3.zero : to / d * speed;
            }
        }

        Vector3 Position { get { return updatePosition || !placed ? transform.position : simPos; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            dest = target; pathSet = true;
            return true;
        }

        void OnEnable() { simPos = transform.position; placed = true; }
        void OnDisable() { pathSet = false; }

        internal override void EngineUpdate(float dt)
        {
            if (!isActiveAndEnabled || !started) return;
            Vector3 pos = Position, vel = Vector3.zero;
            if (pathSet && !isStopped && dt > 0f)
            {
                float left = Vector3.Distance(pos, dest) - stoppingDistance;
                if (left > 0f)
                {
                    Vector3 next = Vector3.MoveTowards(pos, dest, Math.Min(speed * dt, left));
                    if (stoppingDistance <= 0f && speed * dt >= left) next = dest;
                    vel = (next - pos) / dt;
                    pos = next;
                }
            }
            simPos = pos; placed = true;
            if (updatePosition) transform.position = pos;
            Vector3 flat = new Vector3(vel.x, 0f, vel.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The walkable surfaces: tops of the static, solid colliders.
        static List<Collider> Ground()
        {
            var list = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders()) if (!c.isTrigger && c.attachedRigidbody == null) list.Add(c);
            return list;
        }

        // The point placed on the top of the collider under or over it within maxDistance; else the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            float best = float.PositiveInfinity;
            Vector3 found = sourcePosition;
            foreach (Collider c in Ground())
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (sourcePosition.x < min.x || sourcePosition.x > max.x || sourcePosition.z < min.z || sourcePosition.z > max.z) continue;
                float d = Math.Abs(max.y - sourcePosition.y);
                if (d <= maxDistance && d < best) { best = d; found = new Vector3(sourcePosition.x, max.y, sourcePosition.z); }
            }
            // Always reports a hit and ignores areaMask, giving back the source point itself when
            // no collider top lies within maxDistance, unlike Unity, which returns false when
            // nothing is found.
            hit = new NavMeshHit { position = found, normal = Vector3.up, distance = float.IsInfinity(best) ? 0f : best, mask = 1, hit = true };
            return true;
        }

        // Two triangles over the top of each static collider, or a 200 x 200 square around the origin when there are none.
        public static NavMeshTriangulation CalculateTriangulation()
        {
            var verts = new List<Vector3>();
            foreach (Collider c in Ground())
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                verts.Add(new Vector3(min.x, max.y, min.z)); verts.Add(new Vector3(max.x, max.y, min.z));
                verts.Add(new Vector3(max.x, max.y, max.z)); verts.Add(new Vector3(min.x, max.y, max.z));
            }
            if (verts.Count == 0)
            {
                verts.Add(new Vector3(-100f, 0f, -100f)); verts.Add(new Vector3(100f, 0f, -100f));
                verts.Add(new Vector3(100f, 0f, 100f)); verts.Add(new Vector3(-100f, 0f, 100f));
            }
            int quads = verts.Count / 4;
            var indices = new int[quads * 6];
            for (int q = 0; q < quads; q++)
            {
                int v = q * 4, k = q * 6;
                indices[k] = v; indices[k + 1] = v + 2; indices[k + 2] = v + 1;
                indices[k + 3] = v; indices[k + 4] = v + 3; indices[k + 5] = v + 2;
            }
            return new NavMeshTriangulation { vertices = verts.ToArray(), indices = indices, areas = new int[quads * 2] };
        }
    }
}
