/*
 * Drives the city scene's interface the way a player would, then checks what it leaves behind.
 * Most tests build the city through City, which saves a money amount to PlayerPrefs first so the
 * scene starts with it. They then call handlers or Click controls, step the game with
 * Engine.Frame, Run or RunFor, and read texts, active flags, mixer levels, Time.timeScale and
 * saved PlayerPrefs. Objects a test adds with SceneBuilder.Add, such as AdsManager or
 * SocialInstance, are followed by SceneBuilder.Activate before the code that uses them runs. The
 * audio tests build only the AudioManager, through SceneBuilder.Audio.
 */
using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests
{
    // The city's gun shop (its exit trigger is in VehicleTests), settings, pause and map menu, audio, minimap and arrow.
    public class CityUiTests : GameTest
    {
        /// <summary>
        /// Counts only the minimap's direct children whose names end in Icon(Clone), which are the
        /// instantiated icons, so the map's other children are left out.
        /// </summary>
        static Transform[] Icons(Minimap map) { return map.transform.Cast<Transform>().Where(t => t.name.EndsWith("Icon(Clone)")).ToArray(); }
        // The icon of a tracked object: icons are made, and kept, in the order their objects are added.
        static Transform Icon(Minimap map, Transform obj) { return Icons(map)[map.objs.IndexOf(obj)]; }

        [Fact]
        public void MinimapIconsFollowTheirObjectsAndKeepToTheRim()
        {
            CityScene.Handles c = City(0);
            Minimap map = c.minimap;
            Vector3 p = c.player.transform.position;
            int scene = Icons(map).Length;  // the base's and the hidden cars'
            Transform zombie = c.zombiePool.TakeFromPool(PoolObjs.zombies, p + new Vector3(10, 1, 0), Quaternion.identity).transform;  // adds its own icon
            Transform car = c.Car().transform;
            car.position = p + new Vector3(100, 0, 0);
            c.missions.stopPlace.SetActive(true);  // adds itself: no icon for it
            // The same car is added twice with the number 4. The count checked below is scene + 2,
            // one icon for the zombie and one for the car, so a repeated AddObject makes no second
            // icon.
            Minimap.inst.AddObject(car, 4);
            Minimap.inst.AddObject(car, 4);
            Engine.Frame();
            // At 10 units away the zombie's icon is drawn right over it, at height -90. The car,
            // 100 units away, is too far and its icon is held at the rim, at height -80.
            Near(new Vector3(p.x + 10, -90, p.z), Icon(map, zombie).position);
            Near(new Vector3(p.x + 46, -80, p.z), Icon(map, car).position);  // pinned 46 from the player's indicator
            // The icon names tell the kinds apart: Enemy Icon for the pooled zombie, Car Icon for
            // the car.
            Assert.Equal((scene + 2, "Enemy Icon(Clone)", "Car Icon(Clone)"), (Icons(map).Length, Icon(map, zombie).name, Icon(map, car).name));

            Minimap.inst.ForBigMap(true);  // the big map draws every icon where it is, at scale 15
            // On the big map the car's icon is no longer pinned: it sits at its true offset of
            // 100, back at height -90.
            Near(new Vector3(p.x + 100, -90, p.z), Icon(map, car).position);
            Assert.Equal(new Vector3(15, 15, 1.2f), Icon(map, car).localScale);
            // Closing the big map must leave the player's indicator at scale 3.6 on x and y.
            Minimap.inst.ForBigMap(false);
            Assert.Equal(new Vector3(3.6f, 3.6f, 1.2f), map.playerIndicatorTransform.localScale);

            // With the stop place off, the zombie removed and the car moved 20 units along z into
            // range, one icon fewer remains (scene + 1). The car's icon is drawn over the car
            // again.
            c.missions.stopPlace.SetActive(false);
            Minimap.inst.RemoveObject(zombie);
            car.position = p + new Vector3(0, 0, 20);
            Engine.Frame();
            Assert.Equal(scene + 1, Icons(map).Length);
            Assert.DoesNotContain(Icons(map), t => t.name == "Enemy Icon(Clone)");
            Near(new Vector3(p.x, -90, p.z + 20), Icon(map, car).position);

            // RemoveAll drops the scene's own icons too, so none are left after the next frame.
            Minimap.inst.RemoveAll();
            Engine.Frame();
            Assert.Empty(Icons(map));
        }

        [Fact]
        public void TheArrowAboveThePlayerPointsToTheBaseAndTellsTheDistance()
        {
            CityScene.Handles c = City(0);
            NavigationArrow nav = c.arrow;
            // The player is moved before the arrow is turned on, and the meter text then gives the
            // distance to the base as a number followed by m.
            c.player.transform.position = new Vector3(-40, 0, -30);
            NavigationArrow.inst.RotateOnOff(c.baseTr, true);  // as a found car does
            Engine.Frame();
            Assert.Equal("30 m", nav.meter.GetComponent<Text>().text);  // from above the player's head
            Near(Vector3.forward, nav.arrow.forward, 0.1f);
            // Turning the arrow off with no target hides both the arrow and the meter by the next
            // frame.
            NavigationArrow.inst.RotateOnOff(null, false);
            Engine.Frame();
            Assert.False(nav.arrow.gameObject.activeSelf || nav.meter.activeSelf);
        }

        /// <summary>
        /// The shop's message line, where results such as Purchase Complete, Maximized or Changed
        /// appear.
        /// </summary>
        static string Said(GunShop shop) { return shop.mesShop.GetComponent<Text>().text; }
        /// <summary>
        /// The buy button's label, which shows either the price or the item's state, such as Has
        /// already or Get changed.
        /// </summary>
        static string BuyText(GunShop shop) { return shop.buttonBuy.GetComponentInChildren<Text>().text; }

        /// <summary>
        /// The money is saved before the scene is built, so the player manager starts with this
        /// amount, as the 5000 check in GunShopSellsAWeaponAndArmour shows.
        /// </summary>
        static CityScene.Handles City(int money)
        {
            PlayerPrefs.SetInt("money", money);
            return PlayerTests.City(1);
        }

        [Fact]
        public void GunShopSellsAWeaponAndArmour()
        {
            CityScene.Handles c = City(5000);
            GunShop shop = c.gunShop;
            // Opening the shop hides the minimap and the main canvas, and closing it at the end
            // brings both back.
            shop.OnOffGunShop(true);
            Assert.False(shop.minimap.activeSelf || shop.canvasUI.activeSelf);

            shop.OnPanelItemsClick(0);
            shop.OnItemShopClick(8);  // the sniper rifle costs more than the player has
            Assert.Equal("6000", BuyText(shop));
            // Buying with 5000 against a price of 6000 must change nothing.
            Click(shop.buttonBuy.transform);
            Assert.Equal(5000, c.playerManager.money);

            // The pistol costs 500, so 5000 becomes 4500 and shows at once on the money text. The
            // weapon joins the runtime weapons with id 1 and a full magazine.
            shop.OnItemShopClick(0);
            Assert.Equal("Pistol", shop.itemName.text);
            Assert.Equal(0.2f, shop.damageSlider.value);
            Assert.Equal("500", BuyText(shop));
            Click(shop.buttonBuy.transform);
            Assert.Equal(4500, c.playerManager.money);
            Assert.Equal("4500", c.playerManager.moneyText.text);
            Assert.Equal("Purchase Complete", Said(shop));
            Assert.Equal("Has already", BuyText(shop));
            RuntimeWeapon pistol = c.player.runtime.runtime_weapons.Single(w => w.w_actual.id == 1);
            Assert.Equal(pistol.w_actual.magazineAmmo, pistol.curAmmo);
            // The shop's own money label is read only after a second of game time has run.
            Engine.RunFor(1f);
            Assert.Equal("4500", shop.money.text);

            // On panel 2, item 14 is armour: buying it fills curArmor to maxArmor for another 500,
            // so 4500 becomes 4000, and that amount is written to PlayerPrefs.
            shop.OnPanelItemsClick(2);
            shop.OnItemShopClick(14);
            Assert.Equal("Armor", shop.panelInfo.GetComponentInChildren<Text>().text);
            Click(shop.buttonBuy.transform);
            Assert.Equal(c.player.maxArmor, c.player.curArmor);
            Assert.Equal(4000, c.playerManager.money);
            Assert.Equal(4000, PlayerPrefs.GetInt("money"));  // saved

            shop.OnOffGunShop(false);
            Assert.True(shop.minimap.activeSelf && shop.canvasUI.activeSelf);
        }

        [Fact]
        public void GunShopCapsUpgradesSwitchesClothesAndLeavesRealMoneyToTheStore()
        {
            CityScene.Handles c = City(20000);
            GunShop shop = c.gunShop;
            shop.OnOffGunShop(true);
            shop.OnPanelItemsClick(2);
            shop.OnItemShopClick(13);
            Click(shop.buttonBuy.transform);  // healing at full health is refused
            Assert.Equal("Maximized", Said(shop));
            Assert.Equal(20000, c.playerManager.money);
            // At 40 health the same healing goes through, back to 100, for 300 (20000 becomes
            // 19700).
            c.player.curHealth = 40;
            Click(shop.buttonBuy.transform);
            Assert.Equal(100, c.player.curHealth);
            Assert.Equal(19700, c.playerManager.money);

            // Item 15 raises max health. From 190 the first click reaches the cap of 200 for 1000
            // (19700 becomes 18700). The second click is refused with Maximized and costs nothing.
            c.player.maxHealth = 190;
            shop.OnItemShopClick(15);
            Click(shop.buttonBuy.transform);
            Click(shop.buttonBuy.transform);
            Assert.Equal(200, c.player.maxHealth);
            Assert.Equal("Maximized", Said(shop));
            Assert.Equal(18700, c.playerManager.money);

            // Panel 3 holds clothes. Item 24 costs 3000 (18700 becomes 15700), is worn at once and
            // is saved as Cloth 1, and buying it again only says Already wearing.
            shop.OnPanelItemsClick(3);
            shop.OnItemShopClick(24);
            Assert.Equal("3000", BuyText(shop));
            Click(shop.buttonBuy.transform);
            Assert.Equal(15700, c.playerManager.money);
            Assert.Equal("Get changed", BuyText(shop));
            Assert.Equal(1, PlayerPrefs.GetInt("Cloth"));
            Click(shop.buttonBuy.transform);
            Assert.Equal("Already wearing", Said(shop));
            // Item 23 is worn again at no cost here and saves Cloth 0. Switching back to 24 is
            // also free, so the money stays at 15700.
            shop.OnItemShopClick(23);
            Click(shop.buttonBuy.transform);
            Assert.Equal("Changed", Said(shop));
            Assert.Equal(0, PlayerPrefs.GetInt("Cloth"));
            shop.OnItemShopClick(24);
            Assert.Equal("Get changed", BuyText(shop));  // bought once, worn again for free
            Click(shop.buttonBuy.transform);
            Assert.Equal(1, PlayerPrefs.GetInt("Cloth"));
            Assert.Equal(15700, c.playerManager.money);

            // The real-money items show only their store buttons.
            shop.OnPanelItemsClick(4);
            // Item 18 is sold for real money, so the in-game buy button is hidden and only btn5K
            // shows.
            shop.OnItemShopClick(18);
            Assert.False(shop.buttonBuy.activeSelf);
            Assert.True(shop.btn5K.activeSelf);
            // The shop is reopened after an AdsManager set to Google Play has been activated. It
            // then picks Unlock All with only btnAll shown, and no money changes hands.
            SceneBuilder.Add<AdsManager>("Ads").market = Market.GooglePlay;
            SceneBuilder.Activate();
            shop.OnOffGunShop(true);  // on Google Play the shop opens on Unlock All
            Assert.Equal("Unlock All", shop.itemName.text);
            Assert.True(shop.btnAll.activeSelf);
            Assert.False(shop.buttonBuy.activeSelf || shop.btn5K.activeSelf);
            Assert.Equal(15700, c.playerManager.money);
        }

        [Fact]
        public void SettingsApplySavedValuesAndSaveOrCancelChanges()
        {
            // These values are saved before City builds the scene, and the checks below show them
            // applied at start. Sensitivity goes to rotateSpeed, TrP to maxZombie and Graph to the
            // quality level. SFX sets both the SFX and UI mixer groups, and Music, not saved here,
            // reads -5.
            PlayerPrefs.SetFloat("Sens", 0.03f);
            PlayerPrefs.SetInt("TrP", 12);
            PlayerPrefs.SetInt("Graph", 2);
            PlayerPrefs.SetFloat("SFX", -20);
            CityScene.Handles c = City(0);
            Settings set = c.settings;
            // The second MeshRenderer under the ground's parent stands for a building whose
            // shadows follow the graphics level: on at level 2, off at level 1.
            MeshRenderer building = c.ground.transform.parent.GetComponentsInChildren<MeshRenderer>()[1];
            Assert.Equal(0.03f, c.cameraHandler.rotateSpeed);
            Assert.Equal(12, c.gameManager.maxZombie);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.On, building.shadowCastingMode);
            Assert.True(set.mixer.GetFloat("SFX", out float sfx) && sfx == -20 && set.mixer.GetFloat("UI", out float ui) && ui == -20);
            Assert.True(set.mixer.GetFloat("Music", out float music) && music == -5);

            // Settings are opened from the map menu, which pauses the game. The sensitivity and
            // volume sliders apply and save as soon as they move.
            Click(c.map);
            Click(c.openSettings);
            set.sens.value = 0.01f;
            set.music.value = -30;
            set.SFX.value = -40;
            Assert.Equal(0.01f, c.cameraHandler.rotateSpeed);
            Assert.Equal(0.01f, PlayerPrefs.GetFloat("Sens"));
            Assert.True(set.mixer.GetFloat("Music", out music) && music == -30);
            Assert.True(set.mixer.GetFloat("UI", out ui) && ui == -40 && set.mixer.GetFloat("SFX", out sfx) && sfx == -80);  // muted in the pause menu
            // The traffic slider and the graphics dropdown are held until Save. Cancel puts them
            // back to the saved 12 and 2 and closes the panel.
            set.humTraf.value = 4;
            set.graph.value = 0;
            Assert.Equal(12, c.gameManager.maxZombie);  // nothing applies before Save
            Click(c.cancelSettings);
            Assert.False(set.settings.activeSelf);
            Assert.Equal(12f, set.humTraf.value);
            Assert.Equal(2, set.graph.value);

            Click(c.openSettings);
            set.humTraf.value = 8;
            set.graph.value = 1;
            c.gameManager.currentZombie = 10;
            // Save applies and stores the held values. maxZombie and TrP become 8, the quality
            // level becomes 1, and the building stops casting shadows.
            Click(c.saveSettings);
            Assert.Equal(8, c.gameManager.maxZombie);
            Assert.Equal(8, PlayerPrefs.GetInt("TrP"));
            Assert.True(c.gameManager.needDestroyBody);  // 10 zombies are more than 8
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, building.shadowCastingMode);
            Click(c.resume);  // the game's own sounds take the new volume
            Assert.True(set.mixer.GetFloat("SFX", out sfx) && sfx == -40);
        }

        [Fact]
        public void PauseMenuShowsTheMapPlaysTheMenuMusicAndLeavesForTheMainMenu()
        {
            CityScene.Handles c = City(700);
            GameMenu menu = c.gameMenu;
            AudioManager audio = AudioManager.inst;
            // The achievements and leaderboard buttons record their requests on this
            // SocialInstance.
            SceneBuilder.Add<SocialInstance>("Social");
            SceneBuilder.Activate();
            AudioClip track = audio.music.clip;
            // Opening the map menu stops time, shows the menu without the big camera, mutes SFX to
            // -80 and leaves the indicator at scale 3.6. It also logs one map_button event and
            // swaps the game music for the menu music, which starts almost silent.
            Click(c.map);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(menu.menu_UI.activeSelf);
            Assert.False(menu.bigCam.activeSelf);
            Assert.True(c.settings.mixer.GetFloat("SFX", out float sfx) && sfx == -80);
            Assert.Equal(new Vector3(3.6f, 3.6f, 1.2f), c.minimap.playerIndicatorTransform.localScale);
            Assert.Single(Analytics.events, e => e.name == "map_button");
            float at = audio.music.time;
            Assert.True(audio.menuMus.isPlaying && audio.menuMus.volume < 0.1f && !audio.music.isPlaying);
            // Even with the time scale at 0, this run is enough for the menu music to reach volume
            // 1.
            Engine.Run(50, 0.01f);
            Assert.Equal(1f, audio.menuMus.volume);  // faded in
            Assert.Same(track, audio.music.clip);  // the playlist holds while the menu plays

            Click(c.freeMoney);  // the free-money panel asks the network first; no video here
            Engine.Frame();
            Assert.True(menu.panelADFree.activeSelf);
            // With no video to offer, the panel says so and hides the watch button.
            Assert.Equal("No video. Try again later.", menu.textAD.text);
            Assert.False(menu.watchBtn.activeSelf);
            Click(c.closeFreeMoney);
            Assert.Equal(0f, Time.timeScale);  // the map menu still holds the pause
            Click(c.achievements);
            Click(c.leaderboard);
            // Each button makes one request, in the order clicked.
            Assert.Equal(new[] { "ShowAchievements", "ShowLeaderboards" }, SocialInstance.Instance.requests);
            // Resume restarts time, hides the menu and lifts the mute back to -5.
            Click(c.resume);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(menu.menu_UI.activeSelf);
            Assert.True(c.settings.mixer.GetFloat("SFX", out sfx) && sfx == -5);
            Assert.True(audio.music.isPlaying && audio.music.time == at && !audio.menuMus.isPlaying);  // the track goes on where it stopped

            Click(c.map);
            Click(c.freeMoney);
            Click(c.resume);  // before the check came back
            Engine.Frame();
            Assert.Equal(0f, Time.timeScale);  // the free-money panel pauses the game itself
            // With this order of clicks, closing the free-money panel is what restarts time, and
            // it hides the panel.
            Click(c.closeFreeMoney);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(menu.panelADFree.activeSelf);

            Click(c.map);
            // The exit panel shows the exit button, hides the main-menu button and is titled Exit.
            Click(c.exitGame);
            Assert.True(menu.exitPanel.activeSelf && menu.exitBtn.activeSelf);
            Assert.False(menu.menuBtn.activeSelf);
            Assert.Equal("Exit", menu.textExit.text);
            c.playerManager.money = 800;
            // Exiting saves the money as it is at that moment (800) and asks the application to
            // quit.
            Click(menu.exitBtn.transform);
            Assert.Equal(800, PlayerPrefs.GetInt("money"));
            Assert.True(Application.quitRequested);
            // The money is changed again so that the save made on leaving for the main menu can be
            // told apart from the one made on exit.
            c.playerManager.money = 900;
            Click(c.toMainMenu);  // saved, unpaused
            Assert.Equal(900, PlayerPrefs.GetInt("money"));
            Assert.Equal(1f, Time.timeScale);
            // Leaving for the main menu loads the scene with build index 1.
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void AnAdAfterDeathReleasesTheHeldControls()
        {
            CityScene.Handles c = City(300);
            AdsManager ads = SceneBuilder.Add<AdsManager>("Ads");
            SceneBuilder.Activate();
            // The fire control is held down through its own pointer handler, and a
            // PointerEventData with no event system is enough for it.
            c.fire.OnPointerDown(new PointerEventData(null));
            Assert.True(CnControls.CnInputManager.GetButton("Fire"));
            // A 500-damage explosion kills the player. After 3.5 s exactly one ad, for
            // Location.Death, has been shown.
            c.player.ExplosionHit(500, false);
            Engine.RunFor(3.5f);
            Assert.Equal(new[] { Location.Death }, ads.shownAds);
            Assert.False(CnControls.CnInputManager.GetButton("Fire"));  // the fire button let go before the ad
        }

        [Fact]
        public void PlaylistMovesOnAndWrapsRound()
        {
            PlayerPrefs.SetInt("Mus", 1);
            AudioManager audio = SceneBuilder.Audio();
            SceneBuilder.Activate();

            Engine.Frame();
            Assert.Same(audio.musicClips[2], audio.music.clip);  // the track after the one remembered
            Assert.True(audio.music.isPlaying);
            Assert.Equal(2, PlayerPrefs.GetInt("Mus"));
            // Within 1.05 s, in steps of 0.05 s, the track ends and play moves from index 2 to 0.
            // So 2 is the last clip, and Mus is saved as 0.
            Engine.RunFor(1.05f, 0.05f);
            Assert.Same(audio.musicClips[0], audio.music.clip);  // wrapped round
            Assert.Equal(0, PlayerPrefs.GetInt("Mus"));
        }

        [Fact]
        public void SoundsGoToTheirSourcesAndAPlacedSoundEnds()
        {
            AudioManager audio = SceneBuilder.Audio();
            SceneBuilder.Activate();
            // Click and PoliceTalk play one-shots on the action source: clicks[0], and policeRadio
            // at the index given.
            AudioManager.inst.Click();
            Assert.Same(audio.clicks[0], audio.action.lastOneShot);
            AudioManager.inst.PoliceTalk(1);
            Assert.Same(audio.policeRadio[1], audio.action.lastOneShot);
            // TextAudio starts and stops the text source.
            AudioManager.inst.TextAudio(true);
            Assert.True(audio.text.isPlaying);
            AudioManager.inst.TextAudio(false);
            Assert.False(audio.text.isPlaying);
            // The siren has played for 0.5 s when it is asked for again. A time of at least 0.45
            // shows it kept playing instead of starting over.
            AudioManager.inst.SirenSound(true);
            Engine.RunFor(0.5f, 0.05f);
            AudioManager.inst.SirenSound(true);  // a siren already on is not restarted
            Assert.True(audio.policeSiren.isPlaying && audio.policeSiren.time >= 0.45f);
            AudioManager.inst.SirenSound(false);
            Assert.False(audio.policeSiren.isPlaying);

            // 22050 samples at 44100 Hz last 0.5 s. After 0.55 s the source placed at (3, 0, 4)
            // has been destroyed, which Unity's == null comparison reports.
            AudioClip crash = AudioClip.Create("crash", 22050, 1, 44100, false);
            AudioManager.inst.InstSource(crash, new Vector3(3, 0, 4));
            AudioSource placed = Object.FindObjectsOfType<AudioSource>().Single(s => s.transform.position == new Vector3(3, 0, 4));
            Assert.True(placed.isPlaying);
            Engine.RunFor(0.55f, 0.05f);
            Assert.True(placed == null);
        }
    }
}
