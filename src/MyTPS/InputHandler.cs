using CnControls;
using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// The player's start and driver, on the player tagged GG. Start inits the StatesManager and
    /// then PlayerManager, which reads the runtime weapons that Init builds. Each frame the on-screen
    /// controls ("Horizontal", "Vertical", "Fire", "Aim", "Sprint", "Crouch", "Reload") go into the
    /// StatesManager before its Tick; each physics step runs its FixedTick. A dead player is not
    /// driven until PlayerManager respawns it.
    /// </summary>
    public class InputHandler : MonoBehaviour
    {
        public Crosshair crosshair;
        public BulletPath bulletPath;
        /// <summary>
        /// The movement joystick, read by PlayerManager to refill the sprint bar.
        /// </summary>
        [HideInInspector]
        public float Vertical, Horizontal;

        private StatesManager states;
        private CameraHandler camHandler;
        private PlayerManager pm;

        private void Start()
        {
            states = GetComponent<StatesManager>();
            states.Init();
            camHandler = FindObjectOfType<CameraHandler>();
            pm = FindObjectOfType<PlayerManager>();
            // New Game writes "FirstPlay" 0, so the intro plays once after it.
            pm.Init(PlayerPrefs.GetInt("FirstPlay", 0) == 0);
            PlayerPrefs.SetInt("FirstPlay", 1);
        }

        private void Update()
        {
            if (states.states.isDead)
            {
                return;
            }
            if (states.curState == CharState.normal)
            {
                GetInput();
            }
            else
            {
                Horizontal = 0;
                Vertical = 0;
            }
            states.Tick(Time.deltaTime);
        }

        private void FixedUpdate()
        {
            if (!states.states.isDead)
            {
                states.FixedTick(Time.fixedDeltaTime);
            }
        }

        void GetInput()
        {
            StatesManager.InputVariables inp = states.inp;
            StatesManager.ControllerStates st = states.states;
            RuntimeWeapon w = states.curWeapon;

            Horizontal = CnInputManager.GetAxis("Horizontal");
            Vertical = CnInputManager.GetAxis("Vertical");
            inp.horizontal = Horizontal;
            inp.vertical = Vertical;
            // The stick is turned by the camera's yaw, so pushing it up walks away from the camera.
            inp.moveDirection = Vector3.ClampMagnitude(Quaternion.Euler(0, camHandler.LookAngle, 0) * new Vector3(Horizontal, 0, Vertical), 1);
            inp.moveAmount = inp.moveDirection.magnitude;

            // The aim is what the middle of the screen sees, up to 100 units away.
            Transform cam = camHandler.mainCamera.transform;
            RaycastHit hit;
            inp.aimPosition = Physics.Raycast(cam.position, cam.forward, out hit, 100, states.ignoreLayers, QueryTriggerInteraction.Ignore) ? hit.point : cam.position + cam.forward * 100;
            inp.rotateDirection = inp.aimPosition - transform.position;

            // Fire aims too: StatesManager clears the punch whenever the player is not aiming.
            bool fire = CnInputManager.GetButton("Fire");
            st.isAiming = fire || CnInputManager.GetButton("Aim");
            st.isRunning = pm.sprintUI.canSp && CnInputManager.GetButton("Sprint") && inp.moveAmount > 0.05f && !st.isAiming;
            if (CnInputManager.GetButtonDown("Crouch"))
            {
                st.isCrouching = !st.isCrouching;
            }
            if (st.isRunning)
            {
                // A full bar lasts five seconds; PlayerManager refills it, hides it when full and
                // locks sprint at empty.
                st.isCrouching = false;
                pm.sprintUI.canvasSp.gameObject.SetActive(true);
                pm.sprintUI.sliderSp.value -= Time.deltaTime * 0.2f * pm.sprintUI.sliderSp.maxValue;
            }
            if (CnInputManager.GetButtonDown("Reload"))
            {
                states.Reload();
            }

            // The shot scatter grows with the crosshair, from 1 at its rest size.
            if (crosshair != null)
            {
                inp.targetSpread = crosshair.targetSpread.value.x / Mathf.Max(crosshair.defaultSpread.x, 1);
            }
            if (fire && !st.isInteracting)
            {
                float t = Time.time;
                switch (w.w_actual.weaponType)
                {
                    case WeaponType.melee:
                        states.Punch(t);
                        break;
                    case WeaponType.flame:
                        states.ShootFlame(t);
                        break;
                    default:
                        // A grenade only leaves once the preview has worked out its path.
                        if ((!w.w_actual.useGren || bulletPath.isAiming.value) && states.ShootWeapon(t))
                        {
                            if (w.w_actual.useGren)
                            {
                                bulletPath.ShootGrenade();
                            }
                            if (crosshair != null)
                            {
                                crosshair.targetSpread.Apply(Vector2.one * w.w_actual.spread);
                            }
                        }
                        break;
                }
            }
            if (bulletPath != null)
            {
                bulletPath.grenadeHorizontalAngleInput.value = camHandler.LookAngle;
                bulletPath.grenadeVerticalAngleInput.value = Mathf.Asin(cam.forward.y) * Mathf.Rad2Deg;
                bulletPath.isAiming.value = st.isAiming && w.w_actual.useGren;
            }
        }

        /// <summary>
        /// After a respawn the player comes back standing, with no sprint held.
        /// </summary>
        public void ReInit()
        {
            Horizontal = 0;
            Vertical = 0;
            states.states.isRunning = false;
            states.states.isCrouching = false;
        }
    }
}
