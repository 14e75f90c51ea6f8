/*
 * Drives a tank from the input vectors TankController passes in. Move turns and translates the
 * hull unless it is tipped past FlipRatio. Aim turns the turret on one masked axis and tilts the
 * gun within clamped limits, while FireWeapon and SwitchWeapon act on the WeaponLauncher list.
 * HitVehicle lowers mHealth, shows smoke at a third of health and calls DestroyVehicle at zero.
 * DestroyVehicle detaches the wreck, kills the rider, swaps back to the player camera and destroys
 * the tank.
 */
using UnityEngine;

namespace MyTPS
{
    public class Tank : MonoBehaviour
    {    
        public float TankSpeed = 5;
        public float TurnSpeed = 20;
        public Vector3 TurretBaseAxis = new Vector3(0f, 1f, 0f);
        public Vector3 MainGunBaseAxis = new Vector3(1f, 0f, 0f);
        public float MaingunMinTurnX = -10;
        public float MaingunMaxTurnX = 45;
        public float TurretSpeed = 20;
        public GameObject Turret;
        public GameObject MainGun;        

        private float rotationX;
        private Vector3 turrentEulerAngle;
        private Vector3 maingunEulerAngle;
        private AudioSource audioSource;
        private Vector3 positionTemp;
        [HideInInspector]
        public float AimingAngle;

        public GameObject Effect;
        public GameObject destrBody;
        /// <summary>
        /// health stays fixed as the maximum; the smoke threshold in HitVehicle divides it by
        /// three.
        /// </summary>
        public float health = 10000;
        /// <summary>
        /// Starts at health in Awake.
        /// </summary>
        private float mHealth;
        public DriveVehicle DriveVehicle;
        public Transform sitPoint;
        public Transform exitPoint;
        public float FlipRatio = 0.7f;
        public GameObject smokeParticle;
        private bool smoke;

        public WeaponLauncher[] WeaponLists;
        public int CurrentWeapon;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            mHealth = health;
        }

        private void Start()
        {
            if (Turret != null)
            {
                // The starting local angles are captured so Aim can hold the unselected axes at
                // their initial values.
                turrentEulerAngle = Turret.transform.localEulerAngles;
            }
            if (MainGun != null)
            {
                maingunEulerAngle = MainGun.transform.localEulerAngles;
            }
        }

        public void FireWeapon()
        {
            if (CurrentWeapon < WeaponLists.Length && WeaponLists[CurrentWeapon] != null)
            {
                WeaponLists[CurrentWeapon].Shoot();               
            }
        }

        public void SwitchWeapon()
        {
            // The index wraps, so with three launchers it goes from 2 to 0, and exactly one
            // launcher is left OnActive. FireWeapon indexes by CurrentWeapon and does not read
            // OnActive.
            CurrentWeapon++;
            if (CurrentWeapon >= WeaponLists.Length)
            {
                CurrentWeapon = 0;
            }
            for (int i = 0; i < WeaponLists.Length; i++)
            {
                if (CurrentWeapon == i)
                {
                    WeaponLists[i].OnActive = true;
                }                    
                else
                {
                    WeaponLists[i].OnActive = false;
                }                    
            }
        }

        public void Move(Vector2 moveVector)
        {
            // The dot of the tank's up with world up is the cosine of its tilt. At FlipRatio 0.7,
            // Move does nothing once the tank leans more than about 45.6 degrees.
            if (Vector3.Dot(transform.up, Vector3.up) < FlipRatio)
            {
                return;
            }

            positionTemp = transform.position;
            transform.Rotate(new Vector3(0f, moveVector.x * TurnSpeed * Time.deltaTime, 0f));     
            transform.position += transform.forward * moveVector.y * TankSpeed * Time.deltaTime;

            if (audioSource)
            {
                // Pitch grows with the distance moved this frame, clamped to 1–2. Moving 0.015
                // units gives a pitch of 1.5.
                audioSource.pitch = Mathf.Clamp((transform.position - positionTemp).magnitude * 100, 1f, 2f);
                audioSource.spatialBlend = 1f;
            }
        }

        public void Aim(Vector2 aimVector)
        {
            if (Turret != null)
            {               
                // The y value reads back the current local Euler y, so turns accumulate. The axis
                // mask writes it into the selected component and the starting angle into the
                // others; for example, (0,1,0) changes only y.
                float rotationY = Turret.transform.localEulerAngles.y + (aimVector.x * TurretSpeed * Time.deltaTime);
                Turret.transform.localEulerAngles = new Vector3(
                                                                TurretBaseAxis.x * rotationY + (1 - TurretBaseAxis.x) * turrentEulerAngle.x,
                                                                TurretBaseAxis.y * rotationY + (1 - TurretBaseAxis.y) * turrentEulerAngle.y,
                                                                TurretBaseAxis.z * rotationY + (1 - TurretBaseAxis.z) * turrentEulerAngle.z
                                                            );
            }
            if (MainGun != null)
            {
                // rotationX accumulates from zero and is clamped, then negated and added to the
                // starting angle on the masked axis. With the defaults, the gun moves between −45
                // and +10 degrees from where it started.
                rotationX -= aimVector.y * TurretSpeed * Time.deltaTime;
                rotationX = Mathf.Clamp(rotationX, MaingunMinTurnX, MaingunMaxTurnX);
                MainGun.transform.localEulerAngles = new Vector3(
                                                                MainGunBaseAxis.x * -rotationX + maingunEulerAngle.x,
                                                                MainGunBaseAxis.y * -rotationX + maingunEulerAngle.y,
                                                                MainGunBaseAxis.z * -rotationX + maingunEulerAngle.z
                                                                );
            }
        }

        public void HitVehicle(float damage)
        {
            mHealth -= damage;
            // With health 10000, the smoke object turns on once mHealth reaches 3333.33 or below,
            // and it is set active again on each later hit.
            if (mHealth <= health / 3f)
            {
                if (smoke == false)
                {
                    smokeParticle.SetActive(true);
                }
            }
            if (mHealth <= 0)
            {
                DestroyVehicle();
            }
        }

        private void DestroyVehicle()
        {
            if (DriveVehicle != null)
            {
                // When DriveVehicle is assigned, the first child of sitPoint is taken as the
                // rider, reparented under the wreck and killed through DeathInVehicle.
                Transform tr = sitPoint.GetChild(0);
                tr.parent = destrBody.transform;
                tr.GetComponent<StatesManager>().DeathInVehicle(false);
            }
            // The wreck is unparented first, and the smoke is moved under it, so both survive
            // Destroy(gameObject). The wreck is then launched with an upward force of 15000.
            destrBody.transform.parent = null;
            smokeParticle.transform.parent = destrBody.transform;
            destrBody.SetActive(true);
            destrBody.GetComponent<Rigidbody>().AddForce(Vector3.up * 15000);

            GameManager.instance.vehicleCamera.enabled = false;
            GameManager.instance.playerCamera.enabled = true;

            Destroy(gameObject);
        }
    }
}
