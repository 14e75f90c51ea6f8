using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyTPS;
using UnityEngine.UI;
using UnityEngine.Analytics;

// GameMenu in game. Bass UI class
namespace MyTPS
{
    public class GameMenu : MonoBehaviour
    {
        public GameObject menu_UI;
        public GameObject bigCam;
        public GameObject shopButton;
        public GameObject panelADFree;
        public Text textAD;
        public GameObject watchBtn;
        public GameObject exitPanel;
        public Text textExit;
        public GameObject exitBtn;
        public GameObject menuBtn;
        public GameObject shopIcon;

        /// <summary>
        /// Stops a second connection check from starting while one is still running.
        /// </summary>
        bool check;

        // turn to on ui in menu
        public void MenuUp()
        {
            // The interstitial is shown only when the ads delay has run out and a test request
            // succeeds.
            if (AdsManager.Instance && AdsManager.Instance.timeToShowAdsDelay <= 0)
            {
                //Check Internet connection
                StartCoroutine(CheckIC());
            }

            // The "MapBtn" flag makes the map analytics event fire only once per install.
            if(PlayerPrefs.GetInt("MapBtn", 0) == 0)
            {
                PlayerPrefs.SetInt("MapBtn", 1);
                // send event about
                Analytics.CustomEvent("map_button");
            }

            // sound effect
            AudioManager.inst.Click();

            // SFX turn off, because we have something turns and shoots around
            FindObjectOfType<Settings>().mixer.SetFloat("SFX", -80);

            // ui update
            PlayerManager.inst.UpdateAmmo();

            // Freeze Time
            Time.timeScale = 0;

            // First render, becase after turn on big cam we dont see map
            Minimap.inst.ForBigMap(true);
            // The big camera is turned on only long enough to render one frame into the map, then
            // turned off again; ForBigMap wraps that render and is reset afterwards.
            bigCam.SetActive(true);
            bigCam.GetComponent<Camera>().Render();
            bigCam.SetActive(false);
            Minimap.inst.ForBigMap(false);

            // turn on menu
            menu_UI.SetActive(true);
        }

        // turn off ui in menu
        public void MenuDown()
        {
            AudioManager.inst.Click();
            Time.timeScale = 1;
            FindObjectOfType<Settings>().SFXVolumeInGame();
            menu_UI.SetActive(false);
        }

        //check internet status for AD (because ad has not lots content without internet)
        public void CheckVideo()
        {
            if (!check)
            {
                check = true;
                StartCoroutine(CheckInternetConnection());
            }  
        }

        //Check Internet (only when press button free money)
        IEnumerator CheckInternetConnection()
        {
            WWW www = new WWW("http://google.com");
            yield return www;

            bool er;
            if (www.error != null)
            {
                er = true;
            }
            else
            {
                er = false;
            }

            // Remembers whether the menu had already paused the game, so CloseFreePanel only
            // unpauses if the pause came from here.
            if (Time.timeScale == 0)
            {
                PlayerManager.inst.freeMoneyFromMenu = true;
            }
            else
            {
                PlayerManager.inst.freeMoneyFromMenu = false;
                Time.timeScale = 0;
            }

            AudioManager.inst.Click();

            // Any request error counts as offline, and then the watch button is hidden.
            if (!er && AdsManager.Instance && AdsManager.Instance.CheckVideo())
            {
                textAD.text = "Watch AD\nfor money!";
                watchBtn.SetActive(true);
            }
            else
            {
                textAD.text = "No video. Try again later.";
                watchBtn.SetActive(false);
            }
            panelADFree.SetActive(true);
            // Cleared only after the panel is shown; if the request never returns, CheckVideo
            // stays blocked.
            check = false;
        }

        //check media (for show media every 2-3 minutes)
        IEnumerator CheckIC()
        {
            WWW www = new WWW("http://google.com");
            yield return www;

            // The ad is shown only when the request came back with no error; otherwise nothing
            // happens.
            if (www.error == null)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAds(Location.Death);
            }
        }

        //buy money from ad
        public void FreeMoney()
        {
             AudioManager.inst.Click();
            // This flag is set before the ad starts so the reward can be credited once it ends.
            PlayerManager.inst.freeMoney = true;
            if (AdsManager.Instance != null)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAdsReward();
            }
            if (GameManager.instance)
            {
                GameManager.instance.stopPanel.SetActive(true);
            }
            panelADFree.SetActive(false);
        }

        public void CloseFreePanel()
        {
            AudioManager.inst.Click();
            // Unpauses only if CheckInternetConnection was the one that paused the game.
            if (!PlayerManager.inst.freeMoneyFromMenu)
            {
                Time.timeScale = 1;
            }
            panelADFree.SetActive(false);
        }

        /// <summary>
        /// Watch AD to get money button
        /// </summary>
        public void WatchAD()
        {
            if (AdsManager.Instance != null)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAdsReward();
            }
            if (GameManager.instance)
            {
                GameManager.instance.stopPanel.SetActive(true);
            }
            PlayerManager.inst.panelAD.SetActive(false);
        }

        /// <summary>
        /// Close AD panel or stop watching
        /// </summary>
        public void CloseAD()
        {
            AudioManager.inst.Click();
            PlayerManager.inst.panelAD.SetActive(false);
            Time.timeScale = 1;
        }

        /// <summary>
        /// Open panel with exit choice exit/to main menu
        /// </summary>
        /// <param name="exit">if true - exti button else</param>
        public void OpenExitMenu(bool exit)
        {
            AudioManager.inst.Click();
            if (exit)
            {
                textExit.text = "Exit";
                exitBtn.SetActive(true);
                menuBtn.SetActive(false);
                exitPanel.SetActive(true);
            }
            else
            {
                // Saves before leaving; scene 1 is loaded at normal time speed, so the next scene
                // does not start paused.
                PlayerManager.inst.Save(false);
                Time.timeScale = 1;
                LoadingManager.LoadScene(1);
            }
        }

        /// <summary>
        /// Open achiv leadboard
        /// </summary>
        public void OpenAchiv()
        {
            AudioManager.inst.Click();
            if (SocialInstance.Instance)
                SocialInstance.Instance.ShowAchievements();
        }

        /// <summary>
        /// Open leadboard leadboard
        /// </summary>
        public void OpenLeadBoard()
        {
            AudioManager.inst.Click();
            if (SocialInstance.Instance)
                SocialInstance.Instance.ShowLeaderboards();
        }

        /// <summary>
        /// Exit from game
        /// </summary>
        public void Exit()
        {
            PlayerManager.inst.Save(false);
            Application.Quit();
        }

        /// <summary>
        /// To main menu
        /// </summary>
        public void MainMenu()
        {
            // and media
            if (AdsManager.Instance && AdsManager.Instance.timeToShowAdsDelay <= 0)
            {
                //Check Internet connection, on the ads manager, which outlives this scene
                AdsManager.Instance.StartCoroutine(CheckIC());
            }

            // Time must be restored here because the pause menu set timeScale to 0.
            Time.timeScale = 1;
            LoadingManager.LoadScene(1);
        }
    }
}
