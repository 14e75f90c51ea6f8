using System.Collections.Generic;
using CnControls;
using UnityEngine;

public class ResetButtons : MonoBehaviour
{
  /// <summary>
  /// These lists are static and belong to the most recent ResetButtons to run Awake; a later
  /// instance replaces them.
  /// </summary>
  private static List<SimpleButton> simBtns;
  private static List<SimpleJoystick> jstks;
  private static List<Touchpad> tchpds;

  private void Awake()
  {
    ResetButtons.simBtns = new List<SimpleButton>();
    ResetButtons.jstks = new List<SimpleJoystick>();
    ResetButtons.tchpds = new List<Touchpad>();
    ResetButtons.simBtns.AddRange((IEnumerable<SimpleButton>) this.GetComponentsInChildren<SimpleButton>());
    ResetButtons.jstks.AddRange((IEnumerable<SimpleJoystick>) this.GetComponentsInChildren<SimpleJoystick>());
    ResetButtons.tchpds.AddRange((IEnumerable<Touchpad>) this.GetComponentsInChildren<Touchpad>());
  }

  /// <summary>
  /// Releases every captured button, joystick and touchpad so that no input stays held. The lists
  /// are null until some ResetButtons has run Awake.
  /// </summary>
  public static void ResetBtns()
  {
    using (List<SimpleButton>.Enumerator enumerator = ResetButtons.simBtns.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.Reset();
    }
    using (List<SimpleJoystick>.Enumerator enumerator = ResetButtons.jstks.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.PointerUpWithoutEvent();
    }
    using (List<Touchpad>.Enumerator enumerator = ResetButtons.tchpds.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.OnPointerUp();
    }
  }
}
