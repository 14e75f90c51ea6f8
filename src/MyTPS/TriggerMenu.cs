/*
 * Sends the player to the menu scene when a vehicle or GG-tagged object (checked by root) enters
 * this trigger. It unlocks a HideVehicle on the entering root, saves, fades to black and loads
 * scene index 1 after 2 seconds. If the AdsManager's ad delay has run out, it also checks
 * connectivity and shows an ad.
 */
using System.Collections;
using UnityEngine;

namespace MyTPS
{
    public class TriggerMenu : MonoBehaviour
    {

        private bool menu;

        private void OnTriggerEnter(Collider other)
        {
            // The menu flag is set inside Menu, so later triggers are ignored once the transition
            // has started.
            if (!menu)
            {
                if (other.transform.root.CompareTag("Vehicle") || other.transform.root.CompareTag("GG"))
                {
                    HideVehicle hv = other.transform.root.GetComponent<HideVehicle>();
                    if (hv)
                        hv.UnlockCar();
                    StartCoroutine(Menu());
                }
            }
        }

        IEnumerator Menu()
        {
            // The connectivity check and ad only start when an AdsManager exists and its
            // timeToShowAdsDelay has reached zero.
            if (AdsManager.Instance && AdsManager.Instance.timeToShowAdsDelay <= 0f)
            {
                StartCoroutine(CheckIC());
            }
            this.menu = true;
            PlayerManager.inst.Save();
            PlayerManager.inst.BlackPanel(true);
            // The 2-second wait lets the black panel cover the screen before LoadingManager loads
            // scene 1.
            yield return new WaitForSeconds(2f);
            LoadingManager.LoadScene(1);

        }

        IEnumerator CheckIC()
        {
            // A plain request used only to test connectivity. The ad is shown only if it completes
            // without an error.
            WWW www = new WWW("http://google.com");
            yield return www;

            if (www.error == null)
            {
                ResetButtons.ResetBtns();
                AdsManager.Instance.ShowAds(Location.Death);
            }
        }
    }
}
