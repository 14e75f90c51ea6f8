/*
 * Builds the main menu scene in code and returns a Handles object, so a host can press its buttons
 * and move its sticks without searching the hierarchy. Build creates the persistent services only
 * when they are missing. It then adds the camera, the preview player and cars, and the canvas,
 * where it fills MenuManager's fields and binds each button to a MenuManager method. Shop fills
 * the gun shop panel through reflection by field name, so any shop class with those field names
 * can be built. Build calls SceneBuilder.Activate only after every field is set, and hides the
 * shop only after that call. Gifts builds the daily gifts panel for another scene's HUD.
 */
using System.Collections.Generic;
using CnControls;
using MyTPS.MainMenu;
using MyTPS.Shop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyTPS.Example
{
    // The main menu scene (build index 1) as its scene file holds it: the menu canvas with the car
    // garage, outfits, gun shop and settings, the preview player and cars, the audio and
    // the ad and social services that outlive the scene.
    public static class MenuScene
    {
        /// <summary>
        /// Each field here is the same object that MenuManager, GunShopMenu or SettingsMenu holds,
        /// so pressing a button here runs the real listener.
        /// </summary>
        public class Handles
        {
            public MenuManager menu;
            public GunShopMenu gunShop;
            public SettingsMenu settings;
            public ResourcesManager resources;
            public RotatePlayer rotatePlayer;
            public RotateItemShop rotateItemShop;
            public CurrentButton[] shopIconButtons;
            public SimpleJoystick joystick;      // "Horizontal"/"Vertical": turns the player or car preview
            public SimpleJoystick shopStick;     // "Horizontal" in the shop: turns the outfit model
            public Touchpad shopTouchpad;        // "CNShopX": turns the shop's item preview
            public Button newGame, continueGame, openGunShop, buy, garage, freeMoney, closeAd, achievements, leaderboard, exit, accept, decline;
            public Button[] cars, outfits;
            public MouseOrbitImproved orbit;
        }

        public const int CarCount = 6;      // cars 0-5: GunShopMenu.UnlockAll owns CarHave0..5
        public const int ContentCount = 5;  // shop tabs: OnPanelItems(0..4)

        /// <summary>
        /// The order matters. Resources comes first because MenuManager.rm and Shop's weapon table
        /// both read it. Shop runs before gs.menu and the Back button are set, because Back goes
        /// under the panel that Shop stores in gunShop.
        /// </summary>
        public static Handles Build()
        {
            var h = new Handles();
            h.resources = SceneBuilder.Resources();

            // Services kept across scenes.
            if (AdsManager.Instance == null || SocialInstance.Instance == null)
            {
                // Built only when one of the two instances is absent, so loading the menu again
                // keeps the first Services object rather than adding a second.
                GameObject services = SceneBuilder.Obj("Services");
                services.AddComponent<AdsManager>().market = Market.GooglePlay;
                services.AddComponent<SocialInstance>();
                Object.DontDestroyOnLoad(services);
            }

            SceneBuilder.Add<EventSystem>("EventSystem");

            GameObject cam = SceneBuilder.Obj("Main Camera");
            // The MainCamera tag is what Camera.main looks for.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            cam.transform.position = new Vector3(0, 1.5f, -5);

            SceneBuilder.Audio();

            // The preview player with its five outfit parts, and the garage's cars.
            Transform player = SceneBuilder.Obj("Player Preview").transform;
            // This renderer becomes mm.playerRender below.
            SkinnedMeshRenderer body = SceneBuilder.Add<SkinnedMeshRenderer>("Body", player);
            var clothes = new GameObject[5];
            // Five cloth slots, indexes 0-4, are handed to MenuManager as mm.clothes.
            for (int i = 0; i < 5; i++) clothes[i] = SceneBuilder.Obj("Cloth " + i, player);
            Transform carTr = SceneBuilder.Obj("Car Preview").transform;
            var cars = new List<GameObject>();
            // The child order gives each car its index: "Car 3" is cars[3], which TakeCar(3)
            // picks.
            for (int i = 0; i < CarCount; i++) cars.Add(SceneBuilder.Obj("Car " + i, carTr));
            // The camera circles the preview player; a drag turns it, a pinch or the wheel zooms.
            h.orbit = cam.AddComponent<MouseOrbitImproved>();
            // The orbit circles the preview player, not the cars.
            h.orbit.target = player;
            h.orbit.useTouch = true;
            h.orbit.pinchSpeed = 0.01f;  // a 100 px spread of the fingers zooms out 0.1

            // Canvas: MenuManager with the menu group, the gun shop and the settings.
            GameObject canvas = SceneBuilder.Obj("Canvas", null, true);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<AdsPeriodically>();
            // h.menu and mm are one component, so the handle presses the same MenuManager that the
            // buttons below call.
            MenuManager mm = h.menu = canvas.AddComponent<MenuManager>();
            GunShopMenu gs = h.gunShop = canvas.AddComponent<GunShopMenu>();
            Transform menu = SceneBuilder.Obj("Menu", canvas.transform, true).transform;

            // Every MenuManager field is assigned before SceneBuilder.Activate, so the manager
            // finds them set when it wakes.
            mm.rm = h.resources;
            mm.click = SceneBuilder.Add<AudioSource>("Click", canvas.transform);
            mm.money = SceneBuilder.Text("Money", menu);
            mm.noAD = SceneBuilder.Obj("NoAD", menu, true);
            mm.noAD.AddComponent<CanvasGroup>();
            mm.panelADFree = SceneBuilder.Inactive(SceneBuilder.Obj("Panel AD Free", menu, true));
            mm.textAD = SceneBuilder.Text("Text AD", mm.panelADFree.transform);
            mm.watchBtn = SceneBuilder.Button("Watch", mm.panelADFree.transform, mm.FreeMoneyButton).gameObject;
            // Close only hides the ad panel and calls nothing on MenuManager.
            h.closeAd = SceneBuilder.Button("Close", mm.panelADFree.transform, () => mm.panelADFree.SetActive(false));
            mm.stopPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Stop Panel", canvas.transform, true));
            // The privacy panel is on screen when the menu opens; its buttons close it.
            mm.privacyPanel = SceneBuilder.Obj("Privacy Panel", canvas.transform, true);
            h.accept = SceneBuilder.Button("Accept", mm.privacyPanel.transform, mm.Accept);
            h.decline = SceneBuilder.Button("Decline", mm.privacyPanel.transform, mm.Renouncement);
            mm.clothes = clothes;
            mm.clothMaterial = SceneBuilder.Many<Material>(4, "Cloth Material ", null);
            mm.playerRender = body;
            mm.plrTr = player;
            mm.carTr = carTr;
            mm.offsetCar = new Vector3(0, 150, 0);
            mm.cars = cars;
            mm.carPanel = SceneBuilder.Inactive(SceneBuilder.Obj("Car Panel", menu, true));
            mm.lockImage = SceneBuilder.Add<Image>("Lock", mm.carPanel.transform).gameObject;
            mm.buyBtn = SceneBuilder.Button("Buy Car", mm.carPanel.transform, mm.BuyCar).gameObject;
            mm.carPrice = SceneBuilder.Text("Car Price", mm.carPanel.transform, "5000").gameObject;
            h.cars = new Button[CarCount];
            // Each pass copies i into its own id. A C# for loop shares one i across all passes, so
            // without the copy every lambda would read the final value and call TakeCar(6).
            for (int i = 0; i < CarCount; i++) { int id = i; h.cars[i] = SceneBuilder.Button("Take Car " + i, mm.carPanel.transform, () => mm.TakeCar(id)); }
            mm.tipsTarget = SceneBuilder.Add<RectTransform>("Tips Target", canvas.transform);
            mm.itemsTarget = SceneBuilder.Add<RectTransform>("Items Target", canvas.transform);
            SceneBuilder.Wire(mm);

            h.newGame = SceneBuilder.Button("New Game", menu, mm.NewGame);
            h.continueGame = SceneBuilder.Button("Continue", menu, mm.Continue);
            h.joystick = SceneBuilder.Add<SimpleJoystick>("Joystick", menu);
            h.openGunShop = SceneBuilder.Button("Gun Shop", menu, () => gs.OnOffGunShop(true));
            h.garage = SceneBuilder.Button("Garage", menu, mm.OpenCloseCarPanel);
            Transform outfits = SceneBuilder.Obj("Outfits", menu, true).transform;
            // The outfit count follows the four cloth materials, not the five cloth slots, so this
            // makes buttons "Outfit 0" to "Outfit 3", each bound to TakeCloth with its own copied
            // id.
            h.outfits = new Button[mm.clothMaterial.Length];
            for (int i = 0; i < h.outfits.Length; i++) { int id = i; h.outfits[i] = SceneBuilder.Button("Outfit " + i, outfits, () => mm.TakeCloth(id)); }
            h.freeMoney = SceneBuilder.Button("Free Money", menu, mm.CheckVideo);
            h.achievements = SceneBuilder.Button("Achievements", menu, mm.OpenAchiv);
            h.leaderboard = SceneBuilder.Button("Leaderboard", menu, mm.OpenLeadBoard);
            h.exit = SceneBuilder.Button("Exit", menu, mm.Exit);

            // The gun shop panel, and its 3D previews in the world.
            GameObject shopModels = SceneBuilder.Obj("Shop Models");
            shopModels.transform.position = new Vector3(20, 0, 0);
            h.rotateItemShop = shopModels.AddComponent<RotateItemShop>();
            // Shop fills gs by field name and hands back the buy button, the touchpad, the outfit
            // stick and the RotatePlayer through out parameters, straight into the handles.
            h.shopIconButtons = Shop(gs, canvas.transform, h.resources, mm.clothMaterial, shopModels.transform, out h.buy, out h.shopTouchpad, out h.shopStick, out h.rotatePlayer);
            gs.menu = menu.gameObject;
            // This needs gs.gunShop, which Shop has just set. If it ran before Shop, the parent
            // would be null.
            SceneBuilder.Button("Back", gs.gunShop.transform, () => gs.OnOffGunShop(false));
            SceneBuilder.Wire(gs);
            // The panel is kept here so it can be hidden once everything has woken up.
            GameObject shop = gs.gunShop;

            // Settings panel, sliders wired to their callbacks.
            SettingsMenu sm = h.settings = SceneBuilder.Add<SettingsMenu>("Settings", menu);
            sm.mixer = SceneBuilder.mixer;
            (sm.graph, sm.sens, sm.humTraf, sm.music, sm.SFX) = SceneBuilder.SettingsControls(sm.transform);
            // Each slider passes its new float value to the SettingsMenu method named on its line.
            // Dragging graph to 2, for example, calls GraphLevel(2).
            sm.graph.onValueChanged.AddListener(sm.GraphLevel);
            sm.sens.onValueChanged.AddListener(sm.TouchSensitivity);
            sm.humTraf.onValueChanged.AddListener(sm.TrafficPeople);
            sm.music.onValueChanged.AddListener(sm.MusicVolume);
            sm.SFX.onValueChanged.AddListener(sm.SFXVolume);


            // The shop panel is hidden only after this call; hiding it first would break the rule
            // given above Shop.
            SceneBuilder.Activate();
            shop.SetActive(false);
            return h;
        }

        // The gun shop panel as both shops (GunShopMenu in the menu, GunShop in the city) read it:
        // their fields have the same names. The panel is saved active so the shop's Awake finds its
        // scroll view; the scene's build hides it once awake. Returns the item buttons.
        public static CurrentButton[] Shop(MonoBehaviour gs, Transform canvas, ResourcesManager rm, Material[] clothMaterial, Transform models,
            out Button buy, out Touchpad touchpad, out SimpleJoystick stick, out RotatePlayer rotatePlayer)
        {
            // Fields and methods are looked up on the runtime type, so a GunShopMenu and a GunShop
            // both work if their members share these names.
            System.Type type = gs.GetType();
            // Type.GetField finds public fields only and gives null for a missing name, so a
            // misspelt field ends in a NullReferenceException here.
            void Set(string field, object value) { type.GetField(field).SetValue(gs, value); }
            T Get<T>(string field) { return (T)type.GetField(field).GetValue(gs); }
            // The method is looked up only when the button is clicked, with the arguments fixed
            // now. A missing name therefore fails on the click, not while the scene is built.
            UnityEngine.Events.UnityAction Call(string method, params object[] args) { return () => type.GetMethod(method).Invoke(gs, args); }

            GameObject shop = SceneBuilder.Obj("Gun Shop", canvas, true);
            Set("gunShop", shop);
            Animator mes = SceneBuilder.Add<Animator>("Message", shop.transform);
            mes.gameObject.AddComponent<Text>();
            // The message Animator carries its own Text on the same object.
            Set("mesShop", mes);
            Set("itemName", SceneBuilder.Text("Item Name", shop.transform));
            Set("money", SceneBuilder.Text("Money", shop.transform));
            GameObject panelItem = SceneBuilder.Obj("Panel Item", shop.transform, true);
            Set("panelItem", panelItem);
            ScrollRect scroll = SceneBuilder.Add<ScrollRect>("Scroll", panelItem.transform);
            Transform contents = SceneBuilder.Obj("Contents", scroll.transform, true).transform;
            GameObject[] tabs = new GameObject[ContentCount];
            // There are five tab roots, "Content 0" to "Content 4". Every item button below goes
            // into one of them.
            for (int i = 0; i < ContentCount; i++) tabs[i] = SceneBuilder.Obj("Content " + i, contents, true);
            // Clicking Buy calls the shop's own Buy method by name.
            GameObject buttonBuy = SceneBuilder.Button("Buy", shop.transform, Call("Buy")).gameObject;
            Set("buttonBuy", buttonBuy);
            buy = buttonBuy.GetComponent<Button>();
            GameObject panelInfo = SceneBuilder.Obj("Panel Info", shop.transform, true);
            Set("panelInfo", panelInfo);
            SceneBuilder.Text("Info", panelInfo.transform);
            Transform sliders = SceneBuilder.Obj("Sliders", panelInfo.transform, true).transform;
            Slider damage = SceneBuilder.Slider("Damage", sliders, 0, 1, 0), rate = SceneBuilder.Slider("Rate Of Fire", sliders, 0, 1, 0);
            Set("damageSlider", damage);
            Set("rateOfFireSlider", rate);
            Set("damageColor", SceneBuilder.Add<Image>("Damage Fill", damage.transform));
            Set("rofColor", SceneBuilder.Add<Image>("Rate Fill", rate.transform));
            // These are the three colours the stat bars use: green, yellow and red.
            Set("low", Color.green); Set("middle", Color.yellow); Set("high", Color.red);
            Set("donateShop", SceneBuilder.Obj("Donate Shop", shop.transform, true));
            // The store's own buttons: no listener here, there is no store.
            foreach (string b in new[] { "btn2K", "btn5K", "btn10K", "btn100K", "btnNoAD", "btnAll" })
                Set(b, SceneBuilder.Inactive(SceneBuilder.Button("Store " + b.Substring(3), shop.transform).gameObject));
            touchpad = SceneBuilder.Add<Touchpad>("Shop Touchpad", shop.transform);
            touchpad.HorizontalAxisName = "CNShopX";
            touchpad.VerticalAxisName = "CNShopY";

            // Items: weapons 0-12, stats 13-22 (17-22 sold only in the store), clothes 23-25; each
            // has its button in its tab, which opens it and moves the items icon onto itself.
            var icons = new List<CurrentButton>();
            // The button's first listener is the shop's OnItemShopClick(item.id). Current(false)
            // is added second, so it runs after the shop has handled the click.
            CurrentButton ItemButton(ItemShopSrpt item, int tab)
            {
                Button b = SceneBuilder.Button(item.name, tabs[tab].transform, Call("OnItemShopClick", item.id));
                CurrentButton cb = b.gameObject.AddComponent<CurrentButton>();
                b.onClick.AddListener(() => cb.Current(false));
                icons.Add(cb);
                return cb;
            }
            // This field is set only on a shop type that declares it. The shop gets a new list
            // filled from rm.all_weapons, separate from the array.
            if (type.GetField("scrpbWeapons") != null) Set("scrpbWeapons", new List<Weapon>(rm.all_weapons));
            // The four tables are read in step by shop slot i, and i also becomes the item id.
            // Slot 4, for example, sells weapon id 6 at 2200 with damage 0.2 and rate of fire
            // 0.75. All four tables need 13 entries.
            int[] weaponIds = { 1, 2, 3, 4, 6, 5, 11, 10, 15, 17, 19, 20, 18 };
            float[] costs = { 500, 900, 1500, 1800, 2200, 2500, 3500, 4000, 6000, 1000, 8000, 10000, 9000 };
            float[] dmg = { 0.2f, 0.4f, 0.15f, 0.18f, 0.2f, 0.6f, 0.35f, 0.3f, 1f, 0.9f, 0.3f, 0.5f, 1f };
            float[] rof = { 0.3f, 0.15f, 0.8f, 0.85f, 0.75f, 0.1f, 0.6f, 0.6f, 0.05f, 0.05f, 1f, 1f, 0.05f };
            for (int i = 0; i < weaponIds.Length; i++)
            {
                // Array.Find gives null when no weapon has that id, and weapon.name then throws.
                // rm.all_weapons must hold every id listed above.
                Weapon weapon = System.Array.Find(rm.all_weapons, x => x.id == weaponIds[i]);
                var w = Item<WeaponShopSrpt>(i, weapon.name, costs[i]);
                w.weaponID = weaponIds[i]; w.damage = dmg[i]; w.rof = rof[i];
                // Ammo costs a tenth of the gun: 2200 gives 220 per purchase of one magazine's
                // worth.
                w.amountAmmo = weapon.magazineAmmo; w.costAmmo = costs[i] / 10;
                Get<List<WeaponShopSrpt>>("weapons").Add(w);
                // Slots 0-8 go to tab 0 and slots 9-12 to tab 1.
                ItemButton(w, i < 9 ? 0 : 1);
            }
            string[] stats = { "Heal", "Armor", "Health Up", "Stamina Up", "2000 $", "5000 $", "10000 $", "100000 $", "No AD", "Unlock All" };
            float[] statCosts = { 300, 500, 1000, 1000, 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < stats.Length; i++)
            {
                var s = Item<StatsShopSrpt>(13 + i, stats[i], statCosts[i]);
                // Ids 13-16 (Heal to Stamina Up) go to tab 2. Ids 17-22, from "2000 $" to "Unlock
                // All", are real and go to tab 4.
                s.real = 13 + i >= 17;
                s.description = stats[i];
                Get<List<StatsShopSrpt>>("stats").Add(s);
                CurrentButton cb = ItemButton(s, s.real ? 4 : 2);
                // "No AD" is stats[8], so its id is 21. "Unlock All" is stats[9], id 22.
                if (s.id == 21) Set("noADItem", cb.gameObject);
                if (s.id == 22) Set("firstItem_g", cb.gameObject);
            }
            string[] outfits = { "Casual", "Sport", "Suit" };
            float[] outfitCosts = { 0, 3000, 6000 };
            for (int i = 0; i < outfits.Length; i++)
            {
                var c = Item<ClothShopSrpt>(23 + i, outfits[i], outfitCosts[i]);
                // Outfit i takes clothMaterial[i], so the array needs at least three entries;
                // Build passes four.
                c.cloth = clothMaterial[i];
                Get<List<ClothShopSrpt>>("clothes").Add(c);
                ItemButton(c, 3);
            }
            // Weapons are added first, so icons[0] is the button of item 0.
            Set("firstItem_a", icons[0].gameObject);

            // The tab buttons: each opens its tab and moves the tips icon onto itself.
            Transform tabButtons = SceneBuilder.Obj("Tabs", panelItem.transform, true).transform;
            for (int i = 0; i < ContentCount; i++)
            {
                // A tab button runs the shop's OnPanelItemsClick(i) first, then Current(true).
                Button b = SceneBuilder.Button("Tab " + i, tabButtons, Call("OnPanelItemsClick", i));
                CurrentButton cb = b.gameObject.AddComponent<CurrentButton>();
                b.onClick.AddListener(() => cb.Current(true));
                // The first tab button is firstTip_a and the last is firstTip_g.
                if (i == 0) Set("firstTip_a", cb.gameObject);
                if (i == ContentCount - 1) Set("firstTip_g", cb.gameObject);
            }

            // The 3D previews: a model per item id 0-22, the outfit preview last, turned by the
            // shop's own "Horizontal" stick beside it (the shop hides the scene's other one).
            var list = Get<List<GameObject>>("models");
            // Models are added in order, so each model's list index equals its item id, 0 to 22.
            // The outfit model, added after them, sits at index 23.
            for (int i = 0; i < 23; i++) list.Add(SceneBuilder.Obj("Model " + i, models));
            GameObject outfit = SceneBuilder.Obj("Outfit Model", models);
            SceneBuilder.Add<SkinnedMeshRenderer>("Body", outfit.transform);
            rotatePlayer = outfit.AddComponent<RotatePlayer>();
            // RotatePlayer's turn speed on the outfit model is set to 3.
            rotatePlayer.speedRotate = 3;
            // This stick lives inside the shop panel, so it is hidden and shown with the panel.
            stick = SceneBuilder.Add<SimpleJoystick>("Outfit Stick", shop.transform);
            list.Add(outfit);
            return icons.ToArray();
        }

        /// <summary>
        /// Each item is an in-memory ScriptableObject, with no asset behind it.
        /// </summary>
        static T Item<T>(int id, string name, float cost) where T : ItemShopSrpt
        {
            T item = ScriptableObject.CreateInstance<T>();
            item.id = id; item.name = name; item.cost = cost;
            return item;
        }

        // Five gift days, in the city's HUD (PlayerManager starts them).
        public static DailyGifts Gifts(Transform parent)
        {
            // The money amount for day d is money[d - 1], so day 1 pays 100 and day 5 pays 1000.
            DailyGifts g = SceneBuilder.Add<DailyGifts>("Daily Gifts", parent);
            g.panelGifts = SceneBuilder.Inactive(SceneBuilder.Obj("Panel Gifts", g.transform, true));
            int[] money = { 100, 200, 300, 500, 1000 };
            for (int d = 1; d <= 5; d++)
            {
                Transform day = SceneBuilder.Obj("Day " + d, g.panelGifts.transform, true).transform;
                // The big button and the Take button both call GiftBtn.
                Button big = SceneBuilder.Button("Day " + d + " Gift", day, g.GiftBtn);
                g.dayGifts.Add(new DailyGifts.DayGift
                {
                    day = d,
                    money = money[d - 1],
                    imageReceived = SceneBuilder.Add<Image>("Received", day).gameObject,
                    btnTake = SceneBuilder.Button("Take", day, g.GiftBtn).gameObject,
                    receivedText = SceneBuilder.Text("Received Text", day, "Received").gameObject,
                    btnBig = big,
                });
            }
            return g;
        }
    }
}
