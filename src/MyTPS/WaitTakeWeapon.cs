/*
 * Removes this component, but not its GameObject, on the first pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyTPS
{
  public class WaitTakeWeapon : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
  {
    public void OnPointerClick(PointerEventData eventData) => Object.Destroy(this);
  }
}
