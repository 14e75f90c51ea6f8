/*
 * Drives the main menu: on load it restores the saved money, car and outfit from PlayerPrefs, and
 * its public methods, called from UI buttons, change those same keys while updating the on-screen
 * text and objects. Cars and outfits are shown by toggling objects and swapping the player's
 * material. TakeCar and BuyCar share the car field, so a purchase applies to the car last shown.
 * Free money runs in stages: CheckVideo opens the ad panel, FreeMoneyButton shows the ad, and
 * FreeMoney adds the reward. Each frame a horizontal input axis turns either the shown car or the
 * player model, depending on whether the car panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyTPS.MainMenu
{
  public class MenuManager : MonoBehaviour
  {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code can reach the live menu without
    /// searching for it.
    /// </summary>
    public static MenuManager inst;
    public AudioSource click;
    public ResourcesManager rm;
    public Text money;
    public GameObject panelADFree;
    public Text textAD;
    public GameObject watchBtn;
    public AudioClip coins;
    public GameObject[] clothes;
    public Material[] clothMaterial;
    public SkinnedMeshRenderer playerRender;
    public GameObject noAD;
    public GameObject stopPanel;
    public GameObject privacyPanel;
    public RectTransform tipsTarget;
    public RectTransform itemsTarget;
    [Space(5f)]
    [Header("Camera Move")]
    public Transform carTr;
    public Transform plrTr;
    public Vector3 offsetCar;
    /// <summary>
    /// Raw input for this frame, clamped to -1..1 and zero inside the 0.1 dead zone; mRotate eases
    /// toward it.
    /// </summary>
    private float rotate;
    private float mRotate;
    [Space(5f)]
    [Header("Cars")]
    public System.Collections.Generic.List<GameObject> cars;
    public GameObject carPanel;
    public GameObject lockImage;
    public GameObject buyBtn;
    public GameObject carPrice;
    [HideInInspector]
    public int car;
    /// <summary>
    /// True while a connection check is running, so repeated presses don't start a second
    /// coroutine.
    /// </summary>
    private bool check;
    /// <summary>
    /// True while the car panel is open; Update then turns carTr instead of plrTr.
    /// </summary>
    private bool onCar;

    private void OnDestroy() => MenuManager.inst = null;

    private void Awake()
    {
      MenuManager.inst = this;
      // Car 0 is marked owned on every launch, so the default value of "Car" always names an owned
      // car.
      PlayerPrefs.SetInt("CarHave0", 1);
      // The no-ads button shows only when no-ads hasn't been bought, an ads manager exists and it
      // reports one particular market.
      if (PlayerPrefs.GetInt("NOAD", 0) == 0 && (bool) (Object) AdsManager.Instance && AdsManager.Instance.market == Market.GooglePlay)
        this.noAD.SetActive(true);
      else
        this.noAD.SetActive(false);
      this.money.text = PlayerPrefs.GetInt("money", 0).ToString();
      this.car = PlayerPrefs.GetInt("Car", 0);
      // TakeCar also refreshes the lock, buy button and price for the restored car.
      this.TakeCar(this.car);
      // Same outfit table as TakeCloth, applied without saving or a click; an id outside 0–3
      // leaves the objects as the scene set them.
      switch (PlayerPrefs.GetInt("Cloth", 0))
      {
        case 0:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(false);
          this.clothes[2].SetActive(true);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(false);
          this.playerRender.sharedMaterial = this.clothMaterial[0];
          break;
        case 1:
          this.clothes[0].SetActive(true);
          this.clothes[1].SetActive(true);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(false);
          this.playerRender.sharedMaterial = this.clothMaterial[1];
          break;
        case 2:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(false);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(true);
          this.clothes[4].SetActive(true);
          this.playerRender.sharedMaterial = this.clothMaterial[2];
          break;
        case 3:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(true);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(true);
          this.playerRender.sharedMaterial = this.clothMaterial[3];
          break;
      }
    }

    public void Click() => this.click.Play();

    public void NewGame()
    {
      // Resets every progress key to its starting value before loading the game scene, so a later
      // Continue starts from this state.
      PlayerPrefs.SetInt("FirstPlay", 0);
      PlayerPrefs.SetInt("healthMax", 100);
      PlayerPrefs.SetInt("health", 100);
      PlayerPrefs.SetInt("armor", 0);
      PlayerPrefs.SetFloat("stamina", 1f);
      PlayerPrefs.SetInt("money", 0);
      PlayerPrefs.SetInt("GodMod", 0);
      for (int index = 0; index < this.rm.all_weapons.Length; ++index)
      {
        // Weapon id 0 is skipped, so its ownership and ammo keys keep whatever they held.
        if (this.rm.all_weapons[index].id != 0)
        {
          PlayerPrefs.SetInt("Weap" + this.rm.all_weapons[index].id.ToString(), 0);
          PlayerPrefs.SetInt("Ammo" + this.rm.all_weapons[index].id.ToString(), 0);
        }
      }
      PlayerPrefs.SetInt("SaveID", -1);
      PlayerPrefs.SetInt("Cloth", 0);
      PlayerPrefs.SetInt("Cloth1", 0);
      PlayerPrefs.SetInt("Cloth2", 0);
      // Three slots each of cash and destroy records are cleared, stored as the string "0".
      for (int index = 0; index < 3; ++index)
      {
        PlayerPrefs.SetString("LastCash" + index.ToString(), "0");
        PlayerPrefs.SetString("Destroy" + index.ToString(), "0");
      }
      PlayerPrefs.SetInt("Day", 1);
      PlayerPrefs.SetString("LastGiftDate", string.Empty);
      // Scene index 2 is the same scene that Continue loads.
      LoadingManager.LoadScene(2);
    }

    public void Continue()
    {
      this.Click();
      LoadingManager.LoadScene(2);
    }

    public void CheckVideo()
    {
      if (this.check)
        return;
      // The coroutine runs up to its first yield before the flag is set, so a second press while
      // the request is pending returns early.
      this.StartCoroutine(this.CheckInternetConnection());
      this.check = true;
    }

    private System.Collections.IEnumerator CheckInternetConnection()
    {
      WWW www = new WWW("http://google.com");
      yield return www;
      bool er;
      // Any request error counts as offline, and the panel then says no video without asking the
      // ads manager.
      if (www.error != null)
        er = true;
      else
        er = false;
      this.Click();
      if (!er && AdsManager.Instance && AdsManager.Instance.CheckVideo())
      {
        this.textAD.text = "Watch AD\nfor money!";
        this.watchBtn.SetActive(true);
      }
      else
      {
        this.textAD.text = "No video. Try again later.";
        this.watchBtn.SetActive(false);
      }
      // The panel opens in both cases; clearing check lets the player try again.
      this.panelADFree.SetActive(true);
      this.check = false;
    }

    public void FreeMoneyButton()
    {
      this.Click();
      this.stopPanel.SetActive(true);
      AdsManager.Instance.ShowAdsReward();
    }

    public void FreeMoney()
    {
      this.click.PlayOneShot(this.coins);
      // Adds 250 to the saved money and pushes the total to the gun shop as well, e.g. 1000
      // becomes 1250 in PlayerPrefs, in both texts and in both gun shop counters. A GunShopMenu
      // must exist in the scene for the next three lines.
      int curMoney = PlayerPrefs.GetInt("money", 0) + 250;
      PlayerPrefs.SetInt("money", curMoney);
      this.money.text = curMoney.ToString();
      Object.FindObjectOfType<GunShopMenu>().curMoney = curMoney;
      Object.FindObjectOfType<GunShopMenu>().uiMoney = curMoney;
      Object.FindObjectOfType<GunShopMenu>().money.text = curMoney.ToString();
      this.panelADFree.SetActive(false);
    }

    public void TakeMoney()
    {
      // Adds 100000 to the saved money and shows it; unlike FreeMoney, this leaves the gun shop's
      // counters unchanged.
      int int32 = PlayerPrefs.GetInt("money", 0);
      int num = int32 + 100000;
      PlayerPrefs.SetInt("money", num);
      this.money.text = num.ToString();
    }

    public void NoAD()
    {
      PlayerPrefs.SetInt("NOAD", 1);
      // The button is hidden through its CanvasGroup, so it stays active but is invisible and
      // ignores clicks; the AdsPeriodically on this object gets its noad flag set.
      CanvasGroup component = this.noAD.GetComponent<CanvasGroup>();
      component.alpha = 0.0f;
      component.interactable = false;
      component.blocksRaycasts = false;
      this.GetComponent<AdsPeriodically>().noad = true;
    }

    public void Exit()
    {
      this.Click();
      Application.Quit();
    }

    /// <summary>
    /// Moves the tips or items marker under tr. Zeroing both offsets makes its rect equal its
    /// anchors in the new parent, and the scale is reset to one.
    /// </summary>
    public void CurrentIcon(bool tips, Transform tr)
    {
      if (tips)
      {
        this.tipsTarget.transform.parent = tr;
        this.tipsTarget.offsetMax = Vector2.zero;
        this.tipsTarget.offsetMin = Vector2.zero;
        this.tipsTarget.localScale = Vector3.one;
      }
      else
      {
        this.itemsTarget.transform.parent = tr;
        this.itemsTarget.offsetMax = Vector2.zero;
        this.itemsTarget.offsetMin = Vector2.zero;
        this.itemsTarget.localScale = Vector3.one;
      }
    }

    public void OpenAchiv()
    {
      this.Click();
      if (!SocialInstance.Instance)
        return;
      SocialInstance.Instance.ShowAchievements();
    }

    public void OpenLeadBoard()
    {
      this.Click();
      if (!SocialInstance.Instance)
        return;
      SocialInstance.Instance.ShowLeaderboards();
    }

    public void Accept()
    {
      // Only one market records consent under "GDPR"; otherwise accepting just closes the panel,
      // the same as Renouncement.
      if (AdsManager.Instance.market == Market.Amazon)
        PlayerPrefs.SetInt("GDPR", 1);
      this.privacyPanel.SetActive(false);
      this.Click();
    }

    public void Renouncement()
    {
      this.privacyPanel.SetActive(false);
      this.Click();
    }

    /// <summary>
    /// Shows only the chosen car and resets its rotation, but saves the choice under "Car" only
    /// when it is owned. E.g. TakeCar(2) with CarHave2 unset reads 0, shows the lock and buy
    /// button, and keeps the old saved car.
    /// </summary>
    public void TakeCar(int id)
    {
      this.Click();
      this.car = id;
      for (int index = 0; index < this.cars.Count; ++index)
        this.cars[index].SetActive(index == id);
      this.carTr.eulerAngles = this.offsetCar;
      bool owned = PlayerPrefs.GetInt("CarHave" + id.ToString()) == 1;
      this.lockImage.SetActive(!owned);
      this.buyBtn.SetActive(!owned);
      this.carPrice.SetActive(!owned);
      if (!owned)
        return;
      PlayerPrefs.SetInt("Car", id);
    }

    public void BuyCar()
    {
      this.Click();
      // The price is fixed at 5000: with 7200 the player is left with 2200, while 4999 returns
      // with nothing changed.
      int num = PlayerPrefs.GetInt("money", 0);
      if (num < 5000)
        return;
      int int32 = PlayerPrefs.GetInt("money", 0);
      int num1 = int32 - 5000;
      PlayerPrefs.SetInt("money", num1);
      this.money.text = num1.ToString();
      this.lockImage.SetActive(false);
      this.buyBtn.SetActive(false);
      this.carPrice.SetActive(false);
      PlayerPrefs.SetInt("CarHave" + this.car.ToString(), 1);
      PlayerPrefs.SetInt("Car", this.car);
    }

    public void TakeCloth(int id)
    {
      this.Click();
      // The id is saved before the switch, so an id outside 0–3 is stored even though nothing on
      // screen changes.
      PlayerPrefs.SetInt("Cloth", id);
      switch (id)
      {
        case 0:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(false);
          this.clothes[2].SetActive(true);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(false);
          this.playerRender.sharedMaterial = this.clothMaterial[0];
          break;
        case 1:
          this.clothes[0].SetActive(true);
          this.clothes[1].SetActive(true);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(false);
          this.playerRender.sharedMaterial = this.clothMaterial[1];
          break;
        case 2:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(false);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(true);
          this.clothes[4].SetActive(true);
          this.playerRender.sharedMaterial = this.clothMaterial[2];
          break;
        case 3:
          this.clothes[0].SetActive(false);
          this.clothes[1].SetActive(true);
          this.clothes[2].SetActive(false);
          this.clothes[3].SetActive(false);
          this.clothes[4].SetActive(true);
          this.playerRender.sharedMaterial = this.clothMaterial[3];
          break;
      }
    }

    public void OpenCloseCarPanel()
    {
      this.Click();
      // onCar and the panel are toggled separately; the car is reset to offsetCar only when the
      // panel opens.
      this.onCar = !this.onCar;
      this.carPanel.SetActive(!this.carPanel.activeSelf);
      if (!this.onCar)
        return;
      this.carTr.eulerAngles = this.offsetCar;
    }

    private void Update()
    {
      // Values within ±0.1 count as zero. mRotate then lerps toward rotate at deltaTime*5, and the
      // model turns 3 degrees per frame times mRotate, so holding the axis at 0.5 settles near 1.5
      // degrees a frame.
      if (CnControls.CnInputManager.GetAxis("Horizontal") > 0.1f || CnControls.CnInputManager.GetAxis("Horizontal") < -0.1f)
      {
        this.rotate = CnControls.CnInputManager.GetAxis("Horizontal");
        this.rotate = Mathf.Clamp(this.rotate, -1f, 1f);
      }
      else
        this.rotate = 0.0f;
      this.mRotate = Mathf.Lerp(this.mRotate, this.rotate, Time.deltaTime * 5f);
      if (this.onCar)
        this.carTr.Rotate(Vector3.up * this.mRotate * 3f);
      else
        this.plrTr.Rotate(Vector3.up * this.mRotate * 3f);
    }
  }
}
