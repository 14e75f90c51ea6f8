/*
 * Drives the main menu scene the way a player would, through the handles that MenuScene.Build
 * returns. Each test seeds PlayerPrefs, calls Menu to load and settle the scene, clicks buttons or
 * moves sticks, and then checks the resulting UI state, scene index and saved prefs. Ints reads
 * several prefs at once, so the saved values are what most assertions compare. One test builds the
 * city scene instead, because the daily gift panel lives there.
 */
using System;
using System.Globalization;
using System.Linq;
using MyTPS.Example;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace MyTPS.Tests;

// The main menu scene, pressed as a player presses its buttons.
public class MenuTests : GameTest
{
    /// <summary>
    /// Reads each key in the given order; a key that was never set reads as 0, which is how the
    /// cleared save is checked.
    /// </summary>
    static int[] Ints(params string[] keys) => keys.Select(k => PlayerPrefs.GetInt(k)).ToArray();
    /// <summary>
    /// The buy button's child text carries either the price or the ownership state, for example
    /// "500", "Has already" or "Get changed".
    /// </summary>
    static string Label(MenuScene.Handles m) => m.buy.GetComponentInChildren<Text>().text;
    static string Message(MenuScene.Handles m) => m.gunShop.mesShop.GetComponent<Text>().text;

    /// <summary>
    /// The money is written before the scene loads so the menu can read it when it starts, and two
    /// frames run so start-up code finishes before the first click.
    /// </summary>
    static MenuScene.Handles Menu(int money = 0)
    {
        PlayerPrefs.SetInt("money", money);
        SceneManager.LoadScene(1);
        MenuScene.Handles m = MenuScene.Build();
        Engine.Run(2);
        return m;
    }

    [Fact]
    public void ContinueKeepsTheSaveAndNewGameResetsIt()
    {
        // Seeds an existing save: weapon 11 owned, car 2 owned, day 4.
        PlayerPrefs.SetInt("Weap11", 1); PlayerPrefs.SetInt("CarHave2", 1); PlayerPrefs.SetInt("Day", 4);
        Click(Menu(900).continueGame);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(new[] { 900, 1 }, Ints("money", "Weap11"));
        Click(Menu(900).newGame);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // A new game zeroes money and weapons, sets healthMax to 100 and Day from 4 back to 1, but
        // CarHave2 stays 1.
        Assert.Equal(new[] { 0, 0, 100, 1, 1 }, Ints("money", "Weap11", "healthMax", "Day", "CarHave2"));
    }

    [Fact]
    public void GarageSellsTheLockedCarFor5000()
    {
        // 4999 is one short of the car's 5000 price.
        var m = Menu(4999); var mm = m.menu;
        Click(m.garage);
        Click(m.cars[3]);
        Assert.True(mm.cars[3].activeSelf && !mm.cars[0].activeSelf && mm.lockImage.activeSelf && mm.buyBtn.activeSelf && mm.carPrice.activeSelf);
        Click(mm.buyBtn.transform);  // under 5000
        Assert.Equal(new[] { 4999, 0 }, Ints("money", "Car"));
        // The balance is changed only in prefs, so the buy button must read money at click time;
        // 7200 - 5000 leaves 2200.
        PlayerPrefs.SetInt("money", 7200);
        Click(mm.buyBtn.transform);
        Assert.Equal("2200", mm.money.text);
        Assert.False(mm.lockImage.activeSelf || mm.buyBtn.activeSelf || mm.carPrice.activeSelf);
        Assert.Equal(new[] { 2200, 3, 1 }, Ints("money", "Car", "CarHave3"));
    }

    [Fact]
    public void OutfitSwitchesClothesAndMaterial()
    {
        PlayerPrefs.SetInt("Cloth", 1);
        var m = Menu(); var mm = m.menu;
        // Cloth 1 shows the first two clothes, and the material index follows the cloth index.
        Assert.Equal(new[] { true, true, false, false, false }, mm.clothes.Select(c => c.activeSelf));
        Assert.Same(mm.clothMaterial[1], mm.playerRender.sharedMaterial);
        Click(m.outfits[2]);
        Assert.Equal(new[] { false, false, false, true, true }, mm.clothes.Select(c => c.activeSelf));
        Assert.Same(mm.clothMaterial[2], mm.playerRender.sharedMaterial);
        Assert.Equal(2, PlayerPrefs.GetInt("Cloth"));
    }

