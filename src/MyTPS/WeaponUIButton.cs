/*
 * A weapon button that equips its weaponID on the player tagged "GG" and shows its own Image
 * sprite on the AnimationWeapon two levels up. It plays a weapon click, or the plain click for id
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{
  public class WeaponUIButton : MonoBehaviour
  {
    private StatesManager player;
    private AnimationWeapon animWeapon;
    public int weaponID;
    [HideInInspector]
    public Sprite sprite;

    private void Awake() => this.sprite = this.GetComponent<Image>().sprite;

    private void Start()
    {
      this.animWeapon = this.transform.parent.parent.GetComponent<AnimationWeapon>();
      this.player = GameObject.FindGameObjectWithTag("GG").GetComponent<StatesManager>();
    }

    public void Click()
    {
      this.player.EquipRuntimeWeapon(this.weaponID);
      this.animWeapon.WeaponType(false);
      this.animWeapon.SpriteWeapon(this.sprite);
      if (this.weaponID != 0)
        AudioManager.inst.WeaponClick();
      else
        AudioManager.inst.Click();
    }
  }
}
