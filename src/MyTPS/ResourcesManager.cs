/*
 * Defines an asset that lists weapons and items. It also defines a runtime list that turns a
 * Weapon definition and a spawned object into a RuntimeWeapon held in the character's right hand.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS {
	[CreateAssetMenu(menuName = "Single Instances/Resources")]
	public class ResourcesManager : ScriptableObject {

		public Weapon[] all_weapons;
        public Item[]   all_items;

    }

	public class RuntimeReferences {

		public List<RuntimeWeapon> runtime_weapons  =   new List<RuntimeWeapon>();

        /// <summary>
        /// Empties the list before weapons are added again.
        /// </summary>
        public void Init()
        {
            runtime_weapons.Clear();
        }

        public void WeaponToRuntimeWeapon(Weapon w, GameObject go, Animator anim)
        {
            RuntimeWeapon runtime   =   new RuntimeWeapon();
            runtime.w_actual    =   w;
            // A new runtime weapon starts with a full magazine and the most carried ammo its
            // definition allows.
            runtime.curAmmo =   w.magazineAmmo;
            runtime.curCarrying =   w.maxAmmo;
            runtime.m_instance  =   go;
            runtime.w_hook  =   go.GetComponent<WeaponHook>();

            go.SetActive(false);

            // GetBoneTransform returns null for a non-humanoid Animator. The instance is parented
            // to the right-hand bone with zero local position and rotation and unit scale.
            Transform target    =   anim.GetBoneTransform(HumanBodyBones.RightHand);
            go.transform.parent =   target;
            go.transform.localPosition  =   Vector3.zero;
            go.transform.localEulerAngles   =   Vector3.zero;
            go.transform.localScale =   Vector3.one;

            if (w.scope)
            {
                // For scoped weapons the first child is treated as the scope, and each of its
                // direct children goes to layer 11.
                Transform scope = go.transform.GetChild(0);
                for (int i = 0; i < scope.childCount; i++)
                {
                    scope.GetChild(i).gameObject.layer = 11;
                }
            }

            // The hook is initialized only after the object is placed and hidden.
            runtime.w_hook.Init();


            runtime_weapons.Add(runtime);
        }
    }
}
