/*
 * Orbits the camera around a target at a clamped distance, computing its rotation from yaw x and
 * pitch y each frame. The camera spins slowly on its own until the player drags one finger
 * (rotate) or pinches two (zoom). Any touch input pauses the automatic spin for delay seconds, and
 * the mouse scroll wheel also changes the distance.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
    public bool useTouch;

    public Transform target;
    /// <summary>
    /// Kept between minDistance and maxDistance every frame.
    /// </summary>
    public float distance = 1.5f;

    public int cameraSpeed = 5;

    public float xSpeed = 175f;
    public float ySpeed = 75f;

    public float pinchSpeed;

    public int yMinLimit = 10;
    public int yMaxLimit = 80;

    public float minDistance = .5f;
    public float maxDistance = 1.5f;


    private float lastDist;
    private float curDist;

    private float x;
    private float y;

    public int yStart;

    /// <summary>
    /// Seconds that the automatic spin stays paused after the last touch input.
    /// </summary>
    private float delay = 1f;
    private Touch touch;
    private bool isManualRotate;
    private float startTime;
    private float endTime;

    // Use this for initialization
    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
        {
            // Stops physics from turning a Rigidbody camera so it does not fight the rotation set
            // in Update.
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    void Update()
    {
        if (target && GetComponent<Camera>())
        {
            // Zoom is proportional to the current distance. At distance 1.0 with a scroll axis of
            // 0.1 it becomes 1.1, then it is clamped.
            distance = distance + Input.GetAxis("Mouse ScrollWheel") * distance;
            distance = Mathf.Clamp(distance, minDistance, maxDistance);

            if (!isManualRotate)
                x += cameraSpeed * Time.deltaTime;
            else
            {
                // ManualRotate sets startTime to the current level time and endTime one delay
                // later. Adding frame time here ends the pause after about delay seconds with no
                // further touches.
                startTime += Time.deltaTime;
                if (startTime > endTime)
                    isManualRotate = false;
                else
                    isManualRotate = true;
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (useTouch)
                    {
                        touch = Input.GetTouch(0);
                        // Finger movement in pixels, scaled by speed and 0.02, becomes degrees.
                        // Upward drags lower the pitch y.
                        x += touch.deltaPosition.x * xSpeed * 0.02f;
                        y -= touch.deltaPosition.y * ySpeed * 0.02f;
                        ManualRotate();
                    }
                }
            }

            if (Input.touchCount > 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    if (useTouch)
                    {
                        Touch touchZero = Input.GetTouch(0);
                        Touch touchOne = Input.GetTouch(1);

                        curDist = Vector2.Distance(touchZero.position, touchOne.position);

                        // Compares the finger gap with the previous frame's to decide between
                        // zooming out and in. lastDist starts at 0, so the first pinch frame
                        // always counts as spreading.
                        if (curDist > lastDist)
                        {
                            // The step is the difference between the two fingers' frame movements,
                            // scaled by pinchSpeed / 10.
                            distance += Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10;
                        }
                        else
                        {
                            distance -= Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10;
                        }

                        distance = Mathf.Clamp(distance, minDistance, maxDistance);
                        lastDist = curDist;
                        ManualRotate();
                    }
                }
            }

            // Keeps the pitch within yMinLimit..yMaxLimit, which is 10 to 80 degrees by default.
            y = ClampAngle(y, yMinLimit, yMaxLimit);


            Quaternion rotation = Quaternion.Euler(y, x, 0);

            Vector3 vTemp = new Vector3(0.0f, 0.0f, -distance);
            // Places the camera distance units behind the target along the rotated forward axis,
            // so it always faces the target.
            Vector3 position = rotation * vTemp + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    private void ManualRotate()
    {
        isManualRotate = true;
        startTime = Time.timeSinceLevelLoad;
        endTime = Time.timeSinceLevelLoad + delay;
    }

    /// <summary>
    /// Wraps the angle by a single 360 step when it is beyond ±360, then clamps it to min..max.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360.0)
            angle += 360.0f;

        if (angle > 360.0)
            angle -= 360.0f;

        return Mathf.Clamp(angle, min, max);
    }
}
