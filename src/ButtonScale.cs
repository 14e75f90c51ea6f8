/*
 * Pulses a button's scale up and down between about 1 and 1.15. If a spark is assigned, it slides
 * the spark diagonally from (-point, -point) to point, rests two seconds, then restarts. All
 * motion waits until the end of the first frame and uses unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonScale : MonoBehaviour // myTPS ButtonScale
{
    RectTransform rt;
    public RectTransform spark;

    Vector3 loc = new Vector3(1, 1, 0);

    public float speedScale;
    public float speedSpark;
    public float point = 50;

    bool down; 

    bool init;

    float t;
    // Use this for initialization
    void Start ()
    {
        rt = GetComponent<RectTransform>();
        if(spark)
        {
            spark.localPosition = new Vector3(-point, -point, 0);
        }
        down = false;
        init = false;
        StartCoroutine(Wait());
	}

    // Update is called once per frame
    void Update ()
    {
        if(!init)
        {
            return;
        }

        // Capping the step at 0.017 s, about one 60 fps frame, stops a long frame from pushing the
        // scale or spark far past its limits.
        float d = Time.unscaledDeltaTime;
        if(d > 0.017f)
        {
            d = 0.017f;
        }

        // Direction flips only after a bound is crossed, so the scale overshoots slightly each
        // way.
        if(rt.localScale.x < 1)
        {
            down = false;
        }
        if(rt.localScale.x > 1.15)
        {
            down = true;
        }

        if (!down)
        {
            rt.localScale += Vector3.one * d * speedScale;
        }
        else
        {
            rt.localScale -= Vector3.one * d * speedScale;
        }

        if (spark)
        {
            if(spark.localPosition.x < point)
            {
                spark.localPosition += loc * d * speedSpark;
            }
            else
            {
                // t counts unscaled seconds while the spark rests at its end; after 2 seconds it
                // returns to the start corner.
                if(t < 2f)
                {
                    t += Time.unscaledDeltaTime;
                }
                else
                {
                    t = 0;
                    spark.localPosition = new Vector3(-point, -point, 0);
                }
            }
        }
    }

    /// <summary>
    /// Sets init only at the end of the first frame, so Update does nothing until then.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        init = true;
    }
}
