/*
 * Spins an arrow at speedRot degrees per second while moving it back and forth between the start
 * and end points at speedPos units per second.
 */
using UnityEngine;

public class ArrowRotate : MonoBehaviour
{
    public Transform arrow;
    public Transform start, end;
    public float speedRot;
    public float speedPos;

    private bool change;

    private void Start()
    {
        arrow.transform.position = start.position;
    }
    void Update()
    {
        arrow.transform.Rotate(transform.up, Time.deltaTime * speedRot);
        // change is false while heading to end; MoveTowards stops exactly on its target, so the
        // equality check succeeds and the direction flips.
        if(change!=true)
        {
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, end.position, Time.deltaTime * speedPos);
            if(arrow.transform.position==end.position)
            {
                change = !change;
            }
        }
        else
        {
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, start.position, Time.deltaTime * speedPos);
            if(arrow.transform.position == start.position)
            {
                change = !change;
            }
        }
    }
}
