/*
 * Flashes a sprite between blue and red: it starts blue, and each time more than half a second
 * builds up it switches colour, first to red, and restarts the timer.
 */
using UnityEngine;

namespace MyTPS
{
  public class PoliceFlashingLight : MonoBehaviour
  {
    public Color blue;
    public Color red;
    private SpriteRenderer spr;
    private float time;
    private bool inBlue;

    private void Start()
    {
      this.spr = this.GetComponent<SpriteRenderer>();
      this.spr.color = this.blue;
      this.inBlue = false;
    }

    private void Update()
    {
      this.time += Time.deltaTime;
      if (this.time <= 0.5f)
        return;
      this.time = 0.0f;
      this.spr.color = this.inBlue ? this.blue : this.red;
      this.inBlue = !this.inBlue;
    }
  }
}
