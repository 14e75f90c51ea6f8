/*
 * Collects the buttons, joysticks and touchpads under this object into static lists in Awake, so
 * ResetBtns can release them all from anywhere. Each Awake replaces the lists, so the controls of
 * the latest instance are the ones reset, and ResetBtns needs an Awake to have run first.
 */
using System.Collections.Generic;
using CnControls;
using UnityEngine;

public class ResetButtons : MonoBehaviour
{
  private static List<SimpleButton> simBtns;
  private static List<SimpleJoystick> jstks;
  private static List<Touchpad> tchpds;

  private void Awake()
  {
    ResetButtons.simBtns = new List<SimpleButton>();
    ResetButtons.jstks = new List<SimpleJoystick>();
    ResetButtons.tchpds = new List<Touchpad>();
    ResetButtons.simBtns.AddRange(this.GetComponentsInChildren<SimpleButton>());
    ResetButtons.jstks.AddRange(this.GetComponentsInChildren<SimpleJoystick>());
    ResetButtons.tchpds.AddRange(this.GetComponentsInChildren<Touchpad>());
  }

  public static void ResetBtns()
  {
    foreach (SimpleButton button in ResetButtons.simBtns)
      button.Reset();
    foreach (SimpleJoystick joystick in ResetButtons.jstks)
      joystick.PointerUpWithoutEvent();
    foreach (Touchpad touchpad in ResetButtons.tchpds)
      touchpad.OnPointerUp();
  }
}
