/*
 * Drives Fyber interstitial and rewarded video ads for the game. Start starts the SDK and, after a
 * real-time delay, creates both requesters, then polls every 7 seconds to re-request any format
 * with no loaded ad. show_rewarded picks a named entry from rewardeds into cur_rewarded and either
 * fires its events directly on desktop or plays the loaded video. SDK finish and error events
 * clear cur_rewarded and hide the screen holder, so only one rewarded flow runs at a time.
 */
using FyberPlugin;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using System.Linq;


public class ads : MonoBehaviour {
    /// <summary>
    /// Named reward entries set up in the Inspector; show_rewarded picks one by name.
    /// </summary>
    public _rewardeds[] rewardeds;

   

    public string APP_ID = "YOUR_FYBER_APP_ID";
    public string SECURITY_TOKEN = "YOUR_FYBER_SECURITY_TOKEN";


    [System.Serializable]
    public class _other_events {

        public UnityEvent if_not_ready;
        public UnityEvent if_skipped;
        public UnityEvent if_failed;
        public UnityEvent if_ready;
        public UnityEvent if_pc;

    }

    [System.Serializable]
    public class _rewardeds {

        public UnityEvent if_finished;

        [Tooltip("copy pc event from if_finished")]
        public _other_events other_events;

        /// <summary>
        /// An empty name marks cur_rewarded as "no rewarded in progress"; each reset assigns a new
        /// instance, so the name is empty again.
        /// </summary>
        public string name = string.Empty;
        public bool screenholder = true;

    }

    public _rewardeds cur_rewarded;

    private AdCallback _interstitialCallback = new AdCallback(AdFormat.INTERSTITIAL);
    private AdCallback _rewardCallback = new AdCallback(AdFormat.REWARDED_VIDEO);

    private InterstitialRequester _interstitialRequester;
    private RewardedVideoRequester _rewardVideoRequester;

    private void Start()
    {
        // Runs before any desktop reward, so if_pc always fires the same listeners as if_finished,
        // whatever was set in the Inspector.
        foreach(_rewardeds r in rewardeds)
        r.other_events.if_pc = r.if_finished;

        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        FyberLogger.EnableLogging(false);
        Fyber.With(APP_ID).WithSecurityToken(SECURITY_TOKEN).Start();
        // Requesters are created only after this 11-second real-time wait; until then both
        // callbacks report no ad, so show calls fall through to their not-ready paths.
        yield return new WaitForSecondsRealtime(11);

        _interstitialRequester = InterstitialRequester.Create()
            .WithCallback(_interstitialCallback);


        _rewardVideoRequester = RewardedVideoRequester.Create()
            .WithCallback(_rewardCallback)
            .NotifyUserOnCompletion(false);

        _interstitialRequester.Request();
        _rewardVideoRequester.Request();

        // Started only after both requesters exist, so the polling loop never uses a null
        // requester.
        StartCoroutine(AutoLoadAdCoroutine());
    }

    private IEnumerator AutoLoadAdCoroutine()
    {
        while (true)
        {

            yield return new WaitForSecondsRealtime(7);
            // Skips the re-request while offline; the loop keeps waiting and tries again 7 seconds
            // later.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                continue;

            if (!_interstitialCallback.IsAvailable())
            {
                _interstitialRequester.Request();
            }

            if (!_rewardCallback.IsAvailable())
            {
                _rewardVideoRequester.Request();
            }
        }
    }

    private void OnEnable()
    {
        // Handlers are attached in OnEnable and detached in OnDisable, so a disabled component
        // receives no SDK events.
        FyberCallback.NativeError += NativeErrorHandler;
        FyberCallback.AdFinished += AdFinishedHandler;
        
    }

    private void OnDisable()
    {
        FyberCallback.NativeError -= NativeErrorHandler;
        FyberCallback.AdFinished -= AdFinishedHandler;
    }

    public bool IsRewardReady()
    {
        return _rewardCallback.IsAvailable();
    }

    public bool IsInterstitialReady()
    {
        return _interstitialCallback.IsAvailable();
    }

    private void AdFinishedHandler(AdResult result)
    {
        // The reward is granted only for an OK rewarded video whose message is "CLOSE_FINISHED";
        // any other OK result just asks for the next video.
        if (result.AdFormat == AdFormat.REWARDED_VIDEO && result.Status == AdStatus.OK)
        {
            if (result.Message == "CLOSE_FINISHED")
            {
                G.DEV2DEV.video(cur_rewarded.name, "app");
                cur_rewarded.if_finished.Invoke();
            }
            _rewardVideoRequester.Request();
        }

        // Runs for every finished ad, interstitial included, so any finished ad also clears
        // cur_rewarded.
        if (G.NUI)
            G.NUI.screen_holder.active = false;

        cur_rewarded = new _rewardeds();
    }

    private void NativeErrorHandler(string msg)
    {
        Debug.Log("AD_SERVICE ERR::"+msg);
        if (G.NUI)
            G.NUI.screen_holder.active = false;

        cur_rewarded = new _rewardeds(); 
    }



    void Update(){

    }



    public void show_interstitital()
    {

        // The holder is shown before Run, and AdFinishedHandler or NativeErrorHandler hides it
        // again.
        if (G.NUI)
            G.NUI.screen_holder.active = true;

        _interstitialCallback.Run();
    }


    public void show_rewarded(string name)
    {
        if (G.NUI)
            G.NUI.screen_holder.active = true;

        // While a rewarded is pending (its name is not empty), a second request is ignored apart
        // from hiding the holder.
        if (cur_rewarded.name == string.Empty)
        { 

            foreach (_rewardeds r in rewardeds)
            {
                if (r.name == name)
                {
                    cur_rewarded = r;
                    start_rewarded();

                    break;
                }
            }
        }
        else
            if (G.NUI)
                G.NUI.screen_holder.active = false;



    }

    private void start_rewarded(){

        // On the Windows editor and player and on the macOS editor, no ad is played: if_pc fires
        // at once and the state resets as if the video had finished.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
              Application.platform == RuntimePlatform.WindowsPlayer ||
              Application.platform == RuntimePlatform.OSXEditor)

        {
            G.DEV2DEV.video(cur_rewarded.name, "app");
            cur_rewarded.other_events.if_pc.Invoke();
            cur_rewarded = new _rewardeds();

            if (G.NUI)
                G.NUI.screen_holder.active = false;
        }
        else
        {
            if (IsRewardReady())
            {
                cur_rewarded.other_events.if_ready.Invoke();

                // cur_rewarded stays set until AdFinishedHandler or NativeErrorHandler resets it.
                _rewardCallback.Run();
            }
            else
            {
                if (G.NUI)
                    G.NUI.screen_holder.active = false;

                cur_rewarded.other_events.if_not_ready.Invoke();
                cur_rewarded = new _rewardeds();
            }


        }
    }


    public void BtnShowTestSuite()
    {
        IntegrationAnalyzer.ShowTestSuite();
    }

}
