using UnityEngine;

#pragma warning disable 618, 672
/// <summary>
/// RequireComponent guarantees the GetComponent call in Start finds a ThirdPersonCharacter.
/// </summary>
[RequireComponent(typeof (ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
    private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
    private Transform m_Cam;                  // A reference to the main camera in the scenes transform
    private Vector3 m_CamForward;             // The current forward direction of the camera
    private Vector3 m_Move;                   // the world-relative desired move direction, calculated from the camForward and user input.
    private bool m_Jump;
    private float h;
    private float v;

    public void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            // If no main camera exists, m_Cam stays null and FixedUpdate falls back to world axes.
            m_Cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
        }

        // get the third person character ( this should never be null due to require component )
        m_Character = GetComponent<ThirdPersonCharacter>();
    }


    public void Update()
    {
        h = Input.GetAxis("Horizontal");
        v = Input.GetAxis("Vertical");
        if (!m_Jump) m_Jump = Input.GetButtonDown("Jump");
    }

    // Fixed update is called in sync with physics
    public void FixedUpdate()
    {
        // read inputs
         bool crouch = Input.GetKey(KeyCode.C);

        // calculate move direction to pass to character
        if (m_Cam != null)
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            // Forward is flattened to the ground plane and renormalized, so looking up or down
            // does not slow forward movement.
            m_Move = v*m_CamForward + h*m_Cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            m_Move = v*Vector3.forward + h*Vector3.right;
        }

		// walk speed multiplier
        if (Input.GetKey(KeyCode.LeftShift)) m_Move *= 0.5f;

        // pass all parameters to the character control script
        m_Character.Move(m_Move, crouch, m_Jump);
        // Clear the jump flag once it is passed on, so one request triggers only one jump.
        m_Jump = false;
    }
}
