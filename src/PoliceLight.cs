/*
 * Toggles a siren sound and two lens flares. While on, Update swings blue brightness between about
 * 0.1 and 0.6 at 3 per second and sets red to 0.7 minus blue, so the two alternate. LightOff
 * forces everything off, and Start calls it so the lights begin dark.
 */
using UnityEngine;

public class PoliceLight : MonoBehaviour {

    public LensFlare blue;
    public LensFlare red;
    private bool change;
    private bool work;

    private AudioSource source;

    private float speed = 3f;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        LightOff();
    }

    public void LightOnOff()
    {
        work = !work;
        if (work == false)
        {
            source.Stop();
            blue.brightness = 0f;
            red.brightness = 0f;
        }
        else
        {
            source.Play();
            blue.brightness = 0.9f;
            red.brightness = 0.2f;
        }
        // change starts as true, so from blue 0.9 the first sweep runs downward.
        change = true;
    }

    public void LightOff()
    {
        work = false;
        source.Stop();
        blue.brightness = 0f;
        red.brightness = 0f;
    }

    void Update ()
    {
        if(work == false)
        {
            return;
        }

        // Direction flips to falling above 0.6 and to rising below 0.1. At speed 3, one sweep
        // across that band takes about 0.17 s.
        if(blue.brightness > 0.6f)
        {
            change = true;
        }

        if(blue.brightness < 0.1f)
        {
            change = false;
        }

        blue.brightness += change ? -Time.deltaTime * speed : Time.deltaTime * speed;
        red.brightness = 0.7f - blue.brightness;
    }
}
