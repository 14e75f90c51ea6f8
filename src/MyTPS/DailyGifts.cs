/*
 * Runs a daily reward cycle kept in PlayerPrefs, with the day counter running 1 to 5. Init reads
 * the current day and the last claim date, then shows or hides the gift panel and sets each gift's
 * button and received marks. GiftBtn pays the current day's money, advances the day, stamps the
 * claim time and saves. Init has to run before GiftBtn, because GiftBtn matches gifts against the
 * day that Init loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MyTPS
{
    public class DailyGifts : MonoBehaviour
    {
        [System.Serializable]
        public class DayGift
        {
            public int day;
            public int money;
            public GameObject imageReceived;
            public GameObject btnTake;
            public GameObject receivedText;
            public Button btnBig;
        }
        public List<DayGift> dayGifts;

        public GameObject panelGifts;
        private int lastDay;

        public void Init()
        {
            lastDay = PlayerPrefs.GetInt("Day", 1);

            string lastGift = PlayerPrefs.GetString("LastGiftDate", string.Empty);
            // With no stored claim, the last claim counts as yesterday, so a first run can claim
            // at once.
            System.DateTime date = System.DateTime.Now.AddDays(-1);
            if (lastGift != string.Empty)
            {
                date = System.DateTime.Parse(lastGift);
            }
            panelGifts.SetActive(true);
            foreach (DayGift gift in dayGifts)
            {
                if (lastDay == gift.day)
                {
                    // Only calendar dates are compared: a gift claimed at 23:59 can be claimed
                    // again at 00:00 the next day.
                    if (System.DateTime.Now.Date > date.Date)
                    {
                        gift.btnTake.SetActive(true);
                        gift.btnBig.interactable = true;
                        gift.imageReceived.SetActive(false);
                        gift.receivedText.SetActive(false);
                    }
                    else
                    {
                        gift.btnTake.SetActive(false);
                        gift.btnBig.interactable = false;
                        gift.imageReceived.SetActive(false);
                        gift.receivedText.SetActive(false);
                        // Already claimed today: the panel closes and the loop stops, leaving the
                        // gifts after this one as they were.
                        panelGifts.SetActive(false);
                        return;
                    }
                }
                // Days before the current one show as received, and days after it as locked.
                if (lastDay > gift.day)
                {
                    gift.btnTake.SetActive(false);
                    gift.imageReceived.SetActive(true);
                    gift.receivedText.SetActive(true);
                    gift.btnBig.interactable = false;
                }
                if (lastDay < gift.day)
                {
                    gift.btnTake.SetActive(false);
                    gift.imageReceived.SetActive(false);
                    gift.receivedText.SetActive(false);
                    gift.btnBig.interactable = false;
                }

            }
        }

        public void GiftBtn()
        {
            foreach (DayGift gift in dayGifts)
            {
                if (lastDay == gift.day)
                {
                    PlayerManager.inst.TakeMoney(gift.money, true);
                    // Wraps after day 5: 5 + 1 gives 6, which is stored as 1.
                    PlayerPrefs.SetInt("Day", gift.day + 1 == 6 ? 1 : gift.day + 1);
                    // This round-trip date string is read back by DateTime.Parse in Init, in any
                    // culture.
                    PlayerPrefs.SetString("LastGiftDate", System.DateTime.Now.ToString("o"));
                    panelGifts.SetActive(false);
                    PlayerManager.inst.Save(true);
                }
            }
        }
    }
}
