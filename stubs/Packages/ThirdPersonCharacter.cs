// Stand-in for Standard Assets' ThirdPersonCharacter: turns toward the move, moves at a base speed, jumps, feeds the Animator.
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    const float BaseSpeed = 5f;
    [SerializeField] float m_MovingTurnSpeed = 360f;
    [SerializeField] float m_StationaryTurnSpeed = 180f;
    [SerializeField] float m_JumpPower = 12f;
    [SerializeField] float m_MoveSpeedMultiplier = 1f;
    [SerializeField] float m_GroundCheckDistance = 0.1f;

    public void Move(Vector3 move, bool crouch, bool jump)
    {
        if (move.magnitude > 1f) move.Normalize();
        Rigidbody rb = GetComponent<Rigidbody>();
        // With no Rigidbody the stub moves the transform and counts as grounded; the Standard
        // Assets class requires a Rigidbody, CapsuleCollider and Animator.
        bool grounded = rb == null || CheckGround(rb);

        Vector3 local = transform.InverseTransformDirection(move);
        float turn = Mathf.Atan2(local.x, local.z);
        float forward = local.z;
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, forward);
        transform.Rotate(0f, turn * turnSpeed * Time.deltaTime, 0f);

        // The speed is fixed here, while the Standard Assets class moves the body by the
        // Animator's root motion instead.
        Vector3 v = new Vector3(move.x, 0f, move.z) * BaseSpeed * m_MoveSpeedMultiplier;
        if (rb != null)
        {
            float up = rb.velocity.y;
            if (grounded && jump && !crouch) { up = m_JumpPower; grounded = false; }
            rb.velocity = new Vector3(v.x, up, v.z);
        }
        else transform.position += v * Time.deltaTime;

        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetFloat("Forward", forward);
            anim.SetFloat("Turn", turn);
            anim.SetBool("Crouch", crouch);
            anim.SetBool("OnGround", grounded);
        }
    }

    // A short ray down from just above the feet, with the character's own colliders switched off for it.
    bool CheckGround(Rigidbody rb)
    {
        if (rb.velocity.y > 0.01f) return false;
        Collider[] own = GetComponentsInChildren<Collider>();
        bool[] was = new bool[own.Length];
        for (int i = 0; i < own.Length; i++) { was[i] = own[i].enabled; own[i].enabled = false; }
        RaycastHit hit;
        bool grounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, 0.1f + m_GroundCheckDistance);
        for (int i = 0; i < own.Length; i++) own[i].enabled = was[i];
        return grounded;
    }
}
