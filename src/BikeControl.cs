using UnityEngine;

/// <summary>
/// Keeps the bike on its wheels, which it cannot do in the physics alone: it stays upright and
/// leans into a turn by its turn rate and speed.
/// </summary>
public class BikeControl : MonoBehaviour
{
    private Rigidbody rb;
    private float lastYaw;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        lastYaw = transform.eulerAngles.y;
    }

    private void FixedUpdate()
    {
        // Degrees turned per second times speed, so a fast sharp turn leans most, up to 35 degrees.
        float turn = Mathf.DeltaAngle(lastYaw, transform.eulerAngles.y) / Time.fixedDeltaTime;
        lastYaw = transform.eulerAngles.y;
        float lean = Mathf.Clamp(-turn * rb.velocity.magnitude * 0.02f, -35f, 35f);
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, lastYaw, lean);
    }
}
