/*
 * Gameplay hub reached through the static instance: UI buttons write vehicle input into static
 * fields any script can read, and GetInOut flips static car, helicopter and tank flags behind a
 * shared cooldown. Update decays that cooldown, refreshes the car gauges while Car_UI is active
 * and the altimeter once a helicopter controller is handed over, and releases queued money pickups
 * one per 0.1 seconds. The gauges and the score bonus read AIVehicleComponent, so
 * TakeTargetVehicle must run before Car_UI is shown. It also toggles HUD groups, teleports the
 * player together with the camera and reparents quest and item icons.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using EasyUIAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS
{   //Главный скрипт управления игрой
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy, so it is null before the first Awake and
        /// after this object is destroyed.
        /// </summary>
        public static GameManager instance;

        [Header("AI Controller")]
        public VehicleCamera vehicleCamera; //Ссылка на скрипт камеры машины
        public CameraHandler playerCamera;  //Ссылка на скрипт камеры игрока
        /// <summary>
        /// TooManyZombie compares currentZombie with maxZombie using a strict greater-than, so with
        /// the default 8 only a ninth active zombie turns needDestroyBody on.
        /// </summary>
        public int currentZombie, maxZombie = 8, maxVehicle = 4;    //Количество активных зомби и машин на сцене, лимиты
        [HideInInspector]
        public Transform player;    //Ссылка на игрока

        [Space(10)]
        [Header("Drive Control")]
        //Кнопки для входа в транспорт
        public GameObject getInVehicle, getInTank;
        //Управление машиной и ее параметры
        public static float accelFwd, accelBack, steerAmount;
        /// <summary>
        /// These are static, so they belong to the type rather than to this object and would carry
        /// from one loaded scene to the next; Init clears them to zero and false on every Awake.
        /// </summary>
        public static bool shift, brake, driving, helicFlying, tank;
        /// <summary>
        /// Cooldown in seconds for GetInOut. It is honoured only at exactly zero, which works
        /// because Update moves it with Mathf.MoveTowards, landing on 0 instead of passing below
        /// it.
        /// </summary>
        private float drivingTimer;   //Таймер

        [Space(10)]
        [Header("Game UI")]
        //Различные интерфейсы
        public GameObject TPS_UI;   //Интерфейс игрока
        public GameObject Car_UI, Tank_UI;    //Интерфейс машины
        public GameObject BorderMap, HealthBar; //Разделитель и хп бар
        public SimpleJoystick jsk, jskFire; //Джойстики
        public GameObject helpPanel;  //Панель с текстовой инструкцией об управлении
        public RectTransform tipsTarget, itemsTarget; //Эти объекты переносят иконки квестов и предметов при смене локации
        //Интерфейс управления машиной
        public Image tachometerNeedle;    //Стрелка тахометра
        public Text speedText, gearText;  //Текст спидометра и передач
        private int gearst;   //Передача
        private AIVehicle AIVehicleComponent; //Скрипт управления машиной
        //Интерфейс управления вертолетом
        public Slider heightSlider;   //Слайдер высоты
        public Text heightText;   //Текст подсчета высоты
        public GameObject outHeli, outVeh, nitro;
        //Скрипт полета вертолета
        private HelicopterController heliCont;
        //Панель когда остановилась игра
        public GameObject stopPanel;

        [HideInInspector]
        public bool needDestroyBody; //Нужно ли удалять труп
        [HideInInspector]
        public bool canCheckObstcl = true;
        private float thisAngle = -150f;
        [Space(5)]
        //Анимированное вылетание цифр бабок
        public RectTransform floatingScore;
        public RectTransform origin, target;
        private float scoreTimer;
        private List<int> scores = new List<int>();
        public float delay = 2f;
        //Иконки расположения объектов на миникарте
        public GameObject[] points;

        //Методы, вызываемые кнопками управления транспортом
        public void VehicleAccelForward(float amount)
        {
            accelFwd = amount;
        }
        public void VehicleAccelBack(float amount)
        {
            accelBack = amount;
        }
        public void VehicleSteer(float amount)
        {
            steerAmount = amount;
        }
        public void VehicleHandBrake(bool HBrakeing)
        {
            brake = HBrakeing;
        }
        public void VehicleShift(bool Shifting)
        {
            shift = Shifting;
        }
        /// <summary>
        /// 0 and 1 set driving on and off with a 3 second cooldown, 2 and 3 do the same for
        /// helicFlying and 4 and 5 for tank with 1 second; other values do nothing. Calls during a
        /// cooldown are dropped, not queued: entering a car at time 0 blocks every switch, getting
        /// out included, until 3 seconds later.
        /// </summary>
        public void GetInOut(int value)
        {   //Вход или выход из транспорта
            switch (value)
            {   //Mашина
                case 0:
                    if (drivingTimer == 0)
                    {
                        driving = true;
                        drivingTimer = 3;
                    }
                    break;
                case 1:
                    if (drivingTimer == 0)
                    {
                        driving = false;
                        drivingTimer = 3;
                    }
                    break;
                case 2:
                    if (drivingTimer == 0)
                    {
                        helicFlying = true;
                        drivingTimer = 1;
                    }
                    break;
                case 3:
                    if (drivingTimer == 0)
                    {
                        helicFlying = false;
                        drivingTimer = 1;
                    }
                    break;
                case 4:
                    if (drivingTimer == 0)
                    {
                        tank = true;
                        drivingTimer = 1;
                    }
                    break;
                case 5:
                    if (drivingTimer == 0)
                    {
                        tank = false;
                        drivingTimer = 1;
                    }
                    break;
            }
        }
        private void OnDestroy()
        {
            instance = null;
        }
        /// <summary>
        /// The instance is set first so Settings.Init and later scripts can reach it; the player
        /// lookup by the "GG" tag throws if no such object exists.
        /// </summary>
        private void Awake()
        {
            instance = this;
            player = GameObject.FindGameObjectWithTag("GG").transform;
            GetComponent<Settings>().Init();
            Init();
        }
        private void Init()
        {   //Инициализация параметров транспорта
            // Starts a freshly loaded scene on foot, with no throttle, steering, brake or shift
            // left over in the shared statics.
            accelFwd = 0; accelBack = 0; steerAmount = 0; shift = false; brake = false; driving = false; helicFlying = false; tank = false;
        }
        private void Update()
        {
            drivingTimer = Mathf.MoveTowards(drivingTimer, 0, Time.deltaTime);
            if (Car_UI.activeInHierarchy)
            {   //Наполнение интерфейса данными
                TachometerTick();
            }
            if (heliCont != null) { HeliHeightTick(); }
            // Drains the queue at most one entry per 0.1 seconds: three pickups in one frame show
            // at about 0, 0.1 and 0.2 seconds, and each is credited only when shown.
            if (scores.Count != 0 && scoreTimer <= 0)
            {
                ShowScore(scores[0]);
                scoreTimer = 0.1f;
                scores.RemoveAt(0);
            }
            if (scoreTimer > 0) { scoreTimer -= Time.deltaTime; }
        }
        public void TooManyZombie()
        {   //Проверка равновесия по плотности зомби
            if (currentZombie > maxZombie)
            {
                needDestroyBody = true;
            }
            else
            {
                needDestroyBody = false;
            }
        }
        public void TakeTargetVehicle()
        {
            // Reads the AIVehicle on the vehicle camera's current target; if the target has none
            // the field becomes null and the next tachometer tick throws.
            AIVehicleComponent = vehicleCamera.target.GetComponent<AIVehicle>();    //Вытаскивает скрипт управления машиной
        }
        private void TachometerTick()
        {      //Считывание всех параметров из скрипта управления машиной для показа их на иконки машины
            gearst = AIVehicleComponent.currentGear;
            speedText.text = ((int)AIVehicleComponent.vehicleSpeed).ToString();
            if (AIVehicleComponent.automaticGear)
            {
                // Automatic gearbox: a positive gear above speed 1 shows the gear number in green,
                // speed above 1 with gear 0 or less shows a red R, and any speed of 1 or below
                // shows a white N; gear 0 at speed 5 therefore reads R.
                if (gearst > 0 && AIVehicleComponent.vehicleSpeed > 1)
                {
                    gearText.color = Color.green;
                    gearText.text = gearst.ToString();
                }
                else if (AIVehicleComponent.vehicleSpeed > 1)
                {
                    gearText.color = Color.red;
                    gearText.text = "R";
                }
                else
                {
                    gearText.color = Color.white;
                    gearText.text = "N";
                }
            }
            else
            {
                // Manual gearbox: the neutral flag wins, then any nonzero gear shows its number in
                // green, and gear 0 outside neutral is shown as a red R.
                if (AIVehicleComponent.neutralGear) { gearText.color = Color.white; gearText.text = "N"; } else if(AIVehicleComponent.currentGear != 0) { gearText.color = Color.green; gearText.text = gearst.ToString(); }
                else { gearText.color = Color.red; gearText.text = "R"; }
            }
            // Maps RPM linearly to a needle angle, one degree per 20 RPM starting from -175,
            // clamped to -180..90 and negated for the z rotation: 3000 RPM gives -25 and a needle
            // at 25 degrees, while 6000 RPM gives 125, clamped to 90.
            thisAngle = AIVehicleComponent.motorRPM / 20 - 175;
            thisAngle = Mathf.Clamp(thisAngle, -180, 90);
            tachometerNeedle.rectTransform.rotation = Quaternion.Euler(0, 0, -thisAngle);
        }
        public void TakeHeliCont(HelicopterController cont)
        {
            heliCont = cont;
        }
        private void HeliHeightTick()
        {   //Показ высоты вертолета
            // Altitude is shown relative to world height 30, so a helicopter at y 130 reads 100;
            // the int cast truncates toward zero, so y 29.5 reads 0.
            float heliHeigth = heliCont.transform.position.y - 30;
            heightSlider.value = heliHeigth;
            heightText.text = ((int)heliHeigth).ToString();
        }
        public void OffGUI()
        {   //Метод для деактивации интерфейса
            TPS_UI.SetActive(false);
            Car_UI.SetActive(false);
            Tank_UI.SetActive(false);
            BorderMap.SetActive(false);
            HealthBar.SetActive(false);
        }
        /// <summary>
        /// Restores only the on-foot HUD, the map border and the health bar; Car_UI and Tank_UI
        /// stay as OffGUI left them, and both joysticks get PointerUpWithoutEvent.
        /// </summary>
        public void ReInit()
        {   //Метод для реактивации интерфейса
            TPS_UI.SetActive(true);
            BorderMap.SetActive(true);
            HealthBar.SetActive(true);
            jsk.PointerUpWithoutEvent();
            jskFire.PointerUpWithoutEvent();
        }
        /// <summary>
        /// GameObject.Find returns only active objects, so an inactive or misspelled point gives
        /// null and the transform access throws. Player and camera both take the point's pose, and
        /// LookAngle takes its yaw.
        /// </summary>
        public void TeleportPlayer(string point)
        {   //Метод который телепортирует игрока в указанную по названию точку (Работает только с точками расположенными в Hierarchy)
            GameObject pointGO = GameObject.Find(point);
            player.position = pointGO.transform.position;
            player.rotation = pointGO.transform.rotation;
            playerCamera.transform.position = pointGO.transform.position;
            playerCamera.transform.rotation = pointGO.transform.rotation;
            playerCamera.LookAngle = pointGO.transform.eulerAngles.y;
        }
        public void TeleportPlayer(Transform point)
        {
            player.position = point.position;
            player.rotation = point.rotation;
            playerCamera.transform.position = point.position;
            playerCamera.transform.rotation = point.rotation;
            playerCamera.LookAngle = point.eulerAngles.y;
        }
        /// <summary>
        /// Every entry needs a Mission component: InitTrig clears its done flag so the mission can
        /// fire again once the point is re-enabled, while its minimap icon is removed and the point
        /// is hidden.
        /// </summary>
        public void OffPoints()
        {   //Метод для деактивации миникарты точек
            foreach (var item in points)
            {
                Minimap.inst.RemoveObject(item.transform);
                item.GetComponent<Mission>().InitTrig();
                item.SetActive(false);
            }
        }
        public void StartHelpPanel()
        {   //Запуск панели с подсказками
            StartCoroutine(HelpPanel());
        }
        /// <summary>
        /// Uses scaled time, so the 2 seconds pass only while Time.timeScale is above zero.
        /// </summary>
        public IEnumerator HelpPanel()
        {
            yield return new WaitForSeconds(2);
            helpPanel.SetActive(true);
        }
        /// <summary>
        /// tips chooses which holder moves. After reparenting, zero offsets put the RectTransform's
        /// edges on its anchors, and the unit scale resets the local scale that reparenting may
        /// have changed.
        /// </summary>
        public void CurrentIcon(bool tips, Transform tr)
        {   //Метод который реализует перенос иконок квестов при смене миссии
            if (tips)
            {
                tipsTarget.transform.parent = tr;
                tipsTarget.offsetMax = Vector2.zero; tipsTarget.offsetMin = Vector2.zero; tipsTarget.localScale = Vector3.one;
            }
            else
            {
                itemsTarget.transform.parent = tr;
                itemsTarget.offsetMax = Vector2.zero; itemsTarget.offsetMin = Vector2.zero; itemsTarget.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// While the car HUD is shown and startCar is false, each pickup is worth 5 more, so 10 is
        /// queued as 15.
        /// </summary>
        public void ListScore(int score)
        {   //Добавление очков в очередь на показ
            if (Car_UI.activeInHierarchy && !AIVehicleComponent.startCar) { score += 5; }
            scores.Add(score);
        }
        /// <summary>
        /// Clones the template under its own parent, moves it from origin's centre to target's
        /// centre while fading over delay seconds, and destroys it half a second after that; the
        /// money is added here, silently, not when queued.
        /// </summary>
        private void ShowScore(int score)
        {   //Создание копии надписи при подборе предмета и начисление очков
            RectTransform good = Instantiate(floatingScore, origin.position, Quaternion.identity, floatingScore.parent);
            good.GetComponent<Text>().text = " + " + score.ToString() + "$";
            good.gameObject.SetActive(true);

            UIAnimator.Move(good, UIAnimator.GetCenter(origin), UIAnimator.GetCenter(target), delay).Play();
            UIAnimator.FadeOut(good.GetComponent<Text>(), delay).Play();

            PlayerManager.inst.TakeMoney(score, false);
            Destroy(good.gameObject, delay + 0.5f);
        }
    }
}
