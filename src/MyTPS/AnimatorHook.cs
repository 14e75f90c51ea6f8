using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Added to the character's model by StatesManager.Init. It keeps the aim pivot that shots start
    /// from at the right shoulder, pointed at the aim while aiming, and kicks the held weapon back
    /// on each shot. A punch lands here, as the punch clip's event did.
    /// </summary>
    public class AnimatorHook : MonoBehaviour
    {
        [HideInInspector]
        public Transform aimPivot;

        private StatesManager states;
        private Transform shoulder;
        private RuntimeWeapon curWeapon;
        private float recoil;
        private bool punching;
        private float punchTime;

        // The punch clip lasts one second and loops while the punch flag stays up, its event landing
        // a hit on each loop.
        const float PunchCycle = 1f;

        /// <summary>
        /// Without a shoulder bone the pivot stays 1.4 units above the character's feet.
        /// </summary>
        public void Init(StatesManager st)
        {
            states = st;
            shoulder = st.anim.GetBoneTransform(HumanBodyBones.RightShoulder);
            aimPivot = new GameObject("Aim Pivot").transform;
            aimPivot.parent = st.transform;
            aimPivot.localPosition = Vector3.up * 1.4f;
            aimPivot.localRotation = Quaternion.identity;
        }

        public void EquipWeapon(RuntimeWeapon rw)
        {
            curWeapon = rw;
            recoil = 0;
        }

        /// <summary>
        /// Full kick; Tick lets it fall back to rest in an eighth of a second.
        /// </summary>
        public void RecoilAnim()
        {
            recoil = 1;
        }

        public void Tick()
        {
            if (shoulder != null)
            {
                aimPivot.position = shoulder.position;
            }
            Vector3 dir = states.states.isAiming ? states.inp.aimPosition - aimPivot.position : states.mTransform.forward;
            if (dir != Vector3.zero)
            {
                aimPivot.rotation = Quaternion.LookRotation(dir);
            }

            recoil = Mathf.MoveTowards(recoil, 0, states.delta * 8);
            // The muzzle tips up by up to 5 degrees and the weapon slides back along the aim by up
            // to 5 cm from the grip, which is the zero local position the runtime weapon was given.
            aimPivot.Rotate(-5 * recoil, 0, 0);
            if (curWeapon != null && curWeapon.m_instance.transform.parent != null)
            {
                Transform w = curWeapon.m_instance.transform;
                w.localPosition = w.parent.InverseTransformDirection(aimPivot.forward) * (-0.05f * recoil);
            }

            bool punch = states.anim.GetBool(states.hashAnim.punch);
            punchTime = punch && punching ? punchTime + states.delta : 0;
            if (punch && (!punching || punchTime >= PunchCycle) && curWeapon != null && curWeapon.w_actual.weaponType == WeaponType.melee)
            {
                Punch();
                punchTime = 0;
            }
            punching = punch;
        }

        /// <summary>
        /// Hits the nearest other character within the weapon's range in front of the body.
        /// </summary>
        void Punch()
        {
            Vector3 chest = states.mTransform.position + Vector3.up * 1.2f;
            StatesManager hit = null;
            Vector3 point = chest;
            float best = float.MaxValue;
            foreach (Collider c in Physics.OverlapSphere(chest, curWeapon.w_actual.range, states.ignoreLayers, QueryTriggerInteraction.Ignore))
            {
                StatesManager sm = c.GetComponent<StatesManager>();
                Vector3 p = c.ClosestPoint(chest);
                float d = (p - chest).sqrMagnitude;
                if (sm != null && sm != states && d < best && Vector3.Dot(sm.transform.position - states.mTransform.position, states.mTransform.forward) > 0)
                {
                    hit = sm;
                    point = p;
                    best = d;
                }
            }
            if (hit == null)
            {
                return;
            }
            hit.GetHit(curWeapon, !states.isAI, point);
            AIManager ai = hit.GetComponent<AIManager>();
            if (ai != null)
            {
                ai.Reaction(states.transform, null, false, true);
            }
            states.PunchSound();
        }
    }
}
