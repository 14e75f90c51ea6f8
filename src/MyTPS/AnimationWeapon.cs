/*
 * Drives the weapon-selection menu: UI buttons call these methods to toggle Animator bool
 * parameters, and the current weapon is shown on an Image sprite. WT toggles the weapon type panel
 * and clears every category. Each category method toggles its own bool and clears the other three,
 * so after any call here at most one of MP, PP, LWP and HWP is true. ReInit clears all five and
 * returns to Idle with the fist sprite.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using MyTPS;

namespace MyTPS
{
    // this class is for animation changing weapon system in game menu
    public class AnimationWeapon : MonoBehaviour
    {
        public Animator animator;

        /// <summary>
        /// Image on the same GameObject, fetched in Awake, whose sprite shows the current weapon.
        /// </summary>
        private Image curWeap;

        public Sprite fist;

        void Awake()
        {
            curWeap = GetComponent<Image>();
        }

        /// <summary>
        /// Change sprite depends of weapon
        /// </summary>
        /// <param name="sprite"></param>
        public void SpriteWeapon(Sprite sprite)
        {
            curWeap.sprite = sprite;
        }
       
        /// <summary>
        /// Set to false all boolean variables and fist icon
        /// </summary>
        public void ReInit()
        {
            curWeap.sprite = fist;
            animator.SetBool("WT", false);
            animator.SetBool("MP", false);
            animator.SetBool("PP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("HWP", false);

            // A zero-length cross-fade jumps straight to the Idle state instead of waiting on
            // transitions.
            animator.CrossFade("Idle", 0);
        }

        // this button is active without notification
        public void WeaponType()
        {
            // Same toggle as the overload below, but with no click sound and no first-use
            // analytics event.
            animator.SetBool("WT", !animator.GetBool("WT"));

            animator.SetBool("MP", false);
            animator.SetBool("PP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("HWP", false);

        }

        /// <summary>
        /// Active weapon tipe and lock (triangle button with animations)
        /// </summary>
        /// <param name="click">if true play sound</param>
        public void WeaponType(bool click)
        {
            // The WeapBtn preference marks first use, so the weapon_button event is sent only
            // while that stored value is still 0.
            if (PlayerPrefs.GetInt("WeapBtn", 0) == 0)
            {
                PlayerPrefs.SetInt("WeapBtn", 1);
                // send event about
                Analytics.CustomEvent("weapon_button");
            }

            animator.SetBool("WT", !animator.GetBool("WT"));

            animator.SetBool("MP", false);
            animator.SetBool("PP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("HWP", false);

            // Passing false lets callers toggle the panel silently.
            if (click)
            {
                AudioManager.inst.Click();
            }
        }

        public void Melee()
        {
            animator.SetBool("MP", !animator.GetBool("MP"));

            animator.SetBool("PP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("HWP", false);

            AudioManager.inst.Click();
        }

        public void Pistols()
        {
            animator.SetBool("PP", !animator.GetBool("PP"));

            animator.SetBool("MP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("HWP", false);

            AudioManager.inst.Click();
        }

        public void Light()
        {
            animator.SetBool("LWP", !animator.GetBool("LWP"));

            animator.SetBool("PP", false);
            animator.SetBool("MP", false);
            animator.SetBool("HWP", false);

            AudioManager.inst.Click();
        }

        public void Heavy()
        {
            animator.SetBool("HWP", !animator.GetBool("HWP"));

            animator.SetBool("PP", false);
            animator.SetBool("LWP", false);
            animator.SetBool("MP", false);

            AudioManager.inst.Click();
        }
    }
}