    [Fact]
    public void AdPanelPrivacySocialAndExit()
    {
        MenuScene.Handles m = null;
        foreach (bool accept in new[] { false, true })  // the privacy panel is on screen at every opening
        {
            // Each pass loads a fresh menu, so the last one is the menu that the rest of the test
            // uses.
            m = Menu(1200);
            Click(accept ? m.accept : m.decline);
            Assert.False(m.menu.privacyPanel.activeSelf);
        }
        var mm = m.menu;
        Click(m.freeMoney);
        Engine.Run(2);
        // With no ad ready, the watch button hides and the fallback text shows.
        Assert.True(mm.panelADFree.activeSelf && !mm.watchBtn.activeSelf);
        Assert.Equal("No video. Try again later.", mm.textAD.text);
        Click(m.closeAd);
        Assert.False(mm.panelADFree.activeSelf);
        Click(m.freeMoney);
        Engine.Run(2);
        mm.FreeMoney();  // the ad's reward, the panel open
        // 1200 + 250 = 1450 must agree in the menu, the shop text, both shop counters and the
        // prefs.
        Assert.All(new[] { mm.money.text, m.gunShop.money.text, m.gunShop.curMoney + "", m.gunShop.uiMoney + "", PlayerPrefs.GetInt("money") + "" }, t => Assert.Equal("1450", t));
        Assert.False(mm.panelADFree.activeSelf);
        Click(m.achievements); Click(m.leaderboard);
        // SocialInstance records its requests in click order.
        Assert.Equal(new[] { "ShowAchievements", "ShowLeaderboards" }, SocialInstance.Instance.requests);
        Click(m.exit);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GunShopShowsItemsAndSellsAWeapon()
    {
        var m = Menu(1000); var gs = m.gunShop;
        Click(m.openGunShop);
        Assert.True(gs.gunShop.activeSelf && !gs.menu.activeSelf && gs.models[0].activeSelf && !gs.models[1].activeSelf);
        // Opening the shop selects the pistol first, priced at 500.
        Assert.Equal(new[] { "Pistol", "500" }, new[] { gs.itemName.text, Label(m) });
        Assert.Equal(new[] { 0.2f, 0.3f }, new[] { gs.damageSlider.value, gs.rateOfFireSlider.value });
        Click(m.buy);
        // 1000 - 500 leaves 500, and the pistol comes with 12 rounds.
        Assert.Equal(new[] { 500, 1, 12 }, Ints("money", "Weap1", "Ammo1"));
        Assert.Equal(AnalyticsEvent.PISTOL, Analytics.events.Last().name);
        Assert.Equal(new[] { "Purchase Complete", "Has already" }, new[] { Message(m), Label(m) });
        Assert.False(m.buy.interactable);  // owned
        // The shop's money text counts down over about a second rather than jumping.
        Engine.RunFor(1);
        Assert.Equal("500", gs.money.text);  // the counter ran down
        gs.OnItemShopClick(17);  // a store item
        // A store item hides the normal buy button and shows the 2000 button with its price.
        Assert.True(!m.buy.gameObject.activeSelf && gs.btn2K.activeSelf);
        Assert.Equal("2000 $", gs.panelInfo.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void ShopCapsStatsAndKnowsOwnedClothes()
    {
        var m = Menu(26000); var gs = m.gunShop;
        Click(m.openGunShop);
        // Selects an item and then presses buy the given number of times; extra presses past a cap
        // only show "Maximized".
        void Buy(int id, int times) { gs.OnItemShopClick(id); for (int i = 0; i < times; i++) Click(m.buy); }
        Buy(13, 1);  // health is full
        Assert.Equal("Maximized", Message(m));
        Buy(14, 2); Buy(15, 11); Buy(16, 11);
        Assert.Equal("Maximized", Message(m));
        // The three upgrade runs cost 500, 10000 and 10000 in total: 26000 - 20500 = 5500.
        Assert.Equal(new[] { 50, 200, 26000 - 500 - 10000 - 10000 }, Ints("armor", "healthMax", "money"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("stamina"), 3);
        gs.OnItemShopClick(25);  // 6000
        // 6000 is more than the 5500 left, so buy is disabled.
        Assert.False(m.buy.interactable);
        Buy(24, 1);
        // Item 24 costs 3000 (5500 to 2500), marks Cloth1 as owned and wears it.
        Assert.Equal(new[] { 1, 1, 2500 }, Ints("Cloth1", "Cloth", "money"));
        Assert.Equal("Get changed", Label(m));
        Buy(24, 1);
        Assert.Equal("Already wearing", Message(m));
        // Changing to the other owned outfit sets Cloth to 0 and charges nothing.
        Buy(23, 1);
        Assert.Equal("Changed", Message(m));
        Assert.Equal(new[] { 0, 2500 }, Ints("Cloth", "money"));
    }

    [Fact]
    public void SettingsLoadFromAndSaveToPrefsAndMixer()
    {
        PlayerPrefs.SetFloat("Sens", 0.03f); PlayerPrefs.SetInt("TrP", 30); PlayerPrefs.SetInt("Graph", 1);
        PlayerPrefs.SetFloat("SFX", -20); PlayerPrefs.SetFloat("Music", -10);
        var s = Menu().settings;
        // Reads the exposed mixer parameters; "UI" has no slider of its own and follows SFX.
        float[] Mixer() { return new[] { "SFX", "UI", "Music" }.Select(k => { s.mixer.GetFloat(k, out float v); return v; }).ToArray(); }
        Assert.Equal(new[] { 0.03f, 30, 1, -20, -10 }, new[] { s.sens.value, s.humTraf.value, s.graph.value, s.SFX.value, s.music.value });
        // The UI group carries the SFX value of -20.
        Assert.Equal(new[] { -20f, -20, -10 }, Mixer());
        // Changing slider values alone must save the prefs, the mixer and the quality level, with
        // no separate save call.
        s.sens.value = 0.01f; s.humTraf.value = 10; s.graph.value = 2; s.SFX.value = -30; s.music.value = -40;
        Assert.Equal(new[] { 0.01f, -30, -40 }, new[] { "Sens", "SFX", "Music" }.Select(k => PlayerPrefs.GetFloat(k)));
        Assert.Equal(new[] { 10, 2 }, Ints("TrP", "Graph"));
        Assert.Equal(new[] { -30f, -30, -40 }, Mixer());
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void DailyGiftPaysOncePerDayAndWraps()
    {
        PlayerPrefs.SetInt("FirstPlay", 1); PlayerPrefs.SetInt("money", 1000); PlayerPrefs.SetInt("Day", 5);
        // The last gift is dated yesterday, written as a long date string in the current culture.
        PlayerPrefs.SetString("LastGiftDate", DateTime.Now.AddDays(-1).ToLongDateString());
        SceneBuilder.Add<SocialInstance>("Social");
        var city = CityScene.Build();
        Engine.Run(2);
        DailyGifts.DayGift day1 = city.gifts.dayGifts[0], day5 = city.gifts.dayGifts[4];
        // Day 5 is open for taking, while day 1 is marked as already received.
        Assert.True(city.gifts.panelGifts.activeSelf && day5.btnTake.activeSelf && day5.btnBig.interactable);
        Assert.True(day1.imageReceived.activeSelf && !day1.btnBig.interactable);
        CultureInfo device = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");  // claimed in Russian
        Click(day5.btnTake.transform);
        Assert.Equal(new[] { 2000, 1 }, Ints("money", "Day"));  // day 5 pays 1000, then day 1
        Assert.False(city.gifts.panelGifts.activeSelf);
        CultureInfo.CurrentCulture = device;  // the device's language changed back
        // Running the gift check again under the device culture must not reopen the panel, so the
        // date saved under ru-RU has to count as today.
        city.playerManager.MinimapIcons();  // the same day
        Assert.False(city.gifts.panelGifts.activeSelf || day1.btnTake.activeSelf);
    }

    [Fact]
    public void JoystickTurnsThePreviewsAndIconsFollowTheButtons()
    {
        var m = Menu(); var mm = m.menu;
        // Full right deflection on the menu stick.
        Push(m.joystick, 1, 0);
        Engine.Run(10);
        float turned = mm.plrTr.eulerAngles.y;
        Assert.InRange(turned, 10, 30);  // easing in to 3 a frame
        Assert.Equal(turned, m.rotatePlayer.transform.localEulerAngles.y, 3);
        Click(m.garage);  // the car turns, from 150
        Engine.Run(10);
        // In the garage the player preview stays still while the car preview turns.
        Assert.Equal(turned, mm.plrTr.eulerAngles.y, 3);
        Assert.InRange(mm.carTr.eulerAngles.y, 150 + 20, 150 + 30);
        m.joystick.OnPointerUp(null);
        // After release, 60 frames let the turn ease fully to a stop before the shop opens.
        Engine.Run(60);  // eased out
        Click(m.openGunShop);
        Transform tab = m.gunShop.panelItem.transform.Find("Tabs").GetChild(3);
        Click(tab);
        // Takes the first icon button whose parent is visible, that is, one in the opened tab.
        CurrentButton item = m.shopIconButtons.First(b => b.transform.parent.gameObject.activeSelf);
        Click(item);
        // The tip and item markers are reparented under the clicked tab and the clicked item.
        Assert.Equal(new[] { tab, item.transform }, new[] { mm.tipsTarget.parent, mm.itemsTarget.parent });
        Transform outfit = m.rotatePlayer.transform;
        float from = outfit.eulerAngles.y;
        Push(m.shopStick, 1, 0);  // the shop's own stick, beside the outfit model
        Engine.Run(10);
        Assert.InRange(outfit.eulerAngles.y - from, 10, 30);
        m.shopTouchpad.OnDrag(new PointerEventData(null) { delta = new Vector2(15, 0) });
        Engine.Frame();
        // A 15 px drag turns the shop item preview from 90 to 105 degrees within one frame.
        Assert.Equal(90 + 15, m.rotateItemShop.transform.eulerAngles.y, 3);
    }
}
