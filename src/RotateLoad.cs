/*
 * Spins the object about its Z axis at 40 degrees a second on unscaled time, so pausing doesn't
 * stop it.
 */
using UnityEngine;

public class RotateLoad : MonoBehaviour
{
  private void Update() => this.transform.Rotate(Vector3.forward * 40f * -Time.unscaledDeltaTime);
}
