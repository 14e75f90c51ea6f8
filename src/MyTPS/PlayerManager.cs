/*
 * Holds the player's persistent state, namely health, armor, stamina cap, money and per-weapon
 * ownership and ammo, and stores it in PlayerPrefs under two key sets: plain keys written by Save
 * and "M_"-prefixed keys written by MissionSave as a mission checkpoint. Init loads one set,
 * dresses the player, spawns the owned cars and can start an intro cinematic; Update then
 * refreshes the HUD and stamina every frame. Death, refusal and mission success run coroutines
 * that fade a shared black panel, reset the player and helper systems, reload through Init and
 * restore Time.timeScale. Money changes pass through TakeMoney, which counts the shown figure
 * toward the real one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MyTPS
{
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// The last values drawn into the bars. Starting at -1 makes the first UITick draw them,
        /// and later ticks redraw only when health or armor change.
        /// </summary>
        private float pastHealth = -1f, pastArmor = -1f;

        /// <summary>
        /// Set by the first Init rather than by Awake, so it stays null until Init has run;
        /// OnDestroy clears it.
        /// </summary>
        public static PlayerManager inst;
        public StatesManager player;

        /// <summary>
        /// Init toggles entries 0 to 4 and picks clothMaterial 0 to 3 from the saved "Cloth"
        /// choice, so both arrays need at least that many elements.
        /// </summary>
        public GameObject[] clothes;
        public Material[] clothMaterial;
        public SkinnedMeshRenderer playerRender;

        public InputHandler ih;

        /// <summary>
        /// money is the real balance; uiMoney is the figure on screen, stepped toward money by
        /// TakeMoneyIE.
        /// </summary>
        public int money;
        public int zombie;
        public List<Transform> respawnPoints;

        public int saveID;

        [Space(10)]
        [Header("UI Manager")]
        public List<UIWeapon> weapons;
        public Image healthBar;
        public Image armorBar;
        public Text ammoText;
        public Text moneyText;
        public Text zombieText;
        public RectTransform zombiePanel;
        public GameObject message;
        public GameObject massiveText;
        public GameObject rewardText;
        public GameObject repeatPanel;
        public Image blackPanel;
        public Sprint sprintUI;
        public GameObject panelAD;

        public AudioClip clipMessage;
        public AudioClip clipWin;
        public AudioClip clipLose;
        public AudioClip clipMoney;

        /// <summary>
        /// Read by MissionSuccessIE, which doubles the next reward once and then clears this flag.
        /// </summary>
        [HideInInspector]
        public bool doubleMoney;
        [HideInInspector]
        public bool freeMoney;
        [HideInInspector]
        public bool freeMoneyFromMenu;

        public Transform baseTr;
        /// <summary>
        /// Index-aligned with ourCar. Slot 0 is where the selected car is placed, and the other
        /// slots hold the remaining cars.
        /// </summary>
        public Transform[] respOurCar;
        public Transform respPlayer;
        public Transform firstRespCar;
        public GameObject[] ourCar;

        public bool noAD;

        public GameObject groupUI;
        public Animator cinema;
        [HideInInspector]
        AIVehicle aiv;
        /// <summary>
        /// Set by StopCinIE so that PlayCinema, when its waits end, skips the hand-over StopCinIE
        /// has already done; PlayCinema clears it at its end.
        /// </summary>
        bool stop;
        /// <summary>
        /// State of the blinking stamina bar: alphazxc is the alpha applied, maxAlphaZ falls while
        /// timertr is true and minAlphaZ rises while it is false.
        /// </summary>
        float minAlphaZ = 0.1f, maxAlphaZ = 1f, alphazxc;
        bool timertr = true;

        [HideInInspector]
        public int uiMoney;
        /// <summary>
        /// cash is true while TakeMoneyIE runs, so TakeMoney starts only one count; mes is true
        /// while a message is on screen.
        /// </summary>
        bool cash, mes;
        /// <summary>
        /// Handle of the running message coroutine, kept so StopMes can stop exactly that one.
        /// </summary>
        IEnumerator textCor;

        /// <summary>
        /// Current black-panel alpha, shared by every fade coroutine below, so two fades running at
        /// once write over each other.
        /// </summary>
        float blackTime;
        /// <summary>
        /// A default Color is all zero, so this is black with zero alpha; the fades only ever
        /// change its alpha.
        /// </summary>
        Color black;

        private void OnDestroy()
        {
            inst = null;
        }

        /// <summary>
        /// start plays the intro with the player seated in the car; mission reads the "M_"
        /// checkpoint keys instead of the plain ones. GameManager.instance, Minimap.inst and a
        /// DailyGifts object must already exist.
        /// </summary>
        public void Init(bool start, bool mission = false)
        {
            // Later calls keep the existing instance, so Death and RefuseMissionIE can rerun Init
            // without replacing it.
            if(inst == null)
            {
                inst = this;
            }
            
            // Saved values outside 0 to 3 match no case and leave the clothing as it is.
            switch(PlayerPrefs.GetInt("Cloth", 0))
            {
                case 0:
                    clothes[0].SetActive(false);
                    clothes[1].SetActive(false);
                    clothes[2].SetActive(true);
                    clothes[3].SetActive(false);
                    clothes[4].SetActive(false);
                    playerRender.sharedMaterial = clothMaterial[0];
                break;
                case 1:
                    clothes[0].SetActive(true);
                    clothes[1].SetActive(true);
                    clothes[2].SetActive(false);
                    clothes[3].SetActive(false);
                    clothes[4].SetActive(false);
                    playerRender.sharedMaterial = clothMaterial[1];
                break;
                case 2:
                    clothes[0].SetActive(false);
                    clothes[1].SetActive(false);
                    clothes[2].SetActive(false);
                    clothes[3].SetActive(true);
                    clothes[4].SetActive(true);
                    playerRender.sharedMaterial = clothMaterial[2];
                break;
                case 3:
                    clothes[0].SetActive(false);
                    clothes[1].SetActive(true);
                    clothes[2].SetActive(false);
                    clothes[3].SetActive(false);
                    clothes[4].SetActive(true);
                    playerRender.sharedMaterial = clothMaterial[3];
                break;
            }

            // Any nonzero stored value counts as true.
            noAD = PlayerPrefs.GetInt("NOAD", 0) == 0 ? false : true;
            player.godMod = PlayerPrefs.GetInt("GodMod", 0) == 0 ? false : true;

            zombieText.text = "0";

            if (mission == false)
            {
                player.maxHealth = PlayerPrefs.GetInt("healthMax", 100);
                player.curHealth = PlayerPrefs.GetInt("health", 100);
                player.curArmor = PlayerPrefs.GetInt("armor", 0);
                sprintUI.sliderSp.maxValue = PlayerPrefs.GetFloat("stamina", 1f);
                money = PlayerPrefs.GetInt("money", 0);
            }
            else
            {
                player.maxHealth = PlayerPrefs.GetInt("M_healthMax", 100);
                player.curHealth = PlayerPrefs.GetInt("M_health", 100);
                player.curArmor = PlayerPrefs.GetInt("M_armor", 0);
                sprintUI.sliderSp.maxValue = PlayerPrefs.GetFloat("M_stamina", 1f);
                money = PlayerPrefs.GetInt("M_money", 0);
            }
            // The display jumps straight to the loaded balance instead of counting up to it.
            uiMoney = money;
            moneyText.text = uiMoney.ToString();
            GameManager.instance.TeleportPlayer(respPlayer);
            for (int i = 0; i < weapons.Count; i++)
            {
                if(mission == false)
                {
                    weapons[i].have = PlayerPrefs.GetInt("Weap" + weapons[i].ID.ToString(), 0) == 0 ? false : true;
                    // A weapon that was never saved keeps its inspector ammo as the default.
                    weapons[i].ammo = PlayerPrefs.GetInt("Ammo" + weapons[i].ID.ToString(), weapons[i].ammo);
                }
                else
                {
                    weapons[i].have = PlayerPrefs.GetInt("M_Weap" + weapons[i].ID.ToString(), 0) == 0 ? false : true;
                    weapons[i].ammo = PlayerPrefs.GetInt("M_Ammo" + weapons[i].ID.ToString(), weapons[i].ammo);
                }
                // The saved total is split into a loaded magazine and carried rounds: with a
                // 30-round magazine, 45 becomes 30 loaded and 15 carried, and 20 becomes 20 loaded
                // and none carried.
                for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                {
                    if (weapons[i].ID == player.runtime.runtime_weapons[j].w_actual.id)
                    {
                        if (weapons[i].ammo > player.runtime.runtime_weapons[j].w_actual.magazineAmmo)
                        {
                            player.runtime.runtime_weapons[j].curAmmo = player.runtime.runtime_weapons[j].w_actual.magazineAmmo;
                            player.runtime.runtime_weapons[j].curCarrying =
                                weapons[i].ammo - player.runtime.runtime_weapons[j].w_actual.magazineAmmo;
                        }
                        else
                        {
                            player.runtime.runtime_weapons[j].curAmmo = weapons[i].ammo;
                            player.runtime.runtime_weapons[j].curCarrying = 0;
                        }
                    }
                }
                if (weapons[i].have == true)
                {
                    weapons[i].weapUI.SetActive(true);
                }
                else
                {
                    weapons[i].weapUI.SetActive(false);
                }
            }
            // Clears the counting flag so the next TakeMoney starts a new count.
            cash = false;
            UITick();

            // Starts at 1 because ourCar[0]'s slot is taken by the selected car spawned below.
            for (int i = 1; i < ourCar.Length; i++)
            {
                Instantiate(ourCar[i], respOurCar[i].position, respOurCar[i].rotation);
            }
            // First start: the base is hidden, the chosen car is spawned at firstRespCar with the
            // player seated, and the car is switched to AI and pointed along the node path from
            // firstRespCar so it drives itself through the cinematic.
            if (start)
            {
                baseTr.gameObject.SetActive(false);
                GameObject go = Instantiate(ourCar[PlayerPrefs.GetInt("Car", 0)], firstRespCar.position, firstRespCar.rotation);
                // The HideVehicle component is removed from this car before the player is put in.
                if (go.GetComponent<HideVehicle>())
                    Destroy(go.GetComponent<HideVehicle>());
                player.GetComponent<DriveVehicle>().FastIn(DriveVehicle.Vehicle.Car, go);
                aiv = go.GetComponent<AIVehicle>();
                aiv.vehicleStatus = VehicleStatus.AI;
                Node nod = firstRespCar.GetComponent<Node>();
                aiv.wayMove = WayMove.Left;
                aiv.myStatue = "PreviousPoint";
                aiv.transform.LookAt(nod.nextNode);
                aiv.currentNode = nod.transform;
                aiv.nextNode = nod.nextNode;
                aiv.lastNode = nod.transform;
                StartCoroutine(PlayCinema());
            }
            else
            {
                // Otherwise the selected car is just parked at slot 0 with nobody in it.
                Instantiate(ourCar[PlayerPrefs.GetInt("Car", 0)], respOurCar[0].position, respOurCar[0].rotation);
            }
            MinimapIcons();
        }

        /// <summary>
        /// Runs about 7 seconds of scaled time, 5.5 on "Start" and 1.5 on "Black", with zombie
        /// spawning and the main camera off. Only if StopCinema has not run meanwhile does it hand
        /// the car to the player, move it to slot 0 and bring back the base, UI and camera.
        /// </summary>
        IEnumerator PlayCinema()
        {
            CreateAI.inst.createZombie = false;
            FindObjectOfType<CameraHandler>().mainCamera.gameObject.SetActive(false);
            groupUI.SetActive(false);
            cinema.gameObject.SetActive(true);
            cinema.CrossFade("Start", 0);
            yield return new WaitForSeconds(5.5f);
            cinema.CrossFade("Black", 0);
            yield return new WaitForSeconds(1.5f);
            if (!stop)
            {
                aiv.vehicleStatus = VehicleStatus.Player;
                CreateAI.inst.createZombie = true;
                cinema.gameObject.SetActive(false);
                groupUI.SetActive(true);
                FindObjectOfType<CameraHandler>().mainCamera.gameObject.SetActive(true);
                aiv.transform.position = respOurCar[0].position;
                aiv.transform.rotation = respOurCar[0].rotation;
                baseTr.gameObject.SetActive(true);
                BlackPanel(false);
            }
            stop = false;
        }

        /// <summary>
        /// Ignored while a skip is already in progress.
        /// </summary>
        public void StopCinema()
        {
            if (!stop)
            {
                StartCoroutine(StopCinIE());
            }
        }

        /// <summary>
        /// Performs the same hand-over as the end of PlayCinema, after its own 1.5 second fade to
        /// black.
        /// </summary>
        IEnumerator StopCinIE()
        {
            stop = true;
            cinema.CrossFade("Black", 0);
            yield return new WaitForSeconds(1.5f);
            aiv.vehicleStatus = VehicleStatus.Player;
            aiv.transform.position = respOurCar[0].position;
            aiv.transform.rotation = respOurCar[0].rotation;
            CreateAI.inst.createZombie = true;
            cinema.gameObject.SetActive(false);
            groupUI.SetActive(true);
            FindObjectOfType<CameraHandler>().mainCamera.gameObject.SetActive(true);
            baseTr.gameObject.SetActive(true);
            BlackPanel(false);
        }

        /// <summary>
        /// Clears every minimap icon, lets DailyGifts re-add its own through Init, then adds the
        /// base with the argument 1.
        /// </summary>
        public void MinimapIcons()
        {
            Minimap.inst.RemoveAll();
            FindObjectOfType<DailyGifts>().Init();
            Minimap.inst.AddObject(baseTr, 1);
        }

        void Update()
        {
            UITick();
        }

        /// <summary>
        /// Health and armor bars are redrawn only when their values change; ammo text and stamina
        /// are handled on every call.
        /// </summary>
        void UITick()
        {
            if(pastHealth != player.curHealth)
            {
                pastHealth = player.curHealth;
                // Float casts avoid integer division. The bar fills only a quarter at full health
                // (armor an eighth), so 50 of 100 health gives 0.125.
                healthBar.fillAmount = (float)player.curHealth / (float)player.maxHealth * 0.250f;
            }
            if (pastArmor != player.curArmor)
            {
                pastArmor = player.curArmor;
                armorBar.fillAmount = (float)player.curArmor / (float)player.maxArmor * 0.125f;
            }

            // Melee weapons show no ammo count.
            if(player.curWeapon.w_actual.weaponType != WeaponType.melee)
            {
                ammoText.text = player.curWeapon.curAmmo + "/" + player.curWeapon.w_actual.magazineAmmo;
            }
            else
            {
                ammoText.text = string.Empty;
            }

            // Stamina refills only while not running. Per second it gains 10 percent of the cap
            // while moving and 20 percent while standing, so a cap of 1 refills from empty in 10
            // or 5 seconds, clamped at the cap.
            if (player.states.isRunning == false)
            {
                if (sprintUI.sliderSp.value != sprintUI.sliderSp.maxValue)
                {
                    if (ih.Vertical != 0 || ih.Horizontal != 0)
                    {
                        sprintUI.sliderSp.value += Time.deltaTime * 0.1f * sprintUI.sliderSp.maxValue;
                    }
                    else
                    {
                        sprintUI.sliderSp.value += Time.deltaTime * 0.2f * sprintUI.sliderSp.maxValue;
                    }
                    if (sprintUI.sliderSp.value > sprintUI.sliderSp.maxValue)
                    {
                        sprintUI.sliderSp.value = sprintUI.sliderSp.maxValue;
                    }
                }
                else
                {
                    // At a full bar the stamina display is hidden and sprinting is allowed again.
                    sprintUI.canvasSp.gameObject.SetActive(false);
                    sprintUI.canSp = true;
                }
            }

            // Emptying the bar blocks sprinting, and only a full refill lifts the block, so a
            // half-filled bar still cannot be used.
            if (sprintUI.sliderSp.normalizedValue <= 0 && sprintUI.canSp)
            {
                sprintUI.canSp = false;
            }

            // While sprinting is blocked the bar blinks: alpha falls from 1 to 0.2 at 2 per
            // second, then rises from 0.1 to 0.9, each half lasting about 0.4 seconds, and
            // repeats.
            if (sprintUI.canSp == false)
            {
                if (timertr == false)
                {
                    minAlphaZ += Time.deltaTime * 2f;
                    alphazxc = minAlphaZ;
                    if (minAlphaZ >= 0.9f)
                    {
                        timertr = true;
                        minAlphaZ = 0.1f;
                    }
                }
                if (timertr)
                {
                    maxAlphaZ -= Time.deltaTime * 2f;
                    alphazxc = maxAlphaZ;
                    if (maxAlphaZ <= 0.2f)
                    {
                        timertr = false;
                        maxAlphaZ = 1f;
                    }
                }
                sprintUI.canvasSp.alpha = alphazxc;
            }
            else
            {
                sprintUI.canvasSp.alpha = 1f;
            }
        }

        /// <summary>
        /// Saves the new total straight away, can play the money sound, keeps the in-memory balance
        /// at zero or more, and mirrors it into the first GunShop found, which must exist.
        /// </summary>
        public void TakeMoney(int value, bool sound = true)
        {
            money += value;
            PlayerPrefs.SetInt("money", money);

            if (sound)
                AudioManager.inst.ActionSound(clipMoney, 0.8f);
            if (money < 0)
            {
                money = 0;
            }
            FindObjectOfType<GunShop>().uiMoney = money;
            FindObjectOfType<GunShop>().money.text = money.ToString();
            // A count that is already running reads money on every step, so it follows the new
            // value without a second coroutine.
            if (cash == false)
            {
                StartCoroutine(TakeMoneyIE());
            }
        }

        /// <summary>
        /// Steps uiMoney toward money by 1000, 100, 10 or 1 depending on the gap, never past it:
        /// going from 0 to 2350 takes one step of 1000, twelve of 100, thirteen of 10 and twenty of
        /// 1. The wait uses scaled time, so the count stalls while Time.timeScale is zero.
        /// </summary>
        IEnumerator TakeMoneyIE()
        {
            cash = true;
            while (uiMoney != money)
            {
                if (uiMoney < money)
                {
                    if (money - uiMoney > 2000)
                    {
                        uiMoney += 1000;
                    }
                    else if (money - uiMoney > 200)
                    {
                        uiMoney += 100;
                    }
                    else if (money - uiMoney > 20)
                    {
                        uiMoney += 10;
                    }
                    else
                    {
                        uiMoney += 1;
                    }
                }
                else
                {
                    if (uiMoney - money > 2000)
                    {
                        uiMoney -= 1000;
                    }
                    else if (uiMoney - money > 200)
                    {
                        uiMoney -= 100;
                    }
                    else if (uiMoney - money > 20)
                    {
                        uiMoney -= 10;
                    }
                    else
                    {
                        uiMoney -= 1;
                    }
                }
                moneyText.text = uiMoney.ToString();
                yield return new WaitForSeconds(0.01f);
            }
            cash = false;
        }

        /// <summary>
        /// Counts kills this session. The leaderboard gets the count only when it beats the stored
        /// "KillsSes" best, and every tenth kill pulses the counter panel.
        /// </summary>
        public void ZombieUpdate()
        {
            zombie++;
            zombieText.text = zombie.ToString();
            if (SocialInstance.Instance)
            {
                int epass = PlayerPrefs.GetInt("KillsSes", 0);
                if(zombie > epass)
                {
                    SocialInstance.Instance.ReportScore("KILLS_LEADERBOARD_ID", (long)zombie);
                    PlayerPrefs.SetInt("KillsSes", zombie);
                }
            }
            if (zombie % 10 == 0)
            {
                StartCoroutine(Scale());
            }
        }

        /// <summary>
        /// Grows the panel toward 1.4 at 5 units per second for 0.3 seconds, then back toward 1 for
        /// 0.3 seconds; from scale 1 the peak is reached after about 0.08 seconds.
        /// </summary>
        IEnumerator Scale()
        {
            float elapsed = 0f;
            while (elapsed < 0.3)
            {
                elapsed += Time.deltaTime;
                zombiePanel.transform.localScale = Vector3.MoveTowards(zombiePanel.transform.localScale, Vector3.one * 1.4f, Time.deltaTime * 5f);
                yield return null;
            }
            elapsed = 0f;
            while (elapsed < 0.3)
            {
                elapsed += Time.deltaTime;
                zombiePanel.transform.localScale = Vector3.MoveTowards(zombiePanel.transform.localScale, Vector3.one, Time.deltaTime * 5f);
                yield return null;
            }
        }

        /// <summary>
        /// With no message on screen the new one starts. Otherwise it is dropped unless stop is
        /// true, in which case the current one is taken down and this one shown after it.
        /// </summary>
        public void TextMessage(float time, string text, bool stop)
        {
            if (mes == false)
            {
                textCor = TextMessageIE(time, text);
                StartCoroutine(textCor);
            }
            else
            {
                if (stop)
                    StopMes(time, text);
            }
        }

        /// <summary>
        /// With time 0 it only hides the message. With a time, MesDownOnly calls TextMessage again
        /// after the 0.5 second drop, and because mes is already false by then the new text starts
        /// at once.
        /// </summary>
        public void StopMes(float time = 0, string text = null)
        {
            if (mes == true)
            {
                StopCoroutine(textCor);
                StartCoroutine(MesDownOnly(time, text));
                mes = false;
            }
        }

        /// <summary>
        /// Realtime waits keep messages working while the game is paused; one message stays up for
        /// time plus about 0.51 seconds.
        /// </summary>
        IEnumerator TextMessageIE(float time, string text)
        {
            mes = true;
            message.GetComponentInChildren<Text>(true).text = text;
            message.SetActive(true);
            yield return new WaitForSecondsRealtime(0.01f);
            AudioManager.inst.ActionSound(clipMessage, 0.8f);
            message.GetComponent<Animator>().Play("Up");
            yield return new WaitForSecondsRealtime(time);
            message.GetComponent<Animator>().Play("Down");
            yield return new WaitForSecondsRealtime(0.5f);
            message.SetActive(false);

            mes = false;
        }
        IEnumerator MesDownOnly(float time, string text)
        {
            message.GetComponent<Animator>().Play("Down");
            yield return new WaitForSecondsRealtime(0.5f);
            if (time != 0)
            {
                TextMessage(time, text, true);
            }
            else
                message.SetActive(false);
        }

        public void MassiveText(string text)
        {
            StartCoroutine(MassiveTextIE(text));
        }

        /// <summary>
        /// Shows the banner for 2.5 real seconds; a second call while one is showing rewrites the
        /// same text object.
        /// </summary>
        IEnumerator MassiveTextIE(string text)
        {
            massiveText.GetComponent<Text>().text = text;
            massiveText.SetActive(true);
            massiveText.GetComponent<Animator>().CrossFade("Up", 0);
            yield return new WaitForSecondsRealtime(2.5f);
            massiveText.SetActive(false);
        }

        /// <summary>
        /// Handle of the last fade started by BlackPanel, stopped before a new one starts; the
        /// other fade coroutines do not use it.
        /// </summary>
        IEnumerator bp;
        public void BlackPanel(bool up)
        {
            if(bp != null)
            {
                StopCoroutine(bp);
            }
            bp = BlackPanelIE(up);
            StartCoroutine(bp);
        }

        /// <summary>
        /// time is the real length of the starting frame and serves only as the wait between steps.
        /// Alpha moves by twice the current real frame time each step, so either direction takes
        /// about half a second. Fading up leaves the panel shown; fading down hides it.
        /// </summary>
        IEnumerator BlackPanelIE(bool up)
        {
            float time = Time.unscaledDeltaTime;
            blackTime = up ? 0 : 1;
            black.a = blackTime;
            blackPanel.color = black;
            blackPanel.gameObject.SetActive(true);
            if (up)
            {
                while (blackTime < 1)
                {
                    blackTime += Time.unscaledDeltaTime * 2;
                    black.a = blackTime;
                    blackPanel.color = black;
                    yield return new WaitForSecondsRealtime(time);
                }
            }
            else
            {
                while (blackTime > 0)
                {
                    blackTime -= Time.unscaledDeltaTime * 2;
                    black.a = blackTime;
                    blackPanel.color = black;
                    yield return new WaitForSecondsRealtime(time);
                }
                blackPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fades to black, moves the player and sets the camera's rotation and LookAngle to the
        /// point while hidden, holds 0.5 seconds, then fades back; unlike TeleportPlayer, the
        /// camera position is not moved.
        /// </summary>
        public void BlackScreenTransform(Transform point)
        {
            StartCoroutine(BlackScreenTransformIE(point));
        }

        IEnumerator BlackScreenTransformIE(Transform point)
        {
            float time = Time.unscaledDeltaTime;
            blackPanel.gameObject.SetActive(true);
            blackPanel.color = black;
            blackTime = 0;
            while (blackTime < 1)
            {
                blackTime += Time.unscaledDeltaTime * 2;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            GameManager.instance.player.position = point.position;
            GameManager.instance.player.rotation = point.rotation;
            GameManager.instance.playerCamera.transform.rotation = point.rotation;
            GameManager.instance.playerCamera.LookAngle = point.eulerAngles.y;
            yield return new WaitForSecondsRealtime(0.5f);
            blackTime = 1;
            while (blackTime > 0)
            {
                blackTime -= Time.unscaledDeltaTime * 2;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            blackPanel.gameObject.SetActive(false);
        }


        /// <summary>
        /// Each UIWeapon total is first refreshed from the matching runtime weapon, loaded plus
        /// carried, so what is written is what Init splits back. massage shows a two second "Save
        /// complete" message.
        /// </summary>
        public void Save(bool massage = true)
        {
            PlayerPrefs.SetInt("healthMax", player.maxHealth);
            PlayerPrefs.SetInt("health", player.curHealth);
            PlayerPrefs.SetInt("armor", player.curArmor);
            PlayerPrefs.SetFloat("stamina", sprintUI.sliderSp.maxValue);
            PlayerPrefs.SetInt("money", money);
            for (int i = 0; i < weapons.Count; i++)
            {
                for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                {
                    if (weapons[i].ID == player.runtime.runtime_weapons[j].w_actual.id)
                    {
                        weapons[i].ammo = player.runtime.runtime_weapons[j].curAmmo + player.runtime.runtime_weapons[j].curCarrying;
                    }
                }
                PlayerPrefs.SetInt("Weap" + weapons[i].ID.ToString(), weapons[i].have == true ? 1 : 0);
                PlayerPrefs.SetInt("Ammo" + weapons[i].ID.ToString(), weapons[i].ammo);
            }
            PlayerPrefs.SetInt("SaveID", saveID);
            if (massage)
            {
                TextMessage(2, "Save complete", false);
            }
        }

        /// <summary>
        /// Writes the same data under the "M_" keys for the mission checkpoint, without SaveID or a
        /// message.
        /// </summary>
        public void MissionSave()
        {
            PlayerPrefs.SetInt("M_healthMax", player.maxHealth);
            PlayerPrefs.SetInt("M_health", player.curHealth);
            PlayerPrefs.SetInt("M_armor", player.curArmor);
            PlayerPrefs.SetFloat("M_stamina", sprintUI.sliderSp.maxValue);
            PlayerPrefs.SetInt("M_money", money);
            for (int i = 0; i < weapons.Count; i++)
            {
                for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                {
                    if (weapons[i].ID == player.runtime.runtime_weapons[j].w_actual.id)
                    {
                        weapons[i].ammo = player.runtime.runtime_weapons[j].curCarrying + player.runtime.runtime_weapons[j].curAmmo;
                    }
                }
                PlayerPrefs.SetInt("M_Weap" + weapons[i].ID.ToString(), weapons[i].have == true ? 1 : 0);
                PlayerPrefs.SetInt("M_Ammo" + weapons[i].ID.ToString(), weapons[i].ammo);
            }
        }

        public void MissionSuccess(int money, int id, Transform point, Transform carPoint, bool outCar)
        {
            StartCoroutine(MissionSuccessIE(money, id, point, carPoint, outCar));
        }

        /// <summary>
        /// Inside, money is the reward parameter, which hides the field of the same name.
        /// </summary>
        IEnumerator MissionSuccessIE(int money, int id, Transform point, Transform carPoint, bool outCar)
        {
            float time = Time.unscaledDeltaTime;
            massiveText.GetComponent<Text>().text = "Mission\nsuccess";
            massiveText.SetActive(true);
            massiveText.GetComponent<Animator>().CrossFade("Up", 0);
            AudioManager.inst.ActionSound(clipWin, 1f);
            yield return new WaitForSecondsRealtime(2f);
            // With ads allowed and a video ready, the game is paused and the ad panel shown; the
            // scaled 0.01 second wait after this then lasts until something sets Time.timeScale
            // above zero.
            if (noAD == false && AdsManager.Instance && AdsManager.Instance.CheckVideo())
            {
                Time.timeScale = 0f;
                panelAD.SetActive(true);
            }
            else
            {
                Time.timeScale = 1f;
            }
            yield return new WaitForSeconds(0.01f);
            // The rest of the sequence runs paused, using realtime waits.
            Time.timeScale = 0f;
            // A reward of 500 becomes 1000 when doubleMoney is set or ads are off; doubleMoney is
            // cleared so the bonus applies only once.
            if (doubleMoney || noAD)
            {
                money *= 2;
                doubleMoney = false;
            }
            rewardText.GetComponent<Text>().text = "+ " + money.ToString() + " $";
            rewardText.SetActive(true);
            rewardText.GetComponent<Animator>().CrossFade("Up", 0);
            yield return new WaitForSecondsRealtime(2f);
            blackPanel.gameObject.SetActive(true);
            blackPanel.color = black;
            blackTime = 0;
            while (blackTime < 1)
            {
                blackTime += Time.unscaledDeltaTime * 2;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            massiveText.SetActive(false);
            rewardText.SetActive(false);
            // While the screen is black, the player leaves the car if asked, moves to point if one
            // is given, loose objects are pooled, the reward is added with sound and the cars
            // respawn.
            if (outCar)
            {
                GameManager.instance.player.GetComponent<DriveVehicle>().FastOut();
            }
            if (point != null)
            {
                GameManager.instance.TeleportPlayer(point);
            }
            DestroingObjects(false);
            CreateAI.inst.createZombie = true;
            TakeMoney(money);
            MinimapIcons();
            // Spawns every car at its slot, including ourCar[0] at slot 0.
            for (int i = 0; i < ourCar.Length; i++)
            {
                Instantiate(ourCar[i], respOurCar[i].position, respOurCar[i].rotation);
            }
            yield return new WaitForSecondsRealtime(0.1f);
            // The save happens before time resumes.
            Save();
            yield return new WaitForSecondsRealtime(0.5f);
            Time.timeScale = 1f;
            blackTime = 1;
            while (blackTime > 0)
            {
                // Fades out by the captured frame time per step, not twice it, so at a steady
                // frame rate this takes about twice as long as the fade in, roughly a second.
                blackTime -= time;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            blackPanel.gameObject.SetActive(false);
        }

        public void RefuseMission()
        {
            StartCoroutine(RefuseMissionIE());
        }

        /// <summary>
        /// Returns to the mission checkpoint. Behind a black screen the player leaves any car,
        /// messages and the banner are cleared, icons and loose objects are removed, the player and
        /// helpers are reset, and Init reloads the "M_" keys.
        /// </summary>
        IEnumerator RefuseMissionIE()
        {
            float time = Time.unscaledDeltaTime;
            blackPanel.gameObject.SetActive(true);
            blackPanel.color = black;
            blackTime = 0;
            while (blackTime < 1)
            {
                blackTime += Time.unscaledDeltaTime * 2;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            if (player.curState == CharState.car)
                GameManager.instance.player.GetComponent<DriveVehicle>().FastOut();

            StopMes();
            massiveText.SetActive(false);

            Minimap.inst.RemoveAll();
            DestroingObjects();

            player.GetComponent<DriveVehicle>().Init();
            player.Init();
            GameManager.instance.ReInit();
            FindObjectOfType<CameraHandler>().ReInit();
            FindObjectOfType<InputHandler>().ReInit();
            FindObjectOfType<AnimationWeapon>().ReInit();
            Init(false, true);
            MinimapIcons();
            CreateAI.inst.createZombie = true;
            // When ads are on, the death ad is shown and Time.timeScale is left unchanged here;
            // otherwise time resumes.
            if (AdsManager.Instance != null && noAD == false)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAds(Location.Death);
            }
            else
            {
                Time.timeScale = 1f;
            }
            
            yield return new WaitForSeconds(0.01f);

            blackTime = 1;
            while (blackTime > 0)
            {
                blackTime -= time;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSecondsRealtime(time);
            }
            blackPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Abandons the death sequence and takes the checkpoint path instead. Death must have run
        /// so that deathIE holds the coroutine.
        /// </summary>
        public void StopDeath()
        {
            repeatPanel.SetActive(false);
            AudioManager.inst.Click();
            StopCoroutine(deathIE);
            RefuseMission();
        }

        /// <summary>
        /// Closes the repeat panel and resumes time.
        /// </summary>
        public void RepeatMis()
        {
            AudioManager.inst.Click();
            repeatPanel.SetActive(false);
            Time.timeScale = 1f;
        }

        IEnumerator deathIE;
        /// <summary>
        /// Keeps the coroutine handle so StopDeath can stop this run.
        /// </summary>
        public void Death(bool inCar)
        {
            deathIE = DeathIE(inCar);
            StartCoroutine(deathIE);
        }

        /// <summary>
        /// Unlike the other fades, the waits here use scaled time, and alpha rises by twice the
        /// captured first-frame time per step.
        /// </summary>
        IEnumerator DeathIE(bool inCar)
        {
            float time = Time.unscaledDeltaTime;
            GameManager.instance.OffGUI();
            CreateAI.inst.createZombie = false;
            if (inCar)
            {
                StartCoroutine(MassiveTextIE("Wasted"));
            }
            else
            {
                StartCoroutine(MassiveTextIE("Eated"));
            }
            yield return new WaitForSeconds(2f);
            blackPanel.gameObject.SetActive(true);
            blackPanel.color = black;
            blackTime = 0;
            while (blackTime < 1)
            {
                blackTime += time * 2f;
                black.a = blackTime;
                blackPanel.color = black;
                yield return new WaitForSeconds(time);
            }
            if (player.curState == CharState.car)
                GameManager.instance.player.GetComponent<DriveVehicle>().FastOut();

            player.GetComponent<DriveVehicle>().Init();
            player.Init();
            GameManager.instance.ReInit();
            FindObjectOfType<CameraHandler>().ReInit();
            FindObjectOfType<InputHandler>().ReInit();
            FindObjectOfType<AnimationWeapon>().ReInit();
            Minimap.inst.RemoveAll();
            DestroingObjects();

            // The 150 penalty and the full heal are applied and saved to the plain keys before
            // Init reloads from those same keys, so the reload keeps them.
            TakeMoney(-150);
            player.TakeHeal(999);
            Save(false);
            Init(false, false);
            CreateAI.inst.createZombie = true;
            // Ads are shown only once their delay has run out.
            if (AdsManager.Instance && AdsManager.Instance.timeToShowAdsDelay <= 0 && noAD == false)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAds(Location.Death);
            }
            yield return new WaitForSeconds(0.01f);
            BlackPanel(false);
        }

        /// <summary>
        /// Equips runtime weapon 0, shows only the slot of ID, and loads the matching weapon with a
        /// full magazine plus magazine more carried: a 30-round magazine with the default 2 gives
        /// 30 loaded and 60 carried. The UIWeapon have and ammo values stay as they were.
        /// </summary>
        public void GiveWeaponForTime(int ID, int magazine = 2)
        {
            FindObjectOfType<AnimationWeapon>().ReInit();
            player.EquipRuntimeWeapon(0);
            for (int i = 0; i < weapons.Count; i++)
            {
                if (weapons[i].ID != ID)
                    weapons[i].weapUI.SetActive(false);
                else
                    weapons[i].weapUI.SetActive(true);

            }
            for (int i = 0; i < player.runtime.runtime_weapons.Count; i++)
            {
                if (ID == player.runtime.runtime_weapons[i].w_actual.id)
                {
                    player.runtime.runtime_weapons[i].curCarrying = player.runtime.runtime_weapons[i].w_actual.magazineAmmo * magazine;
                    player.runtime.runtime_weapons[i].curAmmo = player.runtime.runtime_weapons[i].w_actual.magazineAmmo;
                }
            }
        }

        /// <summary>
        /// Runtime weapons are matched by reference to weap, and UI entries by ID. An owned weapon
        /// gains one magazine of carried rounds; a new one gets a loaded magazine and keeps its
        /// carried count. The UI total grows by one magazine either way.
        /// </summary>
        public void TakeWeapon(Weapon weap)
        {
            foreach (UIWeapon uiw in weapons)
            {
                if (weap.id == uiw.ID)
                {
                    for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                    {
                        if (weap == player.runtime.runtime_weapons[j].w_actual)
                        {
                            if (uiw.have)
                            {
                                player.runtime.runtime_weapons[j].curCarrying += weap.magazineAmmo;
                            }
                            else
                            {
                                player.runtime.runtime_weapons[j].curAmmo = weap.magazineAmmo;
                            }
                        }
                    }
                    uiw.ammo += weap.magazineAmmo;
                    uiw.have = true;
                    uiw.weapUI.SetActive(true);
                    
                }
            }
        }

        /// <summary>
        /// magazine counts magazines when isMagazine is true and rounds otherwise. A new weapon
        /// given 3 magazines of 12 gets 12 loaded and 24 carried; a new one given 50 rounds with a
        /// 30-round magazine gets 30 loaded and 20 carried; an owned one adds everything to
        /// carried. switchWeapon equips it afterwards.
        /// </summary>
        public void TakeWeapon(int id, int magazine, bool isMagazine = true, bool switchWeapon = false)
        {
            foreach (UIWeapon uiw in weapons)
            {
                if (id == uiw.ID)
                {
                    for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                    {
                        if (id == player.runtime.runtime_weapons[j].w_actual.id)
                        {
                            if (isMagazine)
                            {
                                if (uiw.have)
                                {
                                    player.runtime.runtime_weapons[j].curCarrying += player.runtime.runtime_weapons[j].w_actual.magazineAmmo * magazine;
                                }
                                else
                                {
                                    player.runtime.runtime_weapons[j].curAmmo = player.runtime.runtime_weapons[j].w_actual.magazineAmmo;
                                    player.runtime.runtime_weapons[j].curCarrying += player.runtime.runtime_weapons[j].w_actual.magazineAmmo * (magazine - 1);
                                }
                                uiw.ammo += player.runtime.runtime_weapons[j].w_actual.magazineAmmo * magazine;
                            }
                            else
                            {
                                if (uiw.have)
                                {
                                    player.runtime.runtime_weapons[j].curCarrying += magazine;
                                }
                                else
                                {
                                    player.runtime.runtime_weapons[j].curAmmo += magazine;
                                    if (player.runtime.runtime_weapons[j].curAmmo > player.runtime.runtime_weapons[j].w_actual.magazineAmmo)
                                    {
                                        player.runtime.runtime_weapons[j].curCarrying += player.runtime.runtime_weapons[j].curAmmo - player.runtime.runtime_weapons[j].w_actual.magazineAmmo;
                                        player.runtime.runtime_weapons[j].curAmmo = player.runtime.runtime_weapons[j].w_actual.magazineAmmo;
                                    }
                                }
                                uiw.ammo += magazine;
                            }
                            uiw.have = true;
                            uiw.weapUI.SetActive(true);
                            
                            if (switchWeapon)
                            {
                                player.EquipRuntimeWeapon(uiw.ID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first entry with that ID decides. ammo is the UIWeapon total, which follows the
        /// runtime counts only as far as the take, save and update methods have refreshed it.
        /// </summary>
        public bool HaveWeapon(int id, out int ammo)
        {
            ammo = 0;
            foreach (UIWeapon uiw in weapons)
            {
                if (uiw.ID == id)
                {
                    if (uiw.have)
                    {
                        ammo = uiw.ammo;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets each UIWeapon total to its runtime weapon's loaded plus carried rounds.
        /// </summary>
        public void UpdateAmmo()
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                for (int j = 0; j < player.runtime.runtime_weapons.Count; j++)
                {
                    if (weapons[i].ID == player.runtime.runtime_weapons[j].w_actual.id)
                    {
                        weapons[i].ammo = player.runtime.runtime_weapons[j].curAmmo + player.runtime.runtime_weapons[j].curCarrying;
                    }
                }
            }
        }

        /// <summary>
        /// Enabled DestroyGameObject instances go through Pooling; every Item gets NeedDestroy,
        /// which removes only health and money pickups.
        /// </summary>
        public void DestroingObjects(bool all = true)
        {
            DestroyGameObject[] DGO = FindObjectsOfType<DestroyGameObject>();
            foreach (var dgo in DGO)
            {
                if (all)
                {
                    if (dgo.enabled)
                        dgo.Pooling();
                }
                else
                {
                    if(dgo.enabled)
                    dgo.Pooling();
                }
            }
            Item[] item = FindObjectsOfType<Item>();
            foreach (var im in item)
            {
                im.NeedDestroy();
            }
        }

    }
}
