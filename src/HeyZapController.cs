/*
 * Manages Heyzap ads: the SDK starts only once per run, through a static flag. Each instance
 * prefetches video and rewarded ads and registers a display listener. For a rewarded video,
 * CallInterstitialRewardedVideo stores the caller's callback and shows the ad. The listener calls
 * that callback only when the video is watched to the end. Every show request also triggers a new
 * fetch.
 */
using UnityEngine;
using Heyzap;
using System;

public class HeyZapController : MonoBehaviour
{
    /// <summary>
    /// Being static, the flag stays set across instances and scene loads, so later instances skip
    /// SDK start but still fetch and replace the display listener.
    /// </summary>
    private static bool IS_STARTED = false;
    private Action _callbackIncentivized;
    void Start()
    {
        if (!IS_STARTED)
        {
            HeyzapAds.Start("HEYZAP_PUBLISHER_ID_PLACEHOLDER", HeyzapAds.FLAG_NO_OPTIONS);
        }
        IS_STARTED = true;
        PrepareFetch();
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            // Ad states other than these two are ignored.
            if (adState.Equals("incentivized_result_complete"))
            {
                // The user has watched the entire video and should be given a reward.
                OnCompleteIncentivizedVideo();
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                // The user did not watch the entire video and should not be given a reward.
                OnCancelIncentivizedVideo();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }

    private void PrepareFetch()
    {
        HZVideoAd.Fetch();
        HZIncentivizedAd.Fetch();
    }

    private void OnCompleteIncentivizedVideo()
    {
        Debug.Log("HeyZap video reward completo");
        // Called without a null check; only CallInterstitialRewardedVideo sets this field.
        _callbackIncentivized();
    }

    private void OnCancelIncentivizedVideo()
    {
        Debug.Log("HeyZap video reward cancelado");
    }

    public void CallInterstitialAd()
    {
        HZInterstitialAd.Show();
    }

    public bool InterstatialVideoIsAvailable(){
        return HZVideoAd.IsAvailable();
    }

    public void CallInterstitialVideo()
    {
        if(HZVideoAd.IsAvailable()){
            HZVideoAd.Show();
        }
        // A fetch is requested whether or not a video was shown.
        PrepareFetch();
    }

    public bool RewardedVideoIsAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public void CallInterstitialRewardedVideo(Action callback)
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            _callbackIncentivized = callback;
            HZIncentivizedAd.Show();
            // The watch is recorded when the ad is shown, before it is known whether the user
            // finished it. The date is stored as day-month-year text.
            GameSettings.haveWatchedSomething = true;
            GameSettings.lastDateWatchVideo = DateTime.Now.ToString("dd-MM-yyyy");
        }
        PrepareFetch();
    }

    public void Update()
    {
        // The back key is offered to Heyzap first; nothing else is done here either way.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (HeyzapAds.OnBackPressed())
            {
                // The Heyzap library showed something. Return.
                return;
            }
        }
    }
}
