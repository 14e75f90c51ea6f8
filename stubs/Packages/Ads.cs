// Stand-in for the game's ads service (not rebuilt): no ads and no rewarded video ever; it only records what was asked.
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
    public enum Location { MainMenu, Death }
}

public enum Market { GooglePlay, Amazon, Donat }

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public Market market;
    public float timeToShowAdsDelay;
    public readonly List<MyTPS.Location> shownAds = new List<MyTPS.Location>();

    void Awake() { Instance = this; }

    public bool CheckVideo() { return false; }

    public void ShowAds(MyTPS.Location location) { shownAds.Add(location); }

    // No video here, so no reward follows.
    public void ShowAdsReward() { }
}

public class AdsPeriodically : MonoBehaviour
{
    public bool noad;
}
