/*
 * Runs an in-game shop screen that lists weapons, stat upgrades, paid bundles and outfits,
 * previews the selected one and carries out its purchase. Init resets the screen and preselects a
 * starting category and item. OnPanelItems switches the visible category page, and OnItemShop sets
 * currentItem, the 3D preview, the info panel and the buy button's label and state. Buy then
 * applies the effect of currentItem through PlayerManager and PlayerPrefs, shows a message and
 * saves. TakeMoney changes the player's money at once, while TakeMoneyIE counts this screen's
 * displayed total towards the new value over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MyTPS.Shop;
using UnityEngine.Analytics;

namespace MyTPS
{
    /// <summary>
    /// Awake must run before Init, because Init and OnItemShop read the lists and child references
    /// that Awake builds.
    /// </summary>
    public class GunShop : MonoBehaviour
    {
        /// <summary>
        /// Root object of the shop screen, shown or hidden by OnOffGunShop.
        /// </summary>
        public GameObject gunShop;

        /// <summary>
        /// Hidden while the shop is open and shown again when it closes, like canvasUI.
        /// </summary>
        public GameObject minimap;
        public GameObject canvasUI;
    
        /// <summary>
        /// Plays the feedback message; MessageShop writes the text into a Text component on this
        /// same object.
        /// </summary>
        public Animator mesShop;

        public Text itemName;
        public Text money;

        /// <summary>
        /// Holds the scroll view whose content object's children are the category pages.
        /// </summary>
        public GameObject panelItem;

        ScrollRect scrollItem;
        /// <summary>
        /// Category pages in child order, so a page's index is the id passed to OnPanelItems.
        /// </summary>
        List<GameObject> itemContents;

        public GameObject buttonBuy;
        Button buyInteractive;
        /// <summary>
        /// Label inside the buy button; it shows a price, "Has already" or "Get changed".
        /// </summary>
        Text gameMoneyText;

        /// <summary>
        /// Preview models; for weapons and stats, the model at index m is shown when the item id
        /// equals m, and the last entry is the outfit preview.
        /// </summary>
        public List<GameObject> models;

        public GameObject panelInfo;

        /// <summary>
        /// info is child 0 of panelInfo (description text) and sliders is child 1 (weapon stat
        /// bars).
        /// </summary>
        GameObject info, sliders;
        Text infoText;

        public Slider damageSlider;
        public Image damageColor;

        public Slider rateOfFireSlider;
        public Image rofColor;

        /// <summary>
        /// Slider tint bands: a value up to 0.2 uses low, up to 0.7 uses middle, above that high.
        /// </summary>
        public Color low;
        public Color middle;
        public Color high;

        public GameObject donateShop;
        [Space(5)]

        [Header("Buttons")]
        public GameObject btn2K;
        public GameObject btn5K;
        public GameObject btn10K;
        public GameObject btn100K;
        public GameObject btnNoAD;

        public GameObject btnAll;

        /// <summary>
        /// Shop entry for removing ads; it is visible only while the "NOAD" preference is 0.
        /// </summary>
        public GameObject noADItem;

        public GameObject firstTip_g;
        public GameObject firstItem_g;

        public GameObject firstTip_a;
        public GameObject firstItem_a;

        [Space(5)]
        [Header("Shop Items")]
        public List<WeaponShopSrpt> weapons;
        public List<StatsShopSrpt> stats;
        public List<ClothShopSrpt> clothes;

        /// <summary>
        /// Every item from weapons, stats and clothes in that order, searched by id in OnItemShop.
        /// </summary>
        List<ItemShopSrpt> allItems;
        /// <summary>
        /// Item that Buy acts on; set only when OnItemShop finds a matching id.
        /// </summary>
        ItemShopSrpt currentItem;

        [HideInInspector]
        public int uiMoney;

        /// <summary>
        /// Weapon buttons and weapon animation found by Init; ChangeWeaponSprite needs Init to have
        /// run first.
        /// </summary>
        WeaponUIButton[] wuibs;
        AnimationWeapon aw;
        /// <summary>
        /// Receives the out value of HaveWeapon in CheckWeapon.
        /// </summary>
        int ammoValue;
        /// <summary>
        /// True while TakeMoneyIE is running, so TakeMoney never starts a second counter.
        /// </summary>
        bool cash;

#region Init

        void Awake()
        {
            allItems = new List<ItemShopSrpt>();
            itemContents = new List<GameObject>();

            // The first child of the scroll rect's transform is taken as the parent of all
            // category pages.
            scrollItem = panelItem.GetComponentInChildren<ScrollRect>();
            for (int i = 0; i < scrollItem.transform.GetChild(0).childCount; i++)
            {
                itemContents.Add(scrollItem.transform.GetChild(0).GetChild(i).gameObject);
            }

            buyInteractive = buttonBuy.GetComponent<Button>();
            gameMoneyText = buttonBuy.GetComponentInChildren<Text>();

            info = panelInfo.transform.GetChild(0).gameObject;
            infoText = info.GetComponent<Text>();
            sliders = panelInfo.transform.GetChild(1).gameObject;

            for (int i = 0; i < weapons.Count; i++)
            {
                allItems.Add(weapons[i]);
            }

            for (int i = 0; i < stats.Count; i++)
            {
                allItems.Add(stats[i]);
            }

            for (int i = 0; i < clothes.Count; i++)
            {
                allItems.Add(clothes[i]);
            }
        }

        /// <summary>
        /// Resets the screen every time the shop is opened or closed, then preselects a start item
        /// according to the market.
        /// </summary>
        public void Init()
        {
            currentItem = null;

            money.text = PlayerManager.inst.money.ToString();
            // Setting the displayed value equal to the real money means no count animation plays
            // on opening.
            uiMoney = PlayerManager.inst.money;

            itemName.text = string.Empty;

            panelItem.SetActive(false);
            buttonBuy.SetActive(false);
            panelInfo.SetActive(false);

            // Hides all paid-bundle buttons; OnItemShop below shows the one that fits the chosen
            // item.
            OffBtns();

            if (PlayerPrefs.GetInt("NOAD", 0) == 0) noADItem.SetActive(true);
            else noADItem.SetActive(false);

            for (int i = 0; i < models.Count; i++)
            {
                models[i].SetActive(false);
            }

            // With AdsManager on the GooglePlay market, the shop opens on page 4 with item 22;
            // otherwise the donate shop is hidden and page 0 with item 0 is shown.
            if (AdsManager.Instance && AdsManager.Instance.market == Market.GooglePlay)
            {
                OnPanelItems(4);
                OnItemShop(22);

                GameManager.instance.CurrentIcon(true, firstTip_g.transform);
                GameManager.instance.CurrentIcon(false, firstItem_g.transform);
            }
            else
            {
                donateShop.SetActive(false);
                OnPanelItems(0);
                OnItemShop(0);

                GameManager.instance.CurrentIcon(true, firstTip_a.transform);
                GameManager.instance.CurrentIcon(false, firstItem_a.transform);
            }

            // The true argument also finds inactive children, so buttons on hidden pages are
            // collected too.
            wuibs = GetComponentsInChildren<WeaponUIButton>(true);
            aw = GetComponentInChildren<AnimationWeapon>(true);
        }
#endregion

#region Panel Items Selection

        /// <summary>
        /// UI entry point: plays a click sound, then switches category page.
        /// </summary>
        public void OnPanelItemsClick(int id)
        {
            AudioManager.inst.Click();
            OnPanelItems(id);
        }

        /// <summary>
        /// Makes exactly one page active and points the scroll view at it; an id outside the page
        /// range leaves every page hidden.
        /// </summary>
        void OnPanelItems(int id)
        {
            panelItem.SetActive(true);
            for (int i = 0; i < itemContents.Count; i++)
            {
                if (id == i)
                {
                    scrollItem.content = itemContents[id].GetComponent<RectTransform>();
                    itemContents[i].SetActive(true);
                }
                else
                {
                    itemContents[i].SetActive(false);
                }
            }
        }
#endregion

#region Items Selection

        /// <summary>
        /// UI entry point: plays a click sound, then selects the item with this id.
        /// </summary>
        public void OnItemShopClick(int id)
        {
            AudioManager.inst.Click();
            OnItemShop(id);
        }

        /// <summary>
        /// Selects the item whose id matches and sets up the preview, info panel and buy button for
        /// it; an unknown id leaves currentItem unchanged while the buy button and info panel are
        /// still shown.
        /// </summary>
        void OnItemShop(int id)
        {
            // Clearing the bundle buttons first ensures a button shown for an earlier item never
            // stays visible.
            OffBtns();

            buttonBuy.SetActive(true);
            panelInfo.SetActive(true);

            for (int i = 0; i < allItems.Count; i++)
            {
                if (allItems[i].id == id)
                {
                    currentItem = allItems[i];
                    itemName.text = allItems[i].name;

                    //ClothShopSrpt

                    ClothShopSrpt clothItem = allItems[i] as ClothShopSrpt;
                    // Outfits use only the last model, with the outfit's material applied, and
                    // hide the info panel; the method returns once the outfit is set up.
                    if (clothItem != null)
                    {
                        panelInfo.SetActive(false);
                        for (int m = 0; m < models.Count - 1; m++)
                        {
                            models[m].SetActive(false);
                        }

                        models[models.Count - 1].SetActive(true);
                        models[models.Count - 1].GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial = clothItem.cloth;

                        switch (clothItem.id)
                        {
                            // Item 23 is free to wear at any time; items 24 and 25 show "Get
                            // changed" once their "Cloth1" or "Cloth2" preference is 1, and
                            // otherwise show the price, enabled only if money covers it.
                            case 23:
                                gameMoneyText.text = "Get changed";
                                buyInteractive.interactable = true;
                                

                                break;
                            case 24:
                                if (PlayerPrefs.GetInt("Cloth1", 0) == 1)
                                {
                                    gameMoneyText.text = "Get changed";
                                    buyInteractive.interactable = true;
                                }
                                else
                                {
                                    gameMoneyText.text = clothItem.cost.ToString();
                                    if (currentItem.cost <= PlayerManager.inst.money)
                                    {
                                        buyInteractive.interactable = true;
                                    }
                                    else
                                    {
                                        buyInteractive.interactable = false;
                                    }
                                }
                                break;
                            case 25:
                                if (PlayerPrefs.GetInt("Cloth2", 0) == 1)
                                {
                                    gameMoneyText.text = "Get changed";
                                    buyInteractive.interactable = true;
                                }
                                else
                                {
                                    gameMoneyText.text = clothItem.cost.ToString();
                                    if (currentItem.cost <= PlayerManager.inst.money)
                                    {
                                        buyInteractive.interactable = true;
                                    }
                                    else
                                    {
                                        buyInteractive.interactable = false;
                                    }
                                }
                                break;
                        }
                        return;
                    }




                    // Shows the model whose index equals the item id; for an id beyond the list,
                    // every model is hidden.
                    for (int m = 0; m < models.Count; m++)
                    {
                        if (allItems[i].id == m)
                        {
                            models[m].SetActive(true);
                        }
                        else
                        {
                            models[m].SetActive(false);
                        }
                    }

                    //WeaponShopSrpt
                    WeaponShopSrpt wItem = allItems[i] as WeaponShopSrpt;
                    if (wItem != null)
                    {
                        info.SetActive(false);
                        sliders.SetActive(true);
                        // Example: a damage value of 0.5 is above 0.2 and not above 0.7, so the
                        // bar takes the middle colour.
                        damageSlider.value = wItem.damage;
                        if (damageSlider.value <= 0.2f) damageColor.color = low;
                        else if (damageSlider.value <= 0.7f) damageColor.color = middle;
                        else damageColor.color = high;
                        rateOfFireSlider.value = wItem.rof;
                        if (rateOfFireSlider.value <= 0.2f) rofColor.color = low;
                        else if (rateOfFireSlider.value <= 0.7f) rofColor.color = middle;
                        else rofColor.color = high;

                        // CheckMoney sets interactability first, so that CheckWeapon can then
                        // disable the button for a weapon already owned, whatever the money.
                        CheckMoney();
                        CheckWeapon(wItem, wItem.weaponID);
                    }

                    //StatsShopSrpt
                    StatsShopSrpt sItem = allItems[i] as StatsShopSrpt;
                    if (sItem != null)
                    {
                        // Items bought with game money behave like weapons; the others hide the
                        // buy button and show one of the bundle buttons chosen by item id 17 to
                        // 22.
                        if (!sItem.real)
                        {
                            gameMoneyText.text = sItem.cost.ToString();
                            if (currentItem.cost <= PlayerManager.inst.money)
                            {
                                buyInteractive.interactable = true;
                            }
                            else
                            {
                                buyInteractive.interactable = false;
                            }
                        } else
                        {
                            buttonBuy.SetActive(false);
                            switch (sItem.id)
                            {
                                case 17:
                                    btn2K.SetActive(true);
                                    break;
                                case 18:
                                    btn5K.SetActive(true);
                                    break;
                                case 19:
                                    btn10K.SetActive(true);
                                    break;
                                case 20:
                                    btn100K.SetActive(true);
                                    break;
                                case 21:
                                    btnNoAD.SetActive(true);
                                    break;
                                case 22:
                                    btnAll.SetActive(true);
                                    break;
                            }
                        }

                        // Stat items show the description text in place of the stat sliders.
                        info.SetActive(true);
                        infoText.text = sItem.description;
                        sliders.SetActive(false);
                    }
                }
            }
        }


#endregion

#region Function

        /// <summary>
        /// Shows "Has already" and disables the button when the player owns weapon id; otherwise it
        /// shows the price and leaves interactability as CheckMoney set it.
        /// </summary>
        void CheckWeapon (ItemShopSrpt ws, int id)
        {
            if (PlayerManager.inst.HaveWeapon(id, out ammoValue))
            {
                gameMoneyText.text = "Has already";
                buyInteractive.interactable = false;
            }
            else
            {
                gameMoneyText.text = ws.cost.ToString();
            }
        }

        /// <summary>
        /// The button is enabled when the cost is at or below current money; equal amounts can be
        /// spent.
        /// </summary>
        void CheckMoney()
        {
                if (currentItem.cost <= PlayerManager.inst.money)
                {
                    buyInteractive.interactable = true;
                }
                else
                {
                    buyInteractive.interactable = false;
                }
        }

        /// <summary>
        /// Passes the sprite of each WeaponUIButton with a matching weaponID to the weapon
        /// animation; if several match, the last one wins.
        /// </summary>
        void ChangeWeaponSprite(int id)
        {
            foreach (var wb in wuibs)
            {
                if(wb.weaponID == id)
                {
                    aw.SpriteWeapon(wb.sprite);
                }
            }
        }

        /// <summary>
        /// Applies currentItem, so OnItemShop must have set it. Branches that break fall through to
        /// the purchase message and a save, while branches that return early show only their own
        /// message and skip the save.
        /// </summary>
        public void Buy()
        {
            AudioManager.inst.Click();
            switch (currentItem.id)
            {
                // Each weapon branch maps the shop item id to a different weapon id (item 4 gives
                // weapon 6, item 5 gives weapon 5). It grants the weapon, updates the weapon
                // sprite, logs an analytics event and charges the cost as a negative amount. It
                // then refreshes the button to "Has already".
                case 0:
                    PlayerManager.inst.TakeWeapon(1, 1);
                    ChangeWeaponSprite(1);
                    Analytics.CustomEvent("pistol");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 1);
                    break;
                case 1:
                    PlayerManager.inst.TakeWeapon(2, 1);
                    ChangeWeaponSprite(2);
                    Analytics.CustomEvent("revolver");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 2);
                    break;
                case 2:
                    PlayerManager.inst.TakeWeapon(3, 1);
                    ChangeWeaponSprite(3);
                    Analytics.CustomEvent("uzi");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 3);
                    break;
                case 3:
                    PlayerManager.inst.TakeWeapon(4, 1);
                    ChangeWeaponSprite(4);
                    Analytics.CustomEvent("scorp");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 4);
                    break;
                case 4:
                    PlayerManager.inst.TakeWeapon(6, 1);
                    ChangeWeaponSprite(6);
                    Analytics.CustomEvent("apc9");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 6);
                    break;
                case 5:
                    PlayerManager.inst.TakeWeapon(5, 1);
                    ChangeWeaponSprite(5);
                    Analytics.CustomEvent("shotgun");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 5);
                    break;
                case 6:
                    PlayerManager.inst.TakeWeapon(11, 1);
                    ChangeWeaponSprite(11);
                    Analytics.CustomEvent("ak47");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 11);
                    break;
                case 7:
                    PlayerManager.inst.TakeWeapon(10, 1);
                    ChangeWeaponSprite(10);
                    Analytics.CustomEvent("m16");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 10);
                    break;
                case 8:
                    PlayerManager.inst.TakeWeapon(15, 1);
                    ChangeWeaponSprite(15);
                    Analytics.CustomEvent("sniper");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 15);
                    break;
                case 9:
                    PlayerManager.inst.TakeWeapon(17, 1);
                    ChangeWeaponSprite(17);
                    Analytics.CustomEvent("granede");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 17);

                    break;
                case 10:
                    // Unlike the other weapons, these two pass 300 and false to TakeWeapon.
                    PlayerManager.inst.TakeWeapon(19, 300, false);
                    ChangeWeaponSprite(19);
                    Analytics.CustomEvent("flame");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 19);
                    break;
                case 11:
                    PlayerManager.inst.TakeWeapon(20, 300, false);
                    ChangeWeaponSprite(20);
                    Analytics.CustomEvent("minigun");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 20);
                    break;
                case 12:
                    PlayerManager.inst.TakeWeapon(18, 3);
                    ChangeWeaponSprite(18);
                    Analytics.CustomEvent("rpg");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 18);
                    break;
                case 13:
                    // Healing is refused with "Maximized" when health is already full; otherwise
                    // TakeHeal(999) is given.
                    if (PlayerManager.inst.player.curHealth == PlayerManager.inst.player.maxHealth)
                    {
                        MessageShop(2);
                        return;
                    }
                    Analytics.CustomEvent("heal");
                    PlayerManager.inst.player.TakeHeal(999);
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();
                    break;
                case 14:
                    if (PlayerManager.inst.player.curArmor == PlayerManager.inst.player.maxArmor)
                    {
                        MessageShop(2);
                        return;
                    }
                    Analytics.CustomEvent("armor");
                    PlayerManager.inst.player.TakeArmor(999);
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();
                    break;
                case 15:
                    // Max health rises by 10 per purchase up to 200; from 100 that is ten
                    // purchases, and a value at or above 200 is set to exactly 200 with no charge.
                    if (PlayerManager.inst.player.maxHealth >= 200)
                    {
                        PlayerManager.inst.player.maxHealth = 200;
                        MessageShop(2);
                        return;
                    }
                    Analytics.CustomEvent("health_up");
                    PlayerManager.inst.player.maxHealth += 10;
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();
                    break;
                case 16:
                    // Sprint capacity is the slider's maxValue, raised by 0.1 per purchase up to
                    // 2.
                    if (PlayerManager.inst.sprintUI.sliderSp.maxValue >= 2f)
                    {
                        PlayerManager.inst.sprintUI.sliderSp.maxValue = 2f;
                        MessageShop(2);
                        return;
                    }
                    Analytics.CustomEvent("stamina_up");
                    PlayerManager.inst.sprintUI.sliderSp.maxValue += .1f;
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();
                    break;

                //donate
                case 17:
                    // Bundles 17 to 20 add money with a positive amount and also switch off ads if
                    // they are still on.
                    TakeMoney(2000);

                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        PlayerManager.inst.noAD = true;
                        noADItem.SetActive(false);
                    }
                    break;
                case 18:
                    TakeMoney(5000);

                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        PlayerManager.inst.noAD = true;
                        noADItem.SetActive(false);
                    }
                    break;
                case 19:
                    TakeMoney(10000);

                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        PlayerManager.inst.noAD = true;
                        noADItem.SetActive(false);
                    }
                    break;
                case 20:
                    TakeMoney(100000);

                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        PlayerManager.inst.noAD = true;
                        noADItem.SetActive(false);
                    }
                    break;
                case 21:
                    // Ad removal is refused once "NOAD" is 1. On success, Wait reselects item 20
                    // one frame later, so the removed ad item is no longer the selection.
                    if(PlayerPrefs.GetInt("NOAD", 0) == 1)
                    {
                        MessageShop(2);
                        return;
                    }
                    PlayerPrefs.SetInt("NOAD", 1);
                    PlayerManager.inst.noAD = true;
                    noADItem.SetActive(false);
                    StartCoroutine(Wait());
                    break;
                case 22:
                    // UnlockAll with true adds its money through TakeMoney; the save happens at
                    // the end of Buy.
                    UnlockAll(true);
                    break;

                //clothes
                case 23:
                    if (PlayerPrefs.GetInt("Cloth", 0) == 0)
                    {
                        MessageShop(4);
                        return;
                    }
                    MessageShop(3);
                    PlayerPrefs.SetInt("Cloth", 0);
                    return;
                case 24:
                    // Once owned, a second press only switches the worn outfit and returns without
                    // saving; the first press charges, records ownership, puts the outfit on and
                    // saves.
                    if (PlayerPrefs.GetInt("Cloth1", 0) == 1)
                    {
                        if (PlayerPrefs.GetInt("Cloth", 0) == 1)
                        {
                            MessageShop(4);
                            return;
                        }
                        MessageShop(3);
                        PlayerPrefs.SetInt("Cloth", 1);
                        return;
                    }
                    TakeMoney(-(int)currentItem.cost);

                    Analytics.CustomEvent("clothes_1");

                    PlayerPrefs.SetInt("Cloth1", 1);
                    PlayerPrefs.SetInt("Cloth", 1);

                    gameMoneyText.text = "Get changed";
                    break;
                case 25:
                    if (PlayerPrefs.GetInt("Cloth2", 0) == 1)
                    {
                        if (PlayerPrefs.GetInt("Cloth", 0) == 2)
                        {
                            MessageShop(4);
                            return;
                        }
                        MessageShop(3);
                        PlayerPrefs.SetInt("Cloth", 2);
                        return;
                    }
                    TakeMoney(-(int)currentItem.cost);

                    Analytics.CustomEvent("clothes_2");

                    PlayerPrefs.SetInt("Cloth2", 1);
                    PlayerPrefs.SetInt("Cloth", 2);

                    gameMoneyText.text = "Get changed";
                    break;
                default:
                    break;
            }
            // Every branch that breaks reaches this point, including the default branch for ids
            // not listed.
            MessageShop(0);
            
            PlayerManager.inst.Save(true);
        }

        /// <summary>
        /// Grants every weapon, maximum stats, ad removal, both outfits, god mode, a million money
        /// and six "CarHave" preferences. With shop set to false the money goes directly to
        /// PlayerManager and is saved here, since Buy's save is not reached.
        /// </summary>
        public void UnlockAll(bool shop)
        {
            int[] weaponID = { 1, 2, 3, 4, 5, 6, 10, 11, 15, 17, 18, 19, 20 };

            for (int i = 0; i < weaponID.Length; i++)
            {
                // Weapon ids below 19 receive 10 with true, while ids 19 and 20 receive 1998 with
                // false.
                if(weaponID[i] < 19)
                    PlayerManager.inst.TakeWeapon(weaponID[i], 10, true, false);
                else
                    PlayerManager.inst.TakeWeapon(weaponID[i], 1998, false, false);
            }

            PlayerManager.inst.player.TakeArmor(999);
            PlayerManager.inst.player.maxHealth = 200;
            PlayerManager.inst.player.TakeHeal(999);
            PlayerManager.inst.sprintUI.sliderSp.maxValue = 2f;

            if (PlayerPrefs.GetInt("NOAD", 0) == 0)
            {
                PlayerPrefs.SetInt("NOAD", 1);
                PlayerManager.inst.noAD = true;
                noADItem.SetActive(false);
            }

            PlayerPrefs.SetInt("Cloth1", 1);
            PlayerPrefs.SetInt("Cloth2", 1);

            PlayerPrefs.SetInt("GodMod", 1);
            PlayerManager.inst.player.godMod = true;

            if (shop) TakeMoney(1000000);
            else
            {
                PlayerManager.inst.TakeMoney(1000000);
                PlayerManager.inst.Save(true);
            }

            // Sets "CarHave0" to "CarHave5" to 1.
            for (int i = 0; i < 6; i++)
            {
                PlayerPrefs.SetInt("CarHave" + i.ToString(), 1);
            }
        }

		/// <summary>
		/// A negative value spends and a positive value adds. PlayerManager's money, its own
		/// uiMoney and its money text change at once, while this screen's figure is animated by
		/// TakeMoneyIE.
		/// </summary>
		public void TakeMoney(int value)
        {
            AudioManager.inst.ActionSound(PlayerManager.inst.clipMoney);
            PlayerManager.inst.money += value;
			PlayerManager.inst.uiMoney += value;

            PlayerManager.inst.moneyText.text = PlayerManager.inst.money.ToString();

            // While a counter is running, it reads PlayerManager.inst.money every step, so later
            // changes are picked up without a second coroutine.
            if(!cash)
                StartCoroutine(TakeMoneyIE());
        }

        /// <summary>
        /// Moves the displayed value towards the real money one step per wait, with the step size
        /// chosen from the remaining gap. Example: adding 1,000,000 takes 8 steps of 100,000, then
        /// 18 steps each of 10,000, 1,000, 100 and 10, then 20 steps of 1, which is 100 updates in
        /// all.
        /// </summary>
        IEnumerator TakeMoneyIE()
        {
            cash = true;
            while (uiMoney != PlayerManager.inst.money)
            {
                if (uiMoney < PlayerManager.inst.money)
                {
                    if (PlayerManager.inst.money - uiMoney > 200000)
                        uiMoney += 100000;
                    else if (PlayerManager.inst.money - uiMoney > 20000)
                        uiMoney += 10000;
                    else if (PlayerManager.inst.money - uiMoney > 2000)
                        uiMoney += 1000;
                    else if (PlayerManager.inst.money - uiMoney > 200)
                        uiMoney += 100;
                    else if (PlayerManager.inst.money - uiMoney > 20)
                        uiMoney += 10;
                    else
                        uiMoney += 1;
                }
                else
                {
                    // Counting down has no 100,000 step; spending 350 goes 350, 250, 150 by
                    // hundreds, then 13 steps of 10 down to a gap of 20, then 20 steps of 1.
                    if (uiMoney - PlayerManager.inst.money > 20000)
                        uiMoney -= 10000;
                    else if (uiMoney - PlayerManager.inst.money > 2000)
                        uiMoney -= 1000;
                    else if (uiMoney - PlayerManager.inst.money > 200)
                        uiMoney -= 100;
                    else if (uiMoney - PlayerManager.inst.money > 20)
                        uiMoney -= 10;
                    else
                        uiMoney -= 1;
                }

                money.text = uiMoney.ToString();

                // Real-time waits keep the count running even when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(.01f);
            }
            cash = false;
        }

        /// <summary>
        /// Sets the message for textID and replays the "Purchase" animation from its start on layer
        /// 0; an unknown id replays the animation with the previous text.
        /// </summary>
        public void MessageShop(int textID)
        {
            switch (textID)
            {
                case 0:
                    mesShop.GetComponent<Text>().text = "Purchase Complete";
                    break;

                case 1:
                    mesShop.GetComponent<Text>().text = "Max Ammo";
                    break;

                case 2:
                    mesShop.GetComponent<Text>().text = "Maximized";
                    break;

                case 3:
                    mesShop.GetComponent<Text>().text = "Changed";
                    break;

                case 4:
                    mesShop.GetComponent<Text>().text = "Already wearing";
                    break;

                default:
                    break;
            }

            mesShop.CrossFade("Purchase", 0f, 0);
        }


        /// <summary>
        /// Init runs on both opening and closing, so the screen always starts from the preselected
        /// item; the minimap and the main canvas are set to the opposite of the shop's visibility.
        /// </summary>
        public void OnOffGunShop(bool value)
        {
            Init();
            AudioManager.inst.Click();
            gunShop.SetActive(value);

            minimap.SetActive(!value);
            canvasUI.SetActive(!value);
        }
        #endregion

        /// <summary>
        /// Hides all paid-bundle buttons; OnItemShop calls it before it turns on the single
        /// matching one.
        /// </summary>
        void OffBtns()
        {
            btn2K.SetActive(false);
            btn5K.SetActive(false);
            btn10K.SetActive(false);
            btn100K.SetActive(false);
            btnAll.SetActive(false);
            btnNoAD.SetActive(false);
        }

        /// <summary>
        /// Waits until the end of the frame, then reselects item 20 with a click sound, after Buy
        /// has finished updating the screen.
        /// </summary>
        IEnumerator Wait()
        {
            yield return new WaitForEndOfFrame();
            OnItemShopClick(20);
        }
    }
}
