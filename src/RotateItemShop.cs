/*
 * Turns a shop item about the vertical axis by adding the CNShopX axis to a yaw that starts at 90
 * degrees, and applies the yaw only when it changes. OnEnable restores the starting rotation, but
 * the yaw keeps its value.
 */
using CnControls;
using UnityEngine;

public class RotateItemShop : MonoBehaviour
{
  private float mouseX;
  private float smoothX;
  private float smoothXvelocity;
  private float lookAngle;
  private float lastLook;
  private Quaternion offset;

  private void Awake()
  {
    this.offset = this.transform.rotation;
    this.lookAngle = 90f;
  }

  private void OnEnable() => this.transform.rotation = this.offset;

  private void Update()
  {
    this.mouseX = CnInputManager.GetAxis("CNShopX");
    this.lookAngle += this.mouseX;
    if (this.lastLook == this.lookAngle)
      return;
    this.lastLook = this.lookAngle;
    this.transform.rotation = Quaternion.Euler(0.0f, this.lookAngle, 0.0f);
  }
}
