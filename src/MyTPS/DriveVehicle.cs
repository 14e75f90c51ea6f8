using System.Collections;
using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// Gets the player into and out of cars, helicopters and tanks as GameManager.GetInOut sets
    /// driving, helicFlying and tank, and shows the get-in buttons beside a free vehicle. In the
    /// vehicle the player sits at its seat, passive, with the vehicle's HUD and camera.
    /// </summary>
    public class DriveVehicle : MonoBehaviour
    {
        public enum Vehicle { Car }

        public delegate void InOutDelegate(bool inCar);
        public event InOutDelegate inOutEvent;
        /// <summary>
        /// True for the second the door takes while the player gets in or out.
        /// </summary>
        [HideInInspector]
        public bool gettingIntoOut;

        private StatesManager states;
        private Transform near;     //Свободный транспорт рядом
        private Tank nearTank;
        private AIVehicle nearAiv;
        private CarComponents nearCc;
        private Transform seat;
        private AIVehicle aiv;
        private Tank tank;
        private HelicopterController heli;
        private CarComponents cc;
        private VehicleControl vc;
        private IEnumerator change;

        private void Awake()
        {
            states = GetComponent<StatesManager>();
        }

        private void OnTriggerEnter(Collider other)
        {
            OnTriggerStay(other);
        }

        private void OnTriggerStay(Collider other)
        {
            Transform r = other.transform.root;
            if (r != near && r != transform.root && (r.GetComponent<CarComponents>() || r.GetComponent<Tank>()))
                SetNear(r);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.transform.root == near)
                SetNear(null);
        }

        /// <summary>
        /// Keeps the components Free reads beside near, so they are fetched once per vehicle.
        /// </summary>
        private void SetNear(Transform v)
        {
            near = v;
            nearTank = v ? v.GetComponent<Tank>() : null;
            nearAiv = v ? v.GetComponent<AIVehicle>() : null;
            nearCc = v ? v.GetComponent<CarComponents>() : null;
        }

        private void Update()
        {
            GameManager gm = GameManager.instance;
            if (gm == null || gettingIntoOut || states.states.isDead)
                return;
            if (states.curState == CharState.car)
            {
                // The HUD's out button clears the flag of the vehicle the player is in.
                if (!(tank ? GameManager.tank : heli ? GameManager.helicFlying : GameManager.driving))
                    StartChange(false);
                return;
            }
            bool free = Free();
            bool isTank = free && nearTank;
            gm.getInVehicle.SetActive(free && !isTank);
            gm.getInTank.SetActive(isTank);
            if (free && (isTank ? GameManager.tank : GameManager.driving || GameManager.helicFlying))
                StartChange(true);
            else
                GameManager.driving = GameManager.helicFlying = GameManager.tank = false;   // Нечего занять: запрос пропадает
        }

        /// <summary>
        /// The vehicle near can be taken while its driver's seat is empty, it is not wrecked and no
        /// AI drives it.
        /// </summary>
        private bool Free()
        {
            if (near == null)
                return false;
            if (nearTank)
                return nearTank.sitPoint.childCount == 0;
            return !nearAiv.dead && nearAiv.vehicleStatus != VehicleStatus.AI && nearCc.sitPoint[0].childCount == 0;
        }

        public void FastIn(Vehicle type, GameObject go)
        {
            StopChange();
            In(go.transform);
        }

        public void FastOut()
        {
            StopChange();
            Out(true);
        }

        /// <summary>
        /// Called by StatesManager.DeathInVehicle: the dead player leaves the vehicle, the body
        /// staying where it lies, and the HUD stays off.
        /// </summary>
        public void DeathInCar()
        {
            StopChange();
            Out(false);
        }

        /// <summary>
        /// After a respawn: no vehicle, no pending request, and the body freed from any seat or
        /// wreck.
        /// </summary>
        public void Init()
        {
            StopChange();
            Out(false);
            SetNear(null);
            transform.parent = null;
            GameManager.driving = GameManager.helicFlying = GameManager.tank = false;
        }

        private void StartChange(bool getIn)
        {
            change = Change(getIn);
            StartCoroutine(change);
        }

        private void StopChange()
        {
            if (change != null)
                StopCoroutine(change);
            change = null;
            gettingIntoOut = false;
        }

        /// <summary>
        /// Getting in seats the player first and then shuts the door; getting out opens the door
        /// and leaves the seat a second later.
        /// </summary>
        private IEnumerator Change(bool getIn)
        {
            gettingIntoOut = true;
            if (getIn)
                In(near);
            SwingDoor(true);
            states.anim.SetFloat("CarStatus", (float)(getIn ? PlayerCarStatus.inCar : PlayerCarStatus.OutCar));
            states.anim.CrossFade("Drive Car", 0, -1, 0);
            yield return new WaitForSeconds(1f);
            SwingDoor(false);
            if (getIn)
                states.anim.SetFloat("CarStatus", (float)PlayerCarStatus.Sit);
            else
                Out(true);
            gettingIntoOut = false;
            change = null;
        }

        private void SwingDoor(bool open)
        {
            if (vc)
                (open ? vc.carSounds.openDoor : vc.carSounds.closeDoor).Play();
            if (cc && cc.doors.Length != 0)
            {
                cc.doors[0].open = open;
                cc.doors[0].door.localRotation = Quaternion.Euler(0, open ? (cc.doors[0].left ? 45 : -45) : 0, 0);
            }
        }

        private void In(Transform v)
        {
            GameManager gm = GameManager.instance;
            aiv = v.GetComponent<AIVehicle>();
            tank = v.GetComponent<Tank>();
            heli = v.GetComponent<HelicopterController>();
            cc = v.GetComponent<CarComponents>();
            vc = v.GetComponent<VehicleControl>();
            seat = tank ? tank.sitPoint : cc.sitPoint[0];
            transform.parent = seat;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            Passive(true);
            states.anim.SetBool("DriveCar", true);
            states.anim.SetFloat("CarStatus", (float)PlayerCarStatus.Sit);
            states.anim.CrossFade("Drive Car", 0, -1, 0);
            SetNear(null);
            gm.getInVehicle.SetActive(false);
            gm.getInTank.SetActive(false);
            GameManager.tank = tank != null;
            GameManager.helicFlying = heli != null;
            GameManager.driving = !tank && !heli;

            gm.TPS_UI.SetActive(false);
            gm.vehicleCamera.target = v;
            gm.vehicleCamera.enabled = true;
            gm.playerCamera.enabled = false;
            if (tank)
            {
                tank.DriveVehicle = this;
                FindObjectOfType<TankController>().TargetTank = tank;
                gm.Tank_UI.SetActive(true);
            }
            else
            {
                aiv.vehicleStatus = VehicleStatus.Player;
                gm.TakeTargetVehicle();
                gm.TakeHeliCont(heli);
                gm.outHeli.SetActive(heli != null);
                gm.outVeh.SetActive(heli == null);
                gm.nitro.SetActive(heli == null);
                gm.Car_UI.SetActive(true);
                if (MissionController.inst)
                    MissionController.inst.ShowStartMission(true, aiv);
            }
            if (inOutEvent != null)
                inOutEvent(true);
        }

        /// <summary>
        /// Undoes In. Alive, the player steps out at the door's exit (the tank's exitPoint), or a
        /// metre and a half left of the seat for a car without doors.
        /// </summary>
        private void Out(bool alive)
        {
            if (states.curState != CharState.car)
                return;
            GameManager gm = GameManager.instance;
            if (tank)
            {
                tank.DriveVehicle = null;
                FindObjectOfType<TankController>().TargetTank = null;
                gm.Tank_UI.SetActive(false);
            }
            else
            {
                aiv.vehicleStatus = VehicleStatus.EmptyOn;
                gm.TakeHeliCont(null);
                gm.Car_UI.SetActive(false);
                if (MissionController.inst)
                    MissionController.inst.ShowStartMission(false, aiv);
            }
            if (transform.parent == seat)
                transform.parent = null;
            if (alive)
            {
                Transform exit = tank ? tank.exitPoint : (cc.doors.Length != 0 ? cc.doors[0].exit : null);
                transform.position = exit ? exit.position : seat.position - seat.right * 1.5f;
                transform.rotation = Quaternion.Euler(0, (exit ? exit : seat).eulerAngles.y, 0);
                Passive(false);
                gm.TPS_UI.SetActive(true);
            }
            states.curState = CharState.normal;
            states.anim.SetBool("DriveCar", false);
            gm.vehicleCamera.enabled = false;
            gm.playerCamera.enabled = true;
            GameManager.driving = GameManager.helicFlying = GameManager.tank = false;
            if (inOutEvent != null)
                inOutEvent(false);
        }

        /// <summary>
        /// In a vehicle the player is carried by the seat: the body is kinematic, its collider,
        /// shadow and weapon model are off, and the state is car.
        /// </summary>
        private void Passive(bool inside)
        {
            states.curState = inside ? CharState.car : CharState.normal;
            if (states.curWeapon.m_instance != null)
                states.curWeapon.m_instance.SetActive(!inside);
            states.rigid.isKinematic = inside;
            states.controllerCollider.enabled = !inside;
            states.shadow.SetActive(!inside);
        }
    }
}
