// Stand-in for Unity's navigation (UnityEngine.AI): an agent walking straight to its destination, and a NavMesh read from the static colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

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

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 dest, simPos, vel;
        bool pathSet, placed;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority { get; set; } = 50;
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return pathSet && isActiveAndEnabled; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isPathStale { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

        public Vector3 nextPosition { get { return Position; } set { simPos = value; placed = true; if (updatePosition) transform.position = value; } }
        public Vector3 destination { get { return hasPath ? dest : Position; } set { SetDestination(value); } }
        public Vector3 pathEndPosition { get { return hasPath ? dest : Position; } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(Position, dest) : 0f; } }
        public Vector3 velocity { get { return isActiveAndEnabled ? vel : Vector3.zero; } set { vel = value; } }
        public Vector3 steeringTarget { get { return hasPath ? dest : Position; } }
        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (hasPath) { p.corners = new[] { Position, dest }; p.status = NavMeshPathStatus.PathComplete; } return p; }
            set { if (value != null && value.corners.Length > 0) SetDestination(value.corners[value.corners.Length - 1]); }
        }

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
        public bool SetPath(NavMeshPath p) { path = p; return hasPath; }
        public void ResetPath() { pathSet = false; }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath p)
        {
            p.corners = new[] { Position, targetPosition };
            p.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition; simPos = newPosition; placed = true; vel = Vector3.zero;
            return true;
        }
        public void Move(Vector3 offset) { nextPosition = Position + offset; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        void OnEnable() { simPos = transform.position; placed = true; }
        void OnDisable() { pathSet = false; vel = Vector3.zero; }

        internal override void EngineUpdate(float dt)
        {
            if (!isActiveAndEnabled || !started) return;
            Vector3 pos = Position;
            vel = Vector3.zero;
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
