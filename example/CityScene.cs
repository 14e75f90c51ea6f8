/*
 * Builds the city scene in code and hands back a Handles object that points at the pieces a caller
 * needs. Build runs in a fixed order. It makes the player first, then the camera rig, the world
 * and the car prefabs, then the managers, then the HUD canvas with its controls. It then wires
 * PlayerManager, Settings, the minimap, the menu and the shop to those objects. The vehicle,
 * mission, people and world helpers run next, and SceneBuilder.Activate comes last. Later steps
 * read fields that earlier steps set, such as h.input, h.player.activeModel and h.weaponButtons,
 * so the order of steps in Build matters.
 */
using System.Collections.Generic;
using CnControls;
using EZCameraShake;
using UmbraEvolution;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyTPS.Example
{
    // The city scene (build index 2) as its scene file holds it: the player tagged GG with its
    // camera rig, the managers, the HUD, the world (ground, base, spawn and road points) and the
    // car prefabs PlayerManager spawns.
    public static partial class CityScene
    {
        public partial class Handles
        {
            /// <summary>
            /// Build and its helpers fill these fields. They let a caller reach the player,
            /// managers, HUD controls and world points without searching the scene.
            /// </summary>
            public StatesManager player;
            public InputHandler input;
            public DriveVehicle drive;
            public CameraHandler cameraHandler;
            public Camera mainCamera;
            public VehicleCamera vehicleCamera;
            public GameManager gameManager;
            public Settings settings;
            public PlayerManager playerManager;
            public Minimap minimap;
            public CreateAI createAI;
            public MissionController missions;
            public DailyGifts gifts;
            public GunShop gunShop;
            public NavigationArrow arrow;
            public ObjectPooler pooler;
            public AnimationWeapon weaponWheel;
            public Button openWheel;             // on the wheel's own icon
            public Button[] weaponGroups;        // Melee, Pistols, Light, Heavy
            public WeaponUIButton[] weaponButtons;
            public ResourcesManager resources;
            public SimpleJoystick moveJoystick;  // "Horizontal"/"Vertical"
            public Touchpad lookTouchpad;        // "Mouse X"/"Mouse Y"
            public SimpleButton fire, sprint, crouch;
            public Button getInCar, getOutCar, skipIntro;
            /// <summary>
            /// The base transform and the player spawn point are created in Build. firstRespCar is
            /// the first node of the intro road loop, not a separate spawn point.
            /// </summary>
            public Transform baseTr, respPlayer, firstRespCar;
            public TriggerMenu baseGate;
            public GameMenu gameMenu;
            public Button map, resume, openSettings, saveSettings, cancelSettings, exitGame, toMainMenu, freeMoney, closeFreeMoney, achievements, leaderboard;
            /// <summary>
            /// Holds one spawn point per car, indexed the same way as carPrefabs. Both arrays have
            /// CarCount entries.
            /// </summary>
            public Transform[] respOurCar;
            public GameObject[] carPrefabs;
            public Collider ground;

            // The player's car as PlayerManager.Init spawned it (from the first frame on): the last
            // copy of ourCar["Car"].
            public AIVehicle Car()
            {
                // The saved "Car" value must index carPrefabs, from 0 to CarCount - 1. Unity names
                // an instantiated copy after its prefab with "(Clone)" appended, so the match is
                // on that name.
                string n = carPrefabs[PlayerPrefs.GetInt("Car", 0)].name + "(Clone)";
                AIVehicle car = null;
                // The loop keeps overwriting car, so the last match wins. If no AIVehicle has that
                // name, the method returns null.
                foreach (AIVehicle v in Object.FindObjectsOfType<AIVehicle>()) if (v.name == n) car = v;
                return car;
            }
        }

        /// <summary>
        /// Taken from MenuScene, so the car prefabs, spawn points and the menu agree on how many
        /// cars exist.
        /// </summary>
        public const int CarCount = MenuScene.CarCount;

        public static Handles Build()
        {
            var h = new Handles();
            // Set before Player runs, because Player gives this ResourcesManager to the player's
            // StatesManager.
            h.resources = SceneBuilder.Resources();

            // The player first: GameManager's Awake looks it up by its tag.
            GameObject player = Player(h);

            // Camera rig with the main camera; the vehicle camera beside it.
            h.cameraHandler = SceneBuilder.Add<CameraHandler>("Camera Rig");
            // The main camera is a child of the rig. Its local offset (0.5, 1.8, -3.5) puts it
            // behind, above and slightly right of the rig's origin.
            GameObject cam = SceneBuilder.Obj("Main Camera", h.cameraHandler.transform);
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0.5f, 1.8f, -3.5f);
            h.mainCamera = h.cameraHandler.mainCamera = cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            cam.AddComponent<CameraShaker>();
            // Settings later receives this component as settings.cam. Objects on "Default" are
            // culled past 300 units and objects on "Back" past 1000.
            PerLayerCulling culling = cam.AddComponent<PerLayerCulling>();
            culling.layerCullInfos = new[]
            {
                new PerLayerCulling.LayerCullInfo { layerName = "Default", cullDistance = 300 },
                new PerLayerCulling.LayerCullInfo { layerName = "Back", cullDistance = 1000 },
            };
            h.vehicleCamera = SceneBuilder.Add<VehicleCamera>("Vehicle Camera");
            // Its camera is off: parked idle at the origin it would keep every body north of it in
            // view (Renderer.isVisible), so none would go back to the pool.
            h.vehicleCamera.gameObject.AddComponent<Camera>().enabled = false;
            // The VehicleCamera script is disabled as well as its Camera, so neither runs until
            // something turns them on.
            h.vehicleCamera.enabled = false;

            SceneBuilder.Add<EventSystem>("EventSystem");

            // The world: ground, buildings, the base, spawn points and the intro's road.
            Transform city = SceneBuilder.Obj("City").transform;
            // The box is centred at y = -0.5 with height 1, so its top face is at y = 0 and spans
            // 600 x 600. Each building is centred at y = 5 with height 10, so it stands on that
            // surface from 0 to 10.
            h.ground = Block("Ground", city, new Vector3(0, -0.5f, 0), new Vector3(600, 1, 600));
            Block("Building A", city, new Vector3(30, 5, 30), new Vector3(20, 10, 20));
            Block("Building B", city, new Vector3(-30, 5, 40), new Vector3(20, 10, 20));
            Light sun = SceneBuilder.Add<Light>("Sun", city);
            sun.transform.rotation = Quaternion.Euler(50, -30, 0);
            // The base: its gate trigger saves and returns to the menu (and unlocks a found car).
            h.baseTr = SceneBuilder.Obj("Base", city).transform;
            h.baseTr.position = new Vector3(-40, 0, 0);
            // The trigger box is centred 1.5 above the base with height 3. It covers the ground at
            // the base from y = 0 up to y = 3, six units square.
            BoxCollider gate = SceneBuilder.Add<BoxCollider>("Base Gate", h.baseTr);
            gate.isTrigger = true;
            gate.center = new Vector3(0, 1.5f, 0);
            gate.size = new Vector3(6, 3, 6);
            h.baseGate = gate.gameObject.AddComponent<TriggerMenu>();
            h.respPlayer = Point("Player Spawn", city, new Vector3(0, 0, -6), 0);
            h.respOurCar = new Transform[CarCount];
            // Car spawn points run along x at 6 + 6i. For example, i = 0 gives x = 6 and i = 1
            // gives x = 12, so cars sit 6 units apart.
            for (int i = 0; i < CarCount; i++) h.respOurCar[i] = Point("Car Spawn " + i, city, new Vector3(6 + 6 * i, 0, 0), 0);
            // The intro road: a loop of nodes, the first at firstRespCar.
            Vector3[] road = { new Vector3(0, 0, -150), new Vector3(0, 0, -60), new Vector3(80, 0, -60), new Vector3(80, 0, -150) };
            var nodes = new Node[road.Length];
            for (int i = 0; i < road.Length; i++) nodes[i] = SceneBuilder.Add<Node>("Node " + i, city);
            for (int i = 0; i < road.Length; i++)
            {
                nodes[i].transform.position = road[i];
                // The modulo closes the loop. With four nodes, node 3's nextNode is node 0.
                nodes[i].nextNode = nodes[(i + 1) % road.Length].transform;
            }
            h.firstRespCar = nodes[0].transform;
            // Respawns are the player spawn plus a second point at (-10, 0, -6) turned 90 degrees.
            // PlayerManager receives this list later.
            var respawns = new List<Transform> { h.respPlayer, Point("Respawn 1", city, new Vector3(-10, 0, -6), 90) };
            // The cinema object starts inactive. Its Animator becomes pm.cinema, and the Skip
            // button on its UI calls pm.StopCinema.
            GameObject cinema = SceneBuilder.Inactive(SceneBuilder.Obj("Cinema", city));
            Animator cinemaAnim = cinema.AddComponent<Animator>();
            SceneBuilder.Obj("Cinema Camera", cinema.transform).AddComponent<Camera>();
            GameObject cinemaUI = SceneBuilder.Obj("Cinema UI", cinema.transform, true);
            cinemaUI.AddComponent<Canvas>();
            h.carPrefabs = new GameObject[CarCount];
            for (int i = 0; i < CarCount; i++) h.carPrefabs[i] = Car(i);

            // Managers.
            GameObject gmo = SceneBuilder.Obj("GameManager");
            GameManager gm = h.gameManager = gmo.AddComponent<GameManager>();
            Settings settings = h.settings = gmo.AddComponent<Settings>();
            CreateAI createAI = h.createAI = gmo.AddComponent<CreateAI>();
            createAI.cam = h.mainCamera;
            // CreateAI receives the main camera and the ground collider built above as its bound.
            createAI.checkBound = h.ground;
            AudioManager audio = SceneBuilder.Audio();
            h.pooler = Pooler();

            // The HUD canvas: GunShop holds the weapon wheel below it.
            GameObject canvas = SceneBuilder.Obj("Canvas", null, true);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<ResetButtons>();
            GunShop shop = h.gunShop = canvas.AddComponent<GunShop>();
            Transform group = SceneBuilder.Obj("Group UI", canvas.transform, true).transform;
            Transform tps = SceneBuilder.Obj("TPS UI", group, true).transform;
            h.moveJoystick = SceneBuilder.Add<SimpleJoystick>("Move Joystick", tps);
            h.lookTouchpad = SceneBuilder.Add<Touchpad>("Look Touchpad", tps);
            h.lookTouchpad.HorizontalAxisName = "Mouse X";
            h.lookTouchpad.VerticalAxisName = "Mouse Y";
            h.fire = Pad("Fire", tps);
            Pad("Aim", tps);
            h.sprint = Pad("Sprint", tps);
            h.crouch = Pad("Crouch", tps);
            Pad("Reload", tps);
            Crosshair cross = SceneBuilder.Add<Crosshair>("Crosshair", tps);
            cross.defaultSpread = new Vector2(40, 40);
            // targetSpread is a fresh ScriptableObject whose value starts equal to the default
            // spread, (40, 40).
            cross.targetSpread = ScriptableObject.CreateInstance<Vector2Variable>();
            cross.targetSpread.value = cross.defaultSpread;
            cross.cross = SceneBuilder.Add<RectTransform>("Cross", cross.transform);
            // h.input exists here only because Player ran at the start of Build.
            h.input.crosshair = cross;
            h.weaponWheel = WeaponWheel(tps, h);
            Text ammo = SceneBuilder.Text("Ammo", tps), carrying = SceneBuilder.Text("Carrying", tps);
            AmmoMelee ammoMelee = SceneBuilder.Add<AmmoMelee>("Ammo Melee", tps);
            ammoMelee.states = h.player; ammoMelee.curAmmo = ammo; ammoMelee.curCar = carrying;
            // Both get-in buttons start inactive. The numbers passed to GetInOut are 0 for the car
            // and 4 for the tank; the exits below use 1, 3 and 5.
            gm.getInVehicle = SceneBuilder.Inactive(SceneBuilder.Button("Get In Car", tps, () => gm.GetInOut(0)).gameObject);
            gm.getInTank = SceneBuilder.Inactive(SceneBuilder.Button("Get In Tank", tps, () => gm.GetInOut(4)).gameObject);
            // The Button component is fetched back from the inactive GameObject that the game
            // manager stores.
            h.getInCar = gm.getInVehicle.GetComponent<Button>();
            gm.TPS_UI = tps.gameObject;

            // The car and tank panels start inactive beside the TPS UI under the same group.
            Transform carUI = SceneBuilder.Inactive(SceneBuilder.Obj("Car UI", group, true)).transform;
            gm.Car_UI = carUI.gameObject;
            gm.tachometerNeedle = SceneBuilder.Add<Image>("Tachometer Needle", carUI);
            gm.speedText = SceneBuilder.Text("Speed", carUI, "0");
            gm.gearText = SceneBuilder.Text("Gear", carUI, "N");
            gm.outVeh = SceneBuilder.Button("Out Car", carUI, () => gm.GetInOut(1)).gameObject;
            h.getOutCar = gm.outVeh.GetComponent<Button>();
            gm.outHeli = SceneBuilder.Button("Out Heli", carUI, () => gm.GetInOut(3)).gameObject;
            gm.nitro = SceneBuilder.Button("Nitro", carUI).gameObject;
            // The height slider runs from 0 to 100 and starts at 0, matching the "0" in its text.
            gm.heightSlider = SceneBuilder.Slider("Height", carUI, 0, 100, 0);
            gm.heightText = SceneBuilder.Text("Height Text", carUI, "0");

            Transform tankUI = SceneBuilder.Inactive(SceneBuilder.Obj("Tank UI", group, true)).transform;
            gm.Tank_UI = tankUI.gameObject;
            // jsk is the same on-foot move joystick, not a new one.
            gm.jsk = h.moveJoystick;
            gm.jskFire = SceneBuilder.Add<SimpleJoystick>("Tank Aim Joystick", tankUI);
            // The tank's two joysticks use their own axis names, TankHor/TankVer and
            // TankHor2/TankVer2, not the on-foot axes.
            gm.jskFire.HorizontalAxisName = "TankHor2";
            gm.jskFire.VerticalAxisName = "TankVer2";
            SimpleJoystick tankMove = SceneBuilder.Add<SimpleJoystick>("Tank Move Joystick", tankUI);
            tankMove.HorizontalAxisName = "TankHor";
            tankMove.VerticalAxisName = "TankVer";
            Pad("FireTank", tankUI);
            Pad("SwitchGunTank", tankUI);
            SceneBuilder.Button("Out Tank", tankUI, () => gm.GetInOut(5));

            gm.BorderMap = SceneBuilder.Obj("Border Map", group, true);
            gm.HealthBar = SceneBuilder.Obj("Health Bar", group, true);
            gm.helpPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Help Panel", canvas.transform, true));
            gm.stopPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Stop Panel", canvas.transform, true));
            gm.tipsTarget = SceneBuilder.Add<RectTransform>("Tips Target", canvas.transform);
            gm.itemsTarget = SceneBuilder.Add<RectTransform>("Items Target", canvas.transform);
            gm.floatingScore = SceneBuilder.Add<RectTransform>("Floating Score", group);
            gm.floatingScore.gameObject.AddComponent<Text>();
            gm.floatingScore.gameObject.SetActive(false);
            gm.origin = SceneBuilder.Add<RectTransform>("Score Origin", group);
            gm.target = SceneBuilder.Add<RectTransform>("Score Target", group);
            gm.target.anchoredPosition = new Vector2(0, 200);
            gm.vehicleCamera = h.vehicleCamera;
            gm.playerCamera = h.cameraHandler;
            // An empty array rather than null.
            gm.points = new GameObject[0];

            // PlayerManager: the HUD's bars, texts and panels, the spawn points and the cars.
            PlayerManager pm = h.playerManager = SceneBuilder.Add<PlayerManager>("PlayerManager");
            pm.player = h.player;
            pm.ih = h.input;
            // These lookups rely on Player having made the "Model" child with exactly five
            // children named "Cloth 0" to "Cloth 4". If a name is missing, Find returns null and
            // .gameObject throws.
            Transform model = h.player.activeModel.transform;
            pm.clothes = new GameObject[5];
            for (int i = 0; i < 5; i++) pm.clothes[i] = model.Find("Cloth " + i).gameObject;
            pm.clothMaterial = SceneBuilder.Many<Material>(4, "Cloth Material ", null);
            // Passing true lets the search include inactive children, so it finds the "Body"
            // renderer that Player created.
            pm.playerRender = model.GetComponentInChildren<SkinnedMeshRenderer>(true);
            pm.respawnPoints = respawns;
            pm.healthBar = SceneBuilder.Add<Image>("Health", gm.HealthBar.transform);
            pm.armorBar = SceneBuilder.Add<Image>("Armor", gm.HealthBar.transform);
            pm.ammoText = ammo;
            pm.moneyText = SceneBuilder.Text("Money", group, "0");
            pm.zombiePanel = SceneBuilder.Add<RectTransform>("Kills", group);
            pm.zombieText = SceneBuilder.Text("Kills Text", pm.zombiePanel, "0");
            pm.message = SceneBuilder.Inactive(SceneBuilder.Obj("Message", canvas.transform, true));
            pm.message.AddComponent<Animator>();
            SceneBuilder.Text("Message Text", pm.message.transform);
            pm.massiveText = Animated("Massive Text", canvas.transform);
            pm.rewardText = Animated("Reward Text", canvas.transform);
            pm.repeatPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Repeat Panel", canvas.transform, true));
            SceneBuilder.Button("Repeat", pm.repeatPanel.transform, pm.RepeatMis);
            SceneBuilder.Button("Stop", pm.repeatPanel.transform, pm.StopDeath);
            pm.blackPanel = SceneBuilder.Add<Image>("Black Panel", canvas.transform);
            pm.blackPanel.color = Color.black;
            pm.blackPanel.gameObject.SetActive(false);
            pm.sprintUI.canvasSp = SceneBuilder.Add<CanvasGroup>("Sprint", tps);
            // The sprint slider runs from 0 to 1 and starts full. Its CanvasGroup is then
            // deactivated.
            pm.sprintUI.sliderSp = SceneBuilder.Slider("Sprint Bar", pm.sprintUI.canvasSp.transform, 0, 1, 1);
            pm.sprintUI.canvasSp.gameObject.SetActive(false);
            pm.panelAD = SceneBuilder.Inactive(SceneBuilder.Obj("Panel AD", canvas.transform, true));
            pm.baseTr = h.baseTr;
            pm.respOurCar = h.respOurCar;
            pm.respPlayer = h.respPlayer;
            pm.firstRespCar = h.firstRespCar;
            pm.ourCar = h.carPrefabs;
            pm.groupUI = group.gameObject;
            pm.cinema = cinemaAnim;
            h.skipIntro = SceneBuilder.Button("Skip", cinemaUI.transform, pm.StopCinema);
            // This needs WeaponWheel to have run, which it does earlier in Build. The fist (ID 0)
            // is skipped, so of the 14 wheel buttons, 13 become UIWeapon entries.
            foreach (WeaponUIButton b in h.weaponButtons)
                if (b.weaponID != 0) pm.weapons.Add(new UIWeapon { weapUI = b.gameObject, ID = b.weaponID });
            // Runs only after every PlayerManager field above has been set.
            SceneBuilder.Wire(pm);

            // BloodScreen was added in Player. Its overlay starts at alpha 0, so it is invisible.
            h.player.GetComponent<BloodScreen>().gridBlood = SceneBuilder.Add<CanvasGroup>("Blood", canvas.transform);
            h.player.GetComponent<BloodScreen>().gridBlood.alpha = 0;

            // Settings panel, sliders wired to their callbacks.
            settings.camHandler = h.cameraHandler;
            settings.settings = SceneBuilder.Inactive(SceneBuilder.Obj("Settings", canvas.transform, true));
            settings.mixer = SceneBuilder.mixer;
            settings.sun = sun;
            settings.cam = culling;
            settings.city = city.gameObject;
            (settings.graph, settings.sens, settings.humTraf, settings.music, settings.SFX) = SceneBuilder.SettingsControls(settings.settings.transform);
            // Only the sensitivity, music and SFX sliders get listeners here.
            settings.sens.onValueChanged.AddListener(settings.TouchSensitivity);
            settings.music.onValueChanged.AddListener(settings.MusicVolume);
            settings.SFX.onValueChanged.AddListener(settings.SFXVolume);
            h.saveSettings = SceneBuilder.Button("Save", settings.settings.transform, settings.SaveChange);
            h.cancelSettings = SceneBuilder.Button("Cancel", settings.settings.transform, settings.Cancel);

            // Minimap: the HUD's map and, far below the city, the indicators and the map camera.
            h.minimap = SceneBuilder.Add<Minimap>("Minimap");
            h.minimap.player = player.transform;
            h.minimap.cam = h.cameraHandler.transform;
            h.minimap.map = SceneBuilder.Add<RectTransform>("Map", group);
            // The map camera and the player indicator are children of the Minimap object, so they
            // move with it.
            h.minimap.mapCam = SceneBuilder.Add<Camera>("Map Camera", h.minimap.transform).transform;
            h.minimap.playerIndicatorTransform = SceneBuilder.Obj("Player Indicator", h.minimap.transform).transform;
            h.minimap.baseIcon = SceneBuilder.Prefab("Base Icon");
            h.minimap.enemyIcon = SceneBuilder.Prefab("Enemy Icon");
            h.minimap.carIcon = SceneBuilder.Prefab("Car Icon");

            // The navigation arrow floats above the player's head; its meter is on the HUD.
            h.arrow = SceneBuilder.Add<NavigationArrow>("Navigation Arrow", group);
            // Parented to the player, so it follows the player 2.3 units above its origin and
            // starts inactive.
            h.arrow.arrow = SceneBuilder.Inactive(SceneBuilder.Obj("Arrow", player.transform)).transform;
            h.arrow.arrow.localPosition = new Vector3(0, 2.3f, 0);
            h.arrow.meter = SceneBuilder.Inactive(SceneBuilder.Text("Meters", h.arrow.transform).gameObject);

            h.missions = SceneBuilder.Add<MissionController>("MissionController");
            // The mission timer and both mission buttons sit under the HUD group, next to the rest
            // of the on-foot UI.
            h.missions.timerObj = SceneBuilder.Text("Timer", group).gameObject;
            h.missions.btnStartMission = SceneBuilder.Button("Start Mission", group).gameObject;
            h.missions.btnAction = SceneBuilder.Button("Action", group).gameObject;

            // The daily gifts UI is built by the same helper the menu scene uses, placed under
            // this canvas.
            h.gifts = MenuScene.Gifts(canvas.transform);

            // The pause and map menu, opened from the HUD.
            GameMenu menu = h.gameMenu = canvas.AddComponent<GameMenu>();
            menu.menu_UI = SceneBuilder.Inactive(SceneBuilder.Obj("Game Menu", canvas.transform, true));
            // The big map camera is also a child of the minimap object and starts inactive.
            menu.bigCam = SceneBuilder.Inactive(SceneBuilder.Obj("Big Map Camera", h.minimap.transform));
            menu.bigCam.AddComponent<Camera>();
            menu.panelADFree = SceneBuilder.Inactive(SceneBuilder.Obj("Panel AD Free", canvas.transform, true));
            menu.textAD = SceneBuilder.Text("Text AD", menu.panelADFree.transform);
            menu.watchBtn = SceneBuilder.Button("Watch", menu.panelADFree.transform, menu.FreeMoney).gameObject;
            h.closeFreeMoney = SceneBuilder.Button("Close", menu.panelADFree.transform, menu.CloseFreePanel);
            // These Watch and Close buttons go on PlayerManager's ad panel but call GameMenu
            // methods.
            SceneBuilder.Button("Watch", pm.panelAD.transform, menu.WatchAD);
            SceneBuilder.Button("Close", pm.panelAD.transform, menu.CloseAD);
            menu.exitPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Exit Panel", menu.menu_UI.transform, true));
            menu.textExit = SceneBuilder.Text("Text Exit", menu.exitPanel.transform);
            menu.exitBtn = SceneBuilder.Button("Exit", menu.exitPanel.transform, menu.Exit).gameObject;
            menu.menuBtn = SceneBuilder.Button("Main Menu", menu.exitPanel.transform, menu.MainMenu).gameObject;
            // The shop button opens the gun shop through GunShop.OnOffGunShop(true). The Back
            // button made later calls it with false.
            menu.shopButton = SceneBuilder.Button("Shop", menu.menu_UI.transform, () => h.gunShop.OnOffGunShop(true)).gameObject;
            menu.shopIcon = SceneBuilder.Obj("Shop Icon", menu.shopButton.transform, true);
            // Map and Resume each call the menu and the music, as a button's list of calls does.
            h.map = SceneBuilder.Button("Map", group, menu.MenuUp);
            // Listeners run in the order they are added: MenuUp first, then PlayMenuMusic. Resume
            // runs MenuDown, then ExitMenu.
            h.map.onClick.AddListener(audio.PlayMenuMusic);
            h.resume = SceneBuilder.Button("Resume", menu.menu_UI.transform, menu.MenuDown);
            h.resume.onClick.AddListener(audio.ExitMenu);
            h.openSettings = SceneBuilder.Button("Settings", menu.menu_UI.transform, settings.OpenSettings);
            // One method, OpenExitMenu, serves both exit buttons. True is passed for leaving the
            // game and false for returning to the main menu.
            h.exitGame = SceneBuilder.Button("Exit Game", menu.menu_UI.transform, () => menu.OpenExitMenu(true));
            h.toMainMenu = SceneBuilder.Button("To Main Menu", menu.menu_UI.transform, () => menu.OpenExitMenu(false));
            h.freeMoney = SceneBuilder.Button("Free Money", menu.menu_UI.transform, menu.CheckVideo);
            h.achievements = SceneBuilder.Button("Achievements", menu.menu_UI.transform, menu.OpenAchiv);
            h.leaderboard = SceneBuilder.Button("Leaderboard", menu.menu_UI.transform, menu.OpenLeadBoard);

            // The city's gun shop (its panel hidden once awake) and the shop's 3D previews.
            GameObject shopModels = SceneBuilder.Obj("Shop Models", city);
            shopModels.transform.position = new Vector3(-60, 0, 60);
            shopModels.AddComponent<RotateItemShop>();
            // The shop is built by MenuScene's helper with the cloth materials from PlayerManager.
            // The four out values are discarded.
            MenuScene.Shop(shop, canvas.transform, h.resources, pm.clothMaterial, shopModels.transform, out _, out _, out _, out _);
            shop.minimap = h.minimap.map.gameObject;
            shop.canvasUI = group.gameObject;
            SceneBuilder.Button("Back", shop.gunShop.transform, () => shop.OnOffGunShop(false));
            SceneBuilder.Wire(shop);

            // The city's vehicles, missions, people and ambient world (CityVehicles.cs, CityMissions.cs,
            // CityPeople.cs, CityWorld.cs).
            Vehicles(h, city, canvas.transform, group);
            Missions(h, city, canvas.transform, group);
            People(h, city, canvas.transform, group);
            World(h, city, canvas.transform, group);

            // These Wire calls run after the four helpers above, so any fields those helpers set
            // are already in place.
            SceneBuilder.Wire(h.missions);
            SceneBuilder.Wire(gm);
            SceneBuilder.Wire(h.minimap);

            // The gun shop panel is deactivated only after Activate, so it is still active while
            // activation runs.
            SceneBuilder.Activate();
            shop.gunShop.SetActive(false);
            return h;
        }

        // The player tagged GG: body, model with its bones and outfit, the fire effect, the shadow
        // sprites and the grenade aim.
        static GameObject Player(Handles h)
        {
            // Tag "GG" and layer 10 identify the player. It starts at (0, 0, -6), the same place
            // as the "Player Spawn" point.
            GameObject p = SceneBuilder.Obj("Player");
            p.tag = "GG";
            p.layer = 10;
            p.transform.position = new Vector3(0, 0, -6);
            Rigidbody rb = p.AddComponent<Rigidbody>();
            rb.mass = 70;
            // The capsule is centred at 0.9 with height 1.8, so it spans from the feet at y = 0 to
            // 1.8. Its radius is 0.3.
            CapsuleCollider cc = p.AddComponent<CapsuleCollider>();
            cc.center = new Vector3(0, 0.9f, 0);
            cc.height = 1.8f;
            cc.radius = 0.3f;
            p.AddComponent<AudioSource>();
            StatesManager sm = h.player = p.AddComponent<StatesManager>();
            // Build reads these two handles later: input for the crosshair and bullet path, and
            // drive is returned in Handles.
            h.input = p.AddComponent<InputHandler>();
            h.drive = p.AddComponent<DriveVehicle>();
            p.AddComponent<BloodScreen>();

            SceneBuilder.Add<ParticleSystem>("Fire", p.transform);
            GameObject model = SceneBuilder.Obj("Model", p.transform);
            sm.anim = model.AddComponent<Animator>();
            sm.activeModel = model;
            SceneBuilder.Add<SkinnedMeshRenderer>("Body", model.transform);
            // Exactly five "Cloth i" children are created, because Build looks up each by name.
            for (int i = 0; i < 5; i++) SceneBuilder.Obj("Cloth " + i, model.transform);
            Transform hips = SceneBuilder.Obj("Hips", model.transform).transform;
            hips.localPosition = new Vector3(0, 1, 0);
            // The hips get their own small box collider and Rigidbody. The shoulder and hand chain
            // hang under them.
            hips.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.2f);
            hips.gameObject.AddComponent<Rigidbody>();
            sm.pelColPos = hips;
            Transform shoulder = SceneBuilder.Obj("RightShoulder", hips).transform;
            shoulder.localPosition = new Vector3(0.2f, 0.45f, 0);
            Transform hand = SceneBuilder.Obj("RightHand", shoulder).transform;
            hand.localPosition = new Vector3(0.1f, -0.5f, 0.1f);
            SceneBuilder.Add<SpriteRenderer>("Sprites", p.transform);
            sm.root = SceneBuilder.Obj("Root", p.transform);

            sm.r_manager = h.resources;
            // Weapon ID 0 is the fist, the same ID the wheel's first button carries.
            sm.startWeaponID = 0;
            sm.footstepAudio = SceneBuilder.Many<AudioClip>(3, "Footstep ", null);
            sm.hitAudio = SceneBuilder.Many<AudioClip>(3, "Hit ", null);
            sm.screamAudio = SceneBuilder.Many<AudioClip>(2, "Scream ", null);
            sm.deathAudio = SceneBuilder.Many<AudioClip>(2, "Death ", null);
            sm.flameAudio = SceneBuilder.Many<AudioClip>(2, "Flame ", null);

            // The grenade's path preview from the aim point above the right shoulder.
            BulletPath path = SceneBuilder.Add<BulletPath>("Grenade Aim", p.transform);
            // The aim point sits 1.6 units up and 0.3 right and forward of the player's origin.
            // The path starts from this transform.
            path.transform.localPosition = new Vector3(0.3f, 1.6f, 0.3f);
            path.aim = path.transform;
            // The grenade BulletObject is the same shared instance the pooled grenade's Bullet
            // uses.
            path.bullet = Grenade();
            path.pathPreview = SceneBuilder.Prefab("Path Preview");
            path.pathPreview.AddComponent<PathPreview>();
            path.grenadeVerticalAngleInput = ScriptableObject.CreateInstance<FloatVariable>();
            path.grenadeHorizontalAngleInput = ScriptableObject.CreateInstance<FloatVariable>();
            path.isAiming = ScriptableObject.CreateInstance<BoolVariable>();
            h.input.bulletPath = path;
            return p;
        }

        /// <summary>
        /// Created once and then reused for the lifetime of the static field, including across
        /// later Build calls.
        /// </summary>
        static BulletObject grenade;
        static BulletObject Grenade()
        {
            if (grenade == null)
            {
                // Only the first call creates it. Later calls return the same object, so the
                // preview and the pooled grenades share velocity 20, gravity 9.81, step 0.05,
                // lifetime 3, radius 6 and centre damage 100.
                grenade = ScriptableObject.CreateInstance<BulletObject>();
                grenade.name = "Grenade";
                grenade.velocity = 20; grenade.gravity = 9.81f; grenade.step = 0.05f;
                grenade.destroyTime = 3; grenade.explosionRadius = 6; grenade.centerDamage = 100;
            }
            return grenade;
        }

        // The pools the shots, hits and grenades spawn from.
        static ObjectPooler Pooler()
        {
            ObjectPooler pooler = SceneBuilder.Add<ObjectPooler>("ObjectPooler");
            pooler.poolTransform = pooler.transform;
            // Each of these five tags gets a prefab with a ParticleSystem and a pool of 5.
            foreach (string tag in new[] { "Blood", "Hit", "HeadShot", "Expl", "Muzzle" })
            {
                GameObject fx = SceneBuilder.Prefab(tag);
                fx.AddComponent<ParticleSystem>();
                pooler.pools.Add(new Pool { prefab = fx, tag = tag, exampleSize = 5 });
            }
            GameObject g = SceneBuilder.Prefab("Grenade");
            g.AddComponent<SphereCollider>().radius = 0.1f;
            g.AddComponent<Rigidbody>().useGravity = false;  // a thrown body; Bullet moves it and adds its gravity
            g.AddComponent<Bullet>().bullet = Grenade();
            // The grenade pool's tag is the BulletObject's name, "Grenade", and the pool holds 3.
            pooler.pools.Add(new Pool { prefab = g, tag = Grenade().name, exampleSize = 3 });
            return pooler;
        }

        // The weapon wheel: AnimationWeapon, a button on its icon that opens it, with its group
        // buttons holding their WeaponUIButtons (grandchildren, as WeaponUIButton looks its wheel
        // up), the fist first.
        static AnimationWeapon WeaponWheel(Transform parent, Handles h)
        {
            AnimationWeapon aw = SceneBuilder.Add<AnimationWeapon>("Weapon Wheel", parent);
            aw.gameObject.AddComponent<Image>();
            aw.animator = aw.gameObject.AddComponent<Animator>();
            // One 4x4 sprite is shared by the wheel and the fist button. The other weapons each
            // get their own 4x4 sprite.
            aw.fist = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2);
            h.openWheel = aw.gameObject.AddComponent<Button>();
            h.openWheel.onClick.AddListener(() => aw.WeaponType(true));
            string[] groups = { "Melee", "Pistols", "Light", "Heavy" };
            // open, groups and ids are parallel arrays. Index g picks a group's name, its open
            // action and its weapon IDs: Melee holds only 0, Pistols holds 1, 2 and 17, and so on.
            UnityEngine.Events.UnityAction[] open = { aw.Melee, aw.Pistols, aw.Light, aw.Heavy };
            h.weaponGroups = new Button[groups.Length];
            int[][] ids = { new[] { 0 }, new[] { 1, 2, 17 }, new[] { 3, 4, 6 }, new[] { 5, 10, 11, 15, 18, 19, 20 } };
            var buttons = new List<WeaponUIButton>();
            for (int g = 0; g < groups.Length; g++)
            {
                // Weapon buttons are children of their group button, which makes them
                // grandchildren of the wheel.
                h.weaponGroups[g] = SceneBuilder.Button(groups[g], aw.transform, open[g]);
                Transform group = h.weaponGroups[g].transform;
                foreach (int id in ids[g])
                {
                    Image img = SceneBuilder.Add<Image>("Weapon " + id, group);
                    img.sprite = id == 0 ? aw.fist : Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2);
                    img.gameObject.AddComponent<Button>();
                    WeaponUIButton b = img.gameObject.AddComponent<WeaponUIButton>();
                    b.weaponID = id;
                    // Each weapon's Button calls its own WeaponUIButton.Click.
                    img.GetComponent<Button>().onClick.AddListener(b.Click);
                    buttons.Add(b);
                }
            }
            // Holds 14 buttons in group order, with the fist first. Build uses this list for
            // PlayerManager's weapons.
            h.weaponButtons = buttons.ToArray();
            return aw;
        }

        // A character as the city's zombie and people prefabs hold it: body, model with its bones,
        // the fire effect, the shadow sprites, the ragdoll root and its AI script.
        public static T Character<T>(string name, ResourcesManager rm, bool prefab = true) where T : MonoBehaviour
        {
            // With prefab true the body comes from SceneBuilder.Prefab; otherwise it comes from
            // SceneBuilder.Obj.
            GameObject g = prefab ? SceneBuilder.Prefab(name) : SceneBuilder.Obj(name);
            // Characters use layer 9, while the player uses 10. The capsule matches the player's,
            // running from 0 to 1.8 with radius 0.3.
            g.layer = 9;
            g.AddComponent<Rigidbody>();
            var cc = g.AddComponent<CapsuleCollider>();
            cc.center = Vector3.up * 0.9f; cc.height = 1.8f; cc.radius = 0.3f;
            g.AddComponent<AudioSource>();
            g.AddComponent<NavMeshAgent>();
            var sm = g.AddComponent<StatesManager>();
            // Marked as AI, with its own NavMeshAgent. It shares the ResourcesManager passed in.
            sm.isAI = true; sm.r_manager = rm;
            SceneBuilder.Add<ParticleSystem>("Fire", g.transform);
            GameObject model = SceneBuilder.Obj("Model", g.transform);
            sm.anim = model.AddComponent<Animator>(); sm.activeModel = model;
            sm.pelColPos = SceneBuilder.Obj("Hips", model.transform).transform;
            sm.pelColPos.localPosition = Vector3.up;
            SceneBuilder.Obj("RightHand", sm.pelColPos);
            SceneBuilder.Add<SpriteRenderer>("Sprites", g.transform);
            sm.root = SceneBuilder.Obj("Root", g.transform);
            // All four sound fields point at one shared array of two clips.
            sm.hitAudio = sm.screamAudio = sm.deathAudio = sm.flameAudio = SceneBuilder.Many<AudioClip>(2, "Clip", null);
            var dgo = g.AddComponent<DestroyGameObject>();
            dgo.myRoot = g; dgo.myBody = SceneBuilder.Add<SkinnedMeshRenderer>("Body", model.transform);
            // The component of type T is added last, after every other part exists, and is
            // returned to the caller.
            return g.AddComponent<T>();
        }

        // A car prefab: body and colliders, the seats with their doors and exits, the get-in trigger.
        static GameObject Car(int id)
        {
            GameObject car = SceneBuilder.Prefab("Car " + id);
            // Cars use tag "Vehicle" and layer 14. The 1200 mass and the 2 x 1.5 x 4.5 box centred
            // at 0.75 put the body's bottom at y = 0.
            car.tag = "Vehicle";
            car.layer = 14;
            Rigidbody rb = car.AddComponent<Rigidbody>();
            rb.mass = 1200;
            BoxCollider box = car.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.75f, 0);
            box.size = new Vector3(2, 1.5f, 4.5f);
            car.AddComponent<AIVehicle>();
            VehicleControl vc = car.AddComponent<VehicleControl>();
            CarComponents cc = car.AddComponent<CarComponents>();
            car.AddComponent<VehicleHit>();
            // Cars 1-5 are the hidden ones the player finds in the city; car 0 is always owned.
            if (id != 0) car.AddComponent<HideVehicle>().id = id;
            MeshRenderer body = SceneBuilder.Add<MeshRenderer>("Body", car.transform);
            DestroyGameObject dgo = car.AddComponent<DestroyGameObject>();
            dgo.myBody = body;
            dgo.myRoot = car;

            // The get-in trigger is 5 wide and 6 long, larger than the 2 x 4.5 body, so it reaches
            // past the car on every side.
            BoxCollider trigger = SceneBuilder.Add<BoxCollider>("Get In Zone", car.transform);
            trigger.isTrigger = true;
            trigger.center = new Vector3(0, 0.75f, 0);
            trigger.size = new Vector3(5, 2, 6);
            vc.carSounds.openDoor = SceneBuilder.Add<AudioSource>("Open Door", car.transform);
            vc.carSounds.closeDoor = SceneBuilder.Add<AudioSource>("Close Door", car.transform);
            // Each clip is 22050 samples at 44100 Hz in one channel, which is half a second.
            // Neither source plays on awake.
            vc.carSounds.openDoor.clip = AudioClip.Create("Open Door", 22050, 1, 44100, false);
            vc.carSounds.closeDoor.clip = AudioClip.Create("Close Door", 22050, 1, 44100, false);
            vc.carSounds.openDoor.playOnAwake = vc.carSounds.closeDoor.playOnAwake = false;

            cc.sitPoint = new Transform[2];
            cc.doors = new Door[2];
            for (int s = 0; s < 2; s++)
            {
                // Seat 0 uses side -1 and is the left door. Seat 1 uses +1.
                float side = s == 0 ? -1 : 1;
                cc.sitPoint[s] = SceneBuilder.Obj("Seat " + s, car.transform).transform;
                cc.sitPoint[s].localPosition = new Vector3(0.45f * side, 0.4f, 0.2f);
                Transform door = SceneBuilder.Obj("Door " + s, car.transform).transform;
                door.localPosition = new Vector3(1f * side, 0.7f, 0.6f);
                Transform exit = SceneBuilder.Obj("Exit " + s, car.transform).transform;
                // Exits sit 1.8 to each side of centre, beyond the body's half width of 1. The
                // doors sit at 1.
                exit.localPosition = new Vector3(1.8f * side, 0, 0.2f);
                cc.doors[s] = new Door { door = door, exit = exit, left = s == 0 };
            }
            return car;
        }

        static SimpleButton Pad(string name, Transform parent)
        {
            // The GameObject is named name + " Button", while ButtonName holds the bare name, such
            // as "Fire".
            SimpleButton b = SceneBuilder.Add<SimpleButton>(name + " Button", parent);
            b.ButtonName = name;
            b.gameObject.AddComponent<Image>();
            return b;
        }

        static GameObject Animated(string name, Transform parent)
        {
            // Returns an inactive UI object with a Text and an Animator, used for the massive and
            // reward texts.
            GameObject g = SceneBuilder.Inactive(SceneBuilder.Obj(name, parent, true));
            g.AddComponent<Text>();
            g.AddComponent<Animator>();
            return g;
        }

        static Transform Point(string name, Transform parent, Vector3 position, float yaw)
        {
            Transform t = SceneBuilder.Obj(name, parent).transform;
            t.position = position;
            // Only yaw is applied, so every point stays level.
            t.rotation = Quaternion.Euler(0, yaw, 0);
            return t;
        }

        static Collider Block(string name, Transform parent, Vector3 position, Vector3 size)
        {
            GameObject g = SceneBuilder.Obj(name, parent);
            g.transform.position = position;
            g.AddComponent<MeshRenderer>();
            // Only the collider's size is set. Its centre stays at the object's position, and the
            // renderer gets no mesh here.
            BoxCollider c = g.AddComponent<BoxCollider>();
            c.size = size;
            return c;
        }
    }
}
