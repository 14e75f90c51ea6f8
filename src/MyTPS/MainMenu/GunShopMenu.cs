/*
 * Runs the main-menu shop. Awake caches the category pages and info widgets and merges the weapon,
 * stats and cloth entries into one list. Init resets the view and opens a default category and
 * item. Clicks then go through OnPanelItems and OnItemShop, which set `currentItem` and configure
 * the preview model, info panel and buy or store buttons. Buy dispatches on `currentItem.id` to
 * grant weapons, stats, currency, ad removal or outfits, all stored in PlayerPrefs, so an item
 * must be selected before Buy runs. `curMoney` is the real balance and is saved at once, while
 * `uiMoney` only drives the animated counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using MyTPS.Shop;

namespace MyTPS.MainMenu
{
    public class GunShopMenu : MonoBehaviour
    {
        public GameObject gunShop, menu;
        public Animator mesShop;
        public Text itemName, money;
        public GameObject panelItem;
        private ScrollRect scrollItem;
        /// <summary>
        /// One page per category, taken in order from the children of the scroll rect's first
        /// child; a page's index is the id passed to OnPanelItems.
        /// </summary>
        private List<GameObject> itemContents;
        public GameObject buttonBuy;
        private Button buyInteractive;
        private Text gameMoneyText;
        /// <summary>
        /// Preview models are indexed by item id: OnItemShop shows `models[o]` only for the item
        /// whose id is `o`. The last entry is reused as the character model for every cloth item.
        /// </summary>
        public List<GameObject> models;
        public GameObject panelInfo;
        private GameObject info;
        private Text infoText;
        private GameObject sliders;
        public Slider damageSlider, rateOfFireSlider;
        public Image damageColor, rofColor;
        public Color low, middle, high;
        public GameObject donateShop;
        /// <summary>
        /// TakeWeapon searches this list by `Weapon.id` to find the magazine size and the ammo key
        /// to update.
        /// </summary>
        public List<Weapon> scrpbWeapons;
        [Space(5)]
        [Header("Buttons")]
        public GameObject btn2K;
        public GameObject btn5K;
        public GameObject btn10K;
        public GameObject btn100K, btnNoAD, btnAll, noADItem, firstTip_g, firstItem_g, firstTip_a, firstItem_a;

        [Space(5)]
        [Header("Shop Items")]
        public List<WeaponShopSrpt> weapons;
        public List<StatsShopSrpt> stats;
        public List<ClothShopSrpt> clothes;
        /// <summary>
        /// Holds weapons, then stats, then clothes, and is filled once in Awake. OnItemShop scans
        /// it by `id`, so ids are expected to be unique across the three lists.
        /// </summary>
        private List<ItemShopSrpt> allItems;
        private ItemShopSrpt currentItem;
        /// <summary>
        /// `curMoney` mirrors the saved "money" value and changes instantly. `uiMoney` is the
        /// number shown in the shop text, and TakeMoneyIE steps it toward `curMoney`.
        /// </summary>
        [HideInInspector]
        public int uiMoney, curMoney;
        /// <summary>
        /// Stays true while TakeMoneyIE runs, so TakeMoney never starts a second counter coroutine;
        /// the running one reads the new `curMoney` on every step.
        /// </summary>
        private bool cash;

        void Awake()
        {
            allItems = new List<ItemShopSrpt>();
            itemContents = new List<GameObject>();
            scrollItem = panelItem.GetComponentInChildren<ScrollRect>();
            // Only direct children of the scroll rect's first child become pages; deeper children
            // are not collected.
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

        public void Init()
        {
            currentItem = null;
            // Reloads the balance from PlayerPrefs and sets `uiMoney` equal to it, so opening the
            // shop shows the value with no counting animation.
            curMoney = PlayerPrefs.GetInt("money", 0);
            uiMoney = curMoney;
            money.text = uiMoney.ToString();
            itemName.text = string.Empty;
            panelItem.SetActive(false);
            buttonBuy.SetActive(false);            
            panelInfo.SetActive(false);
            OffBtns();
            // A "NOAD" value of 0 means ads are still on, so the offer to remove them is shown;
            // any other value hides it.
            if(PlayerPrefs.GetInt("NOAD", 0) == 0)
            {
                noADItem.SetActive(true);
            }
            else { noADItem.SetActive(false); }

                for (int i = 0; i < models.Count; i++)
                {
                    models[i].SetActive(false);
                }
            
            #region Проверка включения магазина доната
            // When an ads manager exists and its market is Donat, the shop opens on page 4 with
            // item 22 selected. Otherwise the donate shop is hidden and it opens on page 0 with
            // item 0.
            if (AdsManager.Instance && AdsManager.Instance.market == Market.Donat)
            {
                OnPanelItems(4);
                OnItemShop(22);
                MenuManager.inst.CurrentIcon(true, firstTip_g.transform);
                MenuManager.inst.CurrentIcon(false, firstItem_g.transform);
            }
            else
            {
                donateShop.SetActive(false);
                OnPanelItems(0);
                OnItemShop(0);
                MenuManager.inst.CurrentIcon(true, firstTip_a.transform);
                MenuManager.inst.CurrentIcon(false, firstItem_a.transform);
            }
            #endregion
        }

        public void OnPanelItemsClick(int id)
        {
            MenuManager.inst.Click();
            OnPanelItems(id);
        }

        /// <summary>
        /// Shows only page `id` and points the scroll rect at that page's RectTransform. An id with
        /// no matching page hides every page and leaves the scroll content unchanged.
        /// </summary>
        private void OnPanelItems(int id)
        {
            panelItem.SetActive(true);
            for (int i = 0; i < itemContents.Count; i++)
            {
                if(id == i)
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

        public void OnItemShopClick(int id)
        {
            MenuManager.inst.Click();
            OnItemShop(id);
        }

        private void OnItemShop(int id)
        {
            // All six store buttons are hidden first, so at most the one chosen further down shows
            // for the selected item.
            OffBtns();
            buttonBuy.SetActive(true);            
            panelInfo.SetActive(true);
           

            // The loop only breaks for cloth items, so the whole list is always scanned. If no
            // item has this id, `currentItem` keeps its previous value while the buy button and
            // info panel are still shown.
            for (int i = 0; i < allItems.Count; i++)
            {
                if(allItems[i].id == id)
                {
                    currentItem = allItems[i];
                    itemName.text = allItems[i].name;
                    #region Проверка на одежду
                    // Cloth items hide the info panel, show only the last model with the item's
                    // material, and set the buy label. They then break out before the model loop
                    // and the weapon and stats checks.
                    ClothShopSrpt pc = allItems[i] as ClothShopSrpt;
                    if(pc != null)
                    {
                        panelInfo.SetActive(false);
                        for (int o = 0; o < models.Count - 1; o++)
                        {
                            models[o].SetActive(false);
                        }
                        models[models.Count - 1].SetActive(true);
                        models[models.Count - 1].GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial = pc.cloth;

                        // Item 23 can always be put on. Items 24 and 25 show "Get changed" once
                        // their "Cloth1" or "Cloth2" owned flag is 1; otherwise they show the
                        // price and are enabled only when affordable.
                        if(pc.id == 23)
                        {
                            gameMoneyText.text = "Get changed";
                            buyInteractive.interactable = true;
                        }

                        if(pc.id == 24)
                        {
                            if(PlayerPrefs.GetInt("Cloth1", 0) == 1)
                            {
                                gameMoneyText.text = "Get changed";
                                buyInteractive.interactable = true;
                            }
                            else
                            {
                                gameMoneyText.text = pc.cost.ToString();
                                if (currentItem.cost <= curMoney)
                                {
                                    buyInteractive.interactable = true;
                                }
                                else
                                {
                                    buyInteractive.interactable = false;
                                }
                            }
                        }

                        if (pc.id == 25)
                        {
                            if (PlayerPrefs.GetInt("Cloth2", 0) == 1)
                            {
                                gameMoneyText.text = "Get changed";
                                buyInteractive.interactable = true;
                            }
                            else
                            {
                                gameMoneyText.text = pc.cost.ToString();
                                if (currentItem.cost <= curMoney)
                                {
                                    buyInteractive.interactable = true;
                                }
                                else
                                {
                                    buyInteractive.interactable = false;
                                }
                            }
                        }


                        break;
                    }
                    #endregion

                    // For example, selecting item 3 activates only `models[3]`. An id at or beyond
                    // `models.Count`, such as a stats item, hides every model.
                    for (int o = 0; o < models.Count; o++)
                    {
                        if(allItems[i].id == o)
                        {
                            models[o].SetActive(true); 
                        }
                        else
                        {
                            models[o].SetActive(false);
                        }
                    }

                    #region Проверка на оружие
                    WeaponShopSrpt ws = allItems[i] as WeaponShopSrpt;
                    if(ws != null)
                    {
                        info.SetActive(false);
                        sliders.SetActive(true);
                        damageSlider.value = ws.damage;
                        // A value of 0.2 or less uses the low colour, up to 0.7 the middle colour,
                        // and above that the high colour; for example, damage 0.5 is shown in the
                        // middle colour. The same bands apply to rate of fire below.
                        if(damageSlider.value <= 0.2)
                        {
                            damageColor.color = low;
                        }
                        else
                        {
                            if (damageSlider.value <= 0.7)
                            {
                                damageColor.color = middle;
                            }
                            else
                            {
                                damageColor.color = high;
                            }
                        }
                        rateOfFireSlider.value = ws.rof;
                        if (rateOfFireSlider.value <= 0.2)
                        {
                            rofColor.color = low;
                        }
                        else
                        {
                            if (rateOfFireSlider.value <= 0.7)
                            {
                                rofColor.color = middle;
                            }
                            else
                            {
                                rofColor.color = high;
                            }
                        }

                        // CheckMoney runs first so CheckWeapon can override it. An owned weapon
                        // always ends disabled with "Has already"; an unowned one shows its cost
                        // and keeps the affordability result.
                        CheckMoney();
                        CheckWeapon(ws, ws.weaponID);
                    }
                    #endregion

                    #region Проверка на характеристики
                    StatsShopSrpt ss = allItems[i] as StatsShopSrpt;
                    if(ss != null)
                    {
                        // Items with `real` false cost game money and use the shared buy button.
                        // Items with `real` true hide that button and show the matching store
                        // button for ids 17 to 22; other ids show none.
                        if (ss.real == false)
                        {
                            gameMoneyText.text = ss.cost.ToString();
                            // Проверка на количество денег при покупке аптечки или патронов
                            if (currentItem.cost <= curMoney)
                            {
                                buyInteractive.interactable = true;
                            }
                            else
                            {
                                buyInteractive.interactable = false;
                            }
                        }
                        else
                        {
                            // если покупать донатную валюту
                            buttonBuy.SetActive(false);
                            switch (ss.id)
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

                        // Every stats item shows its description in place of the weapon sliders.
                        info.SetActive(true);
                        infoText.text = ss.description;
                        sliders.SetActive(false);
                    }
                    #endregion
                }
            }
        }

        #region Check weapons and money
        /// <summary>
        /// Reads the same "Weap" + id flag that TakeWeapon writes. Buy passes the mapped weapon id
        /// here, not the shop id; for example, shop item 4 checks weapon 6.
        /// </summary>
        private void CheckWeapon(ItemShopSrpt ws, int id)
        {
            if (PlayerPrefs.GetInt("Weap"+id.ToString(), 0) == 1)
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
        /// The check is inclusive: an item costing 500 is buyable with exactly 500.
        /// </summary>
        private void CheckMoney()
        {
            if(currentItem.cost <= curMoney)
            {
                buyInteractive.interactable = true;
            }
            else
            {
                buyInteractive.interactable = false;
            }
        }
        #endregion

        /// <summary>
        /// Buy never checks the balance itself; only the button's interactable state set in
        /// OnItemShop and CheckMoney gates it. Cases that end in `return` skip the closing
        /// "Purchase Complete" message, while those that end in `break` reach it.
        /// </summary>
        public void Buy()
        {
            MenuManager.inst.Click();
            switch (currentItem.id)
            {
                #region Weapon Shop
                #region TPS & FPS
                // Each weapon case maps a shop id to a weapon id, for example shop 4 to weapon 6
                // and shop 6 to weapon 11. The argument 1 adds one magazine of ammo. The negated
                // cost is passed to TakeMoney to deduct it, and CheckWeapon then marks the item as
                // owned.
                case 0:
                    TakeWeapon(1, 1);
                    Analytics.CustomEvent("pistol");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 1);
                    break;
                case 1:
                    TakeWeapon(2, 1);
                    Analytics.CustomEvent("revolver");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 2);
                    break;
                case 2:
                    TakeWeapon(3, 1);
                    Analytics.CustomEvent("uzi");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 3);
                    break;
                case 3:
                    TakeWeapon(4, 1);
                    Analytics.CustomEvent("scorp");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 4);
                    break;
                case 4:
                    TakeWeapon(6, 1);
                    Analytics.CustomEvent("apc9");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 6);
                    break;
                case 5:
                    TakeWeapon(5, 1);
                    Analytics.CustomEvent("shotgun");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 5);
                    break;
                case 6:
                    TakeWeapon(11, 1);
                    Analytics.CustomEvent("ak47");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 11);
                    break;
                case 7:
                    TakeWeapon(10, 1);
                    Analytics.CustomEvent("m16");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 10);
                    break;
                case 8:
                    TakeWeapon(15, 1);
                    Analytics.CustomEvent("sniper");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 15);
                    break;
                #endregion
                #region TPS
                case 9:
                    TakeWeapon(17, 1);
                    Analytics.CustomEvent("granede");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 17);
                    break;
                case 10:
                    // With `isMagazine` false, 300 is added as raw rounds instead of being
                    // multiplied by the magazine size.
                    TakeWeapon(19, 300, false);
                    Analytics.CustomEvent("flame");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 19);
                    break;
                case 11:
                    TakeWeapon(20, 300, false);
                    Analytics.CustomEvent("minigun");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 20);
                    break;
                case 12:
                    // Adds three magazines instead of one.
                    TakeWeapon(18, 3);
                    Analytics.CustomEvent("rpg");
                    TakeMoney(-(int)currentItem.cost);
                    CheckWeapon(currentItem, 18);
                    break;
                #endregion
                #endregion

                #region Stats Shop
                // Refused when saved health already equals `healthMax`; both default to 100, so a
                // fresh save counts as full. Otherwise health is restored to `healthMax`.
                case 13:
                    if(PlayerPrefs.GetInt("health", 100) == PlayerPrefs.GetInt("healthMax", 100))
                    {
                        MessageShop(2);
                        return;
                    }               

                    Analytics.CustomEvent("heal");
                    PlayerPrefs.SetInt("health", PlayerPrefs.GetInt("healthMax", 100));
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();                    
                    break;
                case 14:
                    // Armor is treated as full only at exactly 50, and a purchase sets it to 50.
                    if (PlayerPrefs.GetInt("armor", 0) == 50)
                    {
                        MessageShop(2);
                        return;
                    }

                    Analytics.CustomEvent("armor");
                    PlayerPrefs.SetInt("armor", 50);
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();                 
                    break;
                case 15:
                    // Each purchase adds 10 to `healthMax`; once it is 200 or more the purchase is
                    // refused and the value is written back as 200. For example, 190 becomes 200,
                    // and the next attempt is refused.
                    if (PlayerPrefs.GetInt("healthMax", 100) >= 200)
                    {
                        PlayerPrefs.SetInt("healthMax", 200);
                        MessageShop(2);
                        return;
                    }

                    Analytics.CustomEvent("health_up");
                    PlayerPrefs.SetInt("healthMax", PlayerPrefs.GetInt("healthMax", 100) + 10);
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();                 
                    break;
                case 16:
                    // Stamina starts at 1 and grows by 0.1 per purchase; at 2 or more the purchase
                    // is refused and the value is written back as 2.
                    if (PlayerPrefs.GetFloat("stamina", 1f) >= 2f)
                    {
                        PlayerPrefs.SetFloat("stamina", 2f);
                        MessageShop(2);
                        return;
                    }

                    Analytics.CustomEvent("stamina_up");
                    PlayerPrefs.SetFloat("stamina", PlayerPrefs.GetFloat("stamina", 1f) + 0.1f);
                    TakeMoney(-(int)currentItem.cost);
                    CheckMoney();                    
                    break;
                #endregion

                #region Shop Donat
                // Items 17 to 20 add 2000, 5000, 10000 or 100000 to the balance through TakeMoney.
                // Each of them also turns ads off if they were still on, hiding both no-ad
                // buttons.
                case 17:
                    TakeMoney(2000);
                    if(PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        MenuManager.inst.noAD.SetActive(false);
                        noADItem.SetActive(false);
                    }      
                    break;
                case 18:
                    TakeMoney(5000);
                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        MenuManager.inst.noAD.SetActive(false);
                        noADItem.SetActive(false);
                    }            
                    break;
                case 19:
                    TakeMoney(10000);
                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        MenuManager.inst.noAD.SetActive(false);
                        noADItem.SetActive(false);
                    }
                    break;
                case 20:
                    TakeMoney(100000);
                    if (PlayerPrefs.GetInt("NOAD", 0) == 0)
                    {
                        PlayerPrefs.SetInt("NOAD", 1);
                        MenuManager.inst.noAD.SetActive(false);
                        noADItem.SetActive(false);
                    }              
                    break;
                // Refused when ads are already off. Otherwise it turns them off and starts Wait,
                // which reselects item 20 after this frame.
                case 21:
                    if(PlayerPrefs.GetInt("NOAD", 0) == 1)
                    {
                        MessageShop(2);
                        return;
                    }
                    PlayerPrefs.SetInt("NOAD", 1);
                    MenuManager.inst.noAD.SetActive(false);
                    noADItem.SetActive(false);
                    StartCoroutine(Wait());
                    
                    break;
                // The `true` argument makes UnlockAll add its money through TakeMoney, so
                // `curMoney` and the animated counter follow.
                case 22:
                    UnlockAll(true);
                    break;
                #endregion

                #region Cloth
                // "Cloth" stores the outfit being worn (0, 1 or 2), while "Cloth1" and "Cloth2"
                // mark ownership. Item 23 only switches back to outfit 0 and always returns, so
                // "Purchase Complete" never shows for it.
                case 23:
                    if(PlayerPrefs.GetInt("Cloth", 0) == 0)
                    {
                        MessageShop(4);
                        return;
                    }
                    MessageShop(3);
                    PlayerPrefs.SetInt("Cloth", 0);
                    return;
                // If the outfit is already owned, this only switches to it, or reports it is
                // already worn. Otherwise it charges the cost, marks the outfit owned and worn,
                // and relabels the button so the next press just changes into it.
                case 24:
                    if(PlayerPrefs.GetInt("Cloth1", 0) == 1)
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
                #endregion
                // An unmatched id changes nothing but still shows "Purchase Complete".
                default:
                    break;
            }
            MessageShop(0);
        }

        /// <summary>
        /// Weapon ids below 19 get ten magazines each, while 19 and 20 get 1998 raw rounds. It then
        /// maxes armor, health and stamina, turns ads off, marks both outfits owned without wearing
        /// them, sets the "GodMod" flag, adds 1,000,000 money and marks CarHave0 to CarHave5 owned.
        /// </summary>
        public void UnlockAll(bool shop)
        {
            int[] wps = { 1, 2, 3, 4, 5, 6, 10, 11, 15, 17, 18, 19, 20 };
            for (int i = 0; i < wps.Length; i++)
            {
                if (wps[i] < 19)
                {
                    TakeWeapon(wps[i], 10);
                }
                else { TakeWeapon(wps[i], 1998, false); }
            }

            PlayerPrefs.SetInt("armor", 50);
            PlayerPrefs.SetInt("healthMax", 200);
            PlayerPrefs.SetInt("health", 200);
            PlayerPrefs.SetFloat("stamina", 2f);
            if(PlayerPrefs.GetInt("NOAD", 0) == 0)
            {
                PlayerPrefs.SetInt("NOAD", 1);
                MenuManager.inst.noAD.SetActive(false);
                noADItem.SetActive(false);
            }

            PlayerPrefs.SetInt("Cloth1", 1);
            PlayerPrefs.SetInt("Cloth2", 1);

            PlayerPrefs.SetInt("GodMod", 1);

            // The `false` path writes the saved money and the menu label directly and leaves
            // `curMoney` and `uiMoney` unchanged; Init rereads the saved value later.
            if (shop)
            {
                TakeMoney(1000000);
            }
            else
            {
                int money = PlayerPrefs.GetInt("money", 0);
                money += 1000000;
                PlayerPrefs.SetInt("money", money);
                MenuManager.inst.money.text = money.ToString();
                MenuManager.inst.click.PlayOneShot(MenuManager.inst.coins);
            }
            for (int i = 0; i < 6; i++)
            {
                PlayerPrefs.SetInt("CarHave" + i.ToString(), 1);
            }
            // TakeCar is called with the menu's current car after the car flags are written.
            MenuManager menu = FindObjectOfType<MenuManager>();
            menu.TakeCar(menu.car);
        }

        /// <summary>
        /// A positive value adds money and a negative value spends it. The new balance is saved and
        /// shown on the menu label immediately, while the shop's own text catches up through
        /// TakeMoneyIE.
        /// </summary>
        public void TakeMoney(int value)
        {
            MenuManager.inst.click.PlayOneShot(MenuManager.inst.coins);
            curMoney += value;
            MenuManager.inst.money.text = curMoney.ToString();
            PlayerPrefs.SetInt("money", curMoney);
            if (!cash)
                StartCoroutine(TakeMoneyIE());
        }

        /// <summary>
        /// Steps `uiMoney` toward `curMoney` in shrinking amounts, so it always lands exactly on
        /// the target. For example, going from 0 to 2500 takes 1 step of +1000, 13 of +100, 18 of
        /// +10 and 20 of +1, which is 52 updates. Decreases have no 100000 step, so a large drop
        /// moves 10000 at a time. Waits use real time, so the counter still runs when the time
        /// scale is 0.
        /// </summary>
        IEnumerator TakeMoneyIE()
        {
            cash = true;
            while (uiMoney != curMoney)
            {
                if(uiMoney < curMoney)
                {
                    if (curMoney - uiMoney > 200000)
                    {
                        uiMoney += 100000;
                    }
                    else if (curMoney - uiMoney > 20000)
                    {
                        uiMoney += 10000;
                    }
                    else if (curMoney - uiMoney > 2000)
                    {
                        uiMoney += 1000;
                    }
                    else if (curMoney - uiMoney > 200)
                    {
                        uiMoney += 100;
                    }
                    else if (curMoney - uiMoney > 20)
                    {
                        uiMoney += 10;
                    }
                    else
                    {
                        uiMoney++;
                    }
                }
                else
                {
                    if(uiMoney - curMoney > 20000)
                    {
                        uiMoney -= 10000;
                    }
                    else if (uiMoney - curMoney > 2000)
                    {
                        uiMoney -= 1000;
                    }
                    else if (uiMoney - curMoney > 200)
                    {
                        uiMoney -= 100;
                    }
                    else if (uiMoney - curMoney > 20)
                    {
                        uiMoney -= 10;
                    }
                    else
                    {
                        uiMoney--;
                    }
                }
                money.text = uiMoney.ToString();
                yield return new WaitForSecondsRealtime(0.01f);
            }
            cash = false;
        }

        /// <summary>
        /// The message text lives on the same GameObject as the animator. An id outside 0 to 4
        /// keeps the previous text, but the "Purchase" state is still entered on layer 0 with zero
        /// transition time.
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
            }
            mesShop.CrossFade("Purchase", 0f, 0);
        }

        /// <summary>
        /// Init runs on both opening and closing, so the balance and selection are reset either
        /// way.
        /// </summary>
        public void OnOffGunShop(bool value)
        {
            Init();
            MenuManager.inst.Click();
            gunShop.SetActive(value);
            menu.SetActive(!value);
        }

        private void OffBtns()
        {
            btn2K.SetActive(false);
            btn5K.SetActive(false);
            btn10K.SetActive(false);
            btn100K.SetActive(false);
            btnNoAD.SetActive(false);
            btnAll.SetActive(false);
        }

        /// <summary>
        /// Waits until the end of the frame, then selects item 20 through the click path, which
        /// also plays the click sound.
        /// </summary>
        IEnumerator Wait()
        {
            yield return new WaitForEndOfFrame();
            OnItemShopClick(20);
        }

        /// <summary>
        /// Every `scrpbWeapons` entry whose id matches gets its "Ammo" + id total increased and its
        /// "Weap" + id flag set to 1. For example, a 30-round magazine bought 10 times adds 300
        /// rounds. If no entry matches, nothing is saved.
        /// </summary>
        public void TakeWeapon(int id, int magazine, bool isMagazine = true)
        {
            foreach (var ws in scrpbWeapons)
            {
                if(id == ws.id)
                {
                    int ammo = PlayerPrefs.GetInt("Ammo"+ws.id, 0);
                    if (isMagazine)
                    {
                        ammo += ws.magazineAmmo * magazine;
                    }
                    else
                    {
                        ammo += magazine;
                    }
                    PlayerPrefs.SetInt("Ammo"+ ws.id, ammo);
                    PlayerPrefs.SetInt("Weap"+ws.id, 1);
                }
            }
        }
    }
}
