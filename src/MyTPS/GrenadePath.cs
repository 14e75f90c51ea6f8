using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// The grenade's flight, worked out the same way for the preview and for the thrown grenade.
    /// </summary>
    public static class GrenadePath
    {
        /// <summary>
        /// Fills output from origin with one point per step seconds, thrown at velocity toward the
        /// yaw hAngle and the elevation vAngle (degrees, up is positive), until description.Duration
        /// has passed, the buffer is full or the arc meets the Default layer, where the last point
        /// is the hit. Returns the number of points written; output[1] - output[0] is the first
        /// step, so the launch velocity can be read back from it.
        /// </summary>
        public static int Calculate(Vector3 origin, float hAngle, float vAngle, float velocity, GrenadeDescription description, Vector3[] output, float step)
        {
            Vector3 pos = origin;
            Vector3 vel = Quaternion.Euler(-vAngle, hAngle, 0) * Vector3.forward * velocity;
            output[0] = pos;
            int count = 1;
            for (float t = 0; t < description.Duration && count < output.Length; t += step)
            {
                Vector3 last = pos;
                Step(ref pos, ref vel, step, description.Gravity);
                RaycastHit hit;
                if (Physics.Raycast(last, pos - last, out hit, (pos - last).magnitude, 1, QueryTriggerInteraction.Ignore))
                {
                    output[count++] = hit.point;
                    break;
                }
                output[count++] = pos;
            }
            return count;
        }

        /// <summary>
        /// One explicit Euler step: move by the current velocity, then let gravity (a positive
        /// number, pulling down) change it.
        /// </summary>
        public static void Step(ref Vector3 position, ref Vector3 velocity, float dt, float gravity)
        {
            position += velocity * dt;
            velocity.y -= gravity * dt;
        }
    }
}
