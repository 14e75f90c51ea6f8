/*
 * Bobs a UI element between its starting local position and upRT's local position. It eases toward
 * the current target and switches direction once within one unit vertically. Unscaled time keeps
 * it moving while the game is paused.
 */
using UnityEngine;

public class Arrow : MonoBehaviour //myTps arrow
{
    public RectTransform upRT;

    private RectTransform rt;

    private bool up;

    private Vector3 offset = Vector3.zero;
    public float speed = 1f;

    void Start()
    {
        rt = GetComponent<RectTransform>();
        offset = rt.localPosition;
        up = true;
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so offset is still zero and rt is
        // unset; this check skips the reset then.
        if (offset != Vector3.zero)
        {
            rt.localPosition = offset;
        }
        up = true;
    }

    void Update()
    {
        if (up)
        {
            rt.localPosition = Vector3.Lerp(rt.localPosition, upRT.localPosition, Time.unscaledDeltaTime * speed);
            if (upRT.localPosition.y - rt.localPosition.y < 1f)
            {
                up = false;
            }
        }
        else
        {
            rt.localPosition = Vector3.Lerp(rt.localPosition, offset, Time.unscaledDeltaTime * speed);
            if (rt.localPosition.y - offset.y < 1f)
            {
                up = true;
            }
        }
    }
}
