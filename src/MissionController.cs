/*
 * Runs the taxi and cargo side missions as a single scene-wide controller that other scripts reach
 * through the static inst. ShowStartMission sets the vehicle type from the car the player is near
 * and shows either the start button or the cooldown timer. StartMission then activates the
 * matching mission object, which reports back through PlayerCarInPlace, OnBtnAction and
 * MissionComplete. MissionFailed and cancelling both go through DisableCurMission, which sends
 * Deactivate to the active mission object and hides the mission GUI. The timer field is a cooldown
 * that blocks a new start until Update has counted it down to zero.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using MyTPS;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so any use of it from another Awake may still find it null.
    /// </summary>
    public static MissionController inst;

    public GameObject btnStartMission, btnAction, timerObj;
    public Sprite taxiS, cargoS;

    public AudioClip hornClip;

    [Space(10f)] public GameObject missionTaxi, missionCargo;
    [Space(10f)] public GameObject stopPlace;


    Text timerText;
    /// <summary>
    /// Cooldown in seconds before another mission can be offered: 20 after a success, or the time
    /// passed to MissionFailed.
    /// </summary>
    float timer;
    [HideInInspector]
    public bool missionInProgress;
    MyTPS.VehicleType vehicleType;
    GameObject currentMission;


    private void Awake()
    {
        inst = this;
        timerText = timerObj.GetComponent<Text>();
        // At startup currentMission is null, so this call only hides both missions, the stop
        // marker and all mission buttons, and shows no cancel message.
        DisableCurMission(false);

    }

    void DisableAllMissions()
    {
        missionTaxi.SetActive(false);
        missionCargo.SetActive(false);
    }

    void DisableMissionGui()
    {
        btnStartMission.SetActive(false);
        btnAction.SetActive(false);
        timerObj.SetActive(false);
    }

    /// <summary>
    /// Shared teardown. With cancel set, the "Mission canceled" message is shown only when a
    /// mission object was actually active.
    /// </summary>
    void DisableCurMission(bool cancel)
    {
        this.missionInProgress = false;
        if (currentMission)
        {
            // Each mission object handles Deactivate to clean up its own cargo or passenger before
            // it is switched off.
            currentMission.SendMessage("Deactivate");
            if (cancel)
                PlayerManager.inst.StopMes(4f, "Mission canceled");
        }
        DisableAllMissions();

        stopPlace.SetActive(false);
        DisableMissionGui();

        currentMission = null;
    }

    public void ShowStartMission(bool show, AIVehicle aIVehicle)
    {
        // Other vehicle types are ignored, so walking near them never shows or cancels anything.
        if (aIVehicle.vehicleType == MyTPS.VehicleType.Taxi || aIVehicle.vehicleType == MyTPS.VehicleType.Cargo)
        {
            if (!missionInProgress)
            {
                // This is stored only while idle, so StartMission and OnBtnAction use the type of
                // the car the player approached.
                this.vehicleType = aIVehicle.vehicleType;
                if (timer > 0)
                {
                    timerObj.SetActive(show);
                    // Formats the cooldown as m:ss. For example, timer 65.7 gives (int)65 / 60 =
                    // 1, and 65.7 % 60 = 5.7 is below 10, so it is zero-padded to "1:05".
                    timerText.text = ((int)timer / 60).ToString() + ":" + ((timer % 60) < 10 ? ("0" + ((int)(timer % 60)).ToString()) : ((int)(timer % 60)).ToString());
                }
                else
                {
                    switch (vehicleType)
                    {
                        case MyTPS.VehicleType.Taxi:
                            btnStartMission.GetComponent<Image>().sprite = taxiS;
                            break;
                        case MyTPS.VehicleType.Cargo:
                            btnStartMission.GetComponent<Image>().sprite = cargoS;
                            break;
                        default:
                            break;
                    }
                    btnStartMission.SetActive(show);
                    timerObj.SetActive(false);
                }
            }
            else
            if (show == false)
            {
                // During a mission, a hide request (show false) cancels the mission with a
                // message.
                DisableCurMission(true);
            }
        }
    }

    public void StartMission()
    {
        // Set before the switch, so an unexpected type still leaves missionInProgress true with no
        // currentMission.
        missionInProgress = true;
        DisableMissionGui();

        switch (vehicleType)
        {
            case MyTPS.VehicleType.Taxi:
                Analytics.CustomEvent("taxi_start");
                PlayerManager.inst.TextMessage(4f, "Take the passenger", true);

                missionTaxi.SetActive(true);
                currentMission = missionTaxi;
                break;
            case MyTPS.VehicleType.Cargo:
                Analytics.CustomEvent("cargo_start");
                PlayerManager.inst.TextMessage(4f, "Take the cargo", true);

                missionCargo.SetActive(true);
                currentMission = missionCargo;
                break;
            default:
                break;
        }
    }

    public void PlayerCarInPlace(Transform playerCar)
    {
        // Brakes the player's car when it reaches the stop marker, then offers the action button.
        playerCar.GetComponent<VehicleControl>().ShortBrake();
        btnAction.SetActive(true);
    }

    public void PlayerOutOfPlace()
    {
        btnAction.SetActive(false);
    }
    /// <summary>
    /// On Action mission button
    /// </summary>
    public void OnBtnAction()
    {
        // The horn plays for any vehicle type. The action is forwarded to the active mission,
        // which moves it on to its next stage.
        AudioManager.inst.ActionSound(hornClip);
        switch (vehicleType)
        {
            case MyTPS.VehicleType.Taxi:
                missionTaxi.SendMessage("OnBtnAction");
                break;
            case MyTPS.VehicleType.Cargo:
                missionCargo.SendMessage("OnBtnAction");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Coplete mission
    /// </summary>
    public void MissionComplete(float distance)
    {
        // Calls made while idle are ignored. With distance 250.6, the message shows (int)(125.3) =
        // 125$ and TakeMoney receives (int)250.6 = 250.
        if (missionInProgress)
        {
            MyTPS.PlayerManager.inst.TextMessage(4f, "Mission complete " + ((int)(distance / 2)).ToString() + "$", true);
            PlayerManager.inst.TakeMoney((int)distance);
            // Starts a 20-second cooldown before the start button can appear again.
            timer = 20;
            DisableCurMission(false);
            // An ad is shown only when the player has not set noAD and an AdsManager instance
            // exists.
            if (!PlayerManager.inst.noAD && AdsManager.Instance)
            {
                AdsManager.Instance.ShowAds(MyTPS.Location.MainMenu);
            }
        }
    }
    /// <summary>
    /// Cancel misiion 
    /// </summary>
    public void MissionFailed(float time)
    {
        if (missionInProgress)
        {
            // The failure sets the cooldown; Box and Passenger pass 30 seconds.
            timer = time;
            DisableCurMission(true);
        }
        else
        {
            // When idle, a failure only hides the mission buttons and timer.
            DisableMissionGui();
        }
    }

    private void Update()
    {
        if (timer > 0)
        {
            // Unscaled time lets the cooldown run even when Time.timeScale is slowed or zero.
            timer -= Time.unscaledDeltaTime;
        }
        else
        {
            // Clamps any overshoot back to 0, so the timer > 0 checks switch cleanly.
            timer = 0;
        }
    }

    /// <summary>
    /// Casts straight down from pos and returns the first hit point, or Vector3.zero when nothing
    /// is below.
    /// </summary>
    public static Vector3 CheckGround(Vector3 pos)
    {
        RaycastHit hitt;
        if (Physics.Raycast(pos, Vector3.down, out hitt))
        {
            return hitt.point;
        }
        return Vector3.zero;
    }
}
