/*
 * Spins its object every frame around the local X, Y or Z axis chosen in rotateAxe.
 */
using UnityEngine;

namespace MyTPS
{
    public class Rotate : MonoBehaviour
    {
        public RotateAxe rotateAxe;
        public float speed;

        void Update()
        {
            switch (rotateAxe)
            {
                case RotateAxe.X:
                    // Speed is multiplied by 10 to give degrees per second. For example, speed 3
                    // turns 30 degrees each second.
                    transform.Rotate(Vector3.right * speed * 10 * Time.deltaTime);
                    break;
                case RotateAxe.Y:
                    transform.Rotate(Vector3.up * speed * 10 * Time.deltaTime);
                    break;
                case RotateAxe.Z:
                    transform.Rotate(Vector3.forward * speed * 10 * Time.deltaTime);
                    break;
                default:
                    break;
            }
        }
    }
}
