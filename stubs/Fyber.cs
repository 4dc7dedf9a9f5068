// Stand-in for the Fyber ads SDK (namespace FyberPlugin): after Fyber.With(..).Start(), every Request fills its callback with an
// ad of its format on the next frame; Ad.Start plays it and, one frame later, raises FyberCallback.AdFinished (OK, "CLOSE_FINISHED").
// No real ad is shown or fetched.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO }

    public enum AdStatus { OK }

    public class AdResult
    {
        public AdStatus Status { get; set; }
        public string Message { get; set; }
        public AdFormat AdFormat { get; set; }
    }

    public class RequestError
    {
        internal RequestError(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public interface RequestCallback
    {
        void OnAdAvailable(Ad ad);
        void OnAdNotAvailable(AdFormat adFormat);
        void OnRequestError(RequestError error);
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseNativeError(string message)
        {
            if (NativeError != null)
                NativeError(message);
        }

        internal static void RaiseAdFinished(AdResult result)
        {
            if (AdFinished != null)
                AdFinished(result);
        }
    }

    public static class FyberLogger
    {
        /// <summary>
        /// This stub keeps no log, so the flag is ignored; the real FyberLogger turns the SDK's own
        /// log output on or off with it.
        /// </summary>
        public static void EnableLogging(bool shouldLog) { }
    }

    public class Fyber
    {
        internal static bool Started;
        private readonly string appId;

        static Fyber()
        {
            Engine.OnReset += () => Started = false;
        }

        private Fyber(string appId)
        {
            this.appId = appId;
        }

        public static Fyber With(string appId)
        {
            return new Fyber(appId);
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public void Start()
        {
            Started = true;
            SdkFrames.Say("ads: Fyber started (app " + appId + ")");
        }

        internal static string Name(AdFormat format)
        {
            return format == AdFormat.INTERSTITIAL ? "interstitial" : "rewarded video";
        }
    }

    public class Ad
    {
        private bool played;

        internal Ad(AdFormat format)
        {
            AdFormat = format;
        }

        public AdFormat AdFormat { get; private set; }

        public void Start()
        {
            if (played)
            {
                FyberCallback.RaiseNativeError("this " + Fyber.Name(AdFormat) + " was already shown");
                return;
            }
            played = true;
            SdkFrames.Say("ads: " + Fyber.Name(AdFormat) + " plays");
            SdkFrames.Later(() =>
            {
                SdkFrames.Say("ads: " + Fyber.Name(AdFormat) + " finished and closed");
                FyberCallback.RaiseAdFinished(new AdResult { Status = AdStatus.OK, Message = "CLOSE_FINISHED", AdFormat = AdFormat });
            });
        }
    }

    public abstract class Requester<T> where T : Requester<T>
    {
        private readonly AdFormat format;
        private RequestCallback callback;

        protected Requester(AdFormat format)
        {
            this.format = format;
        }

        public T WithCallback(RequestCallback callback)
        {
            this.callback = callback;
            return (T)this;
        }

        public void Request()
        {
            RequestCallback answer = callback;
            bool started = Fyber.Started;
            SdkFrames.Later(() =>
            {
                if (!started)
                {
                    answer.OnRequestError(new RequestError("Fyber SDK not started"));
                    return;
                }
                SdkFrames.Say("ads: " + Fyber.Name(format) + " ready");
                answer.OnAdAvailable(new Ad(format));
            });
        }
    }

    public class InterstitialRequester : Requester<InterstitialRequester>
    {
        private InterstitialRequester() : base(AdFormat.INTERSTITIAL) { }

        public static InterstitialRequester Create()
        {
            return new InterstitialRequester();
        }
    }

    public class RewardedVideoRequester : Requester<RewardedVideoRequester>
    {
        private RewardedVideoRequester() : base(AdFormat.REWARDED_VIDEO) { }

        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        // The real SDK shows a short "reward earned" toast when this is on; there is no toast here.
        public RewardedVideoRequester NotifyUserOnCompletion(bool shouldNotifyUserOnCompletion)
        {
            return this;
        }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite()
        {
            SdkFrames.Say("ads: integration test suite shown (Fyber started: " + (Fyber.Started ? "yes" : "no") + ")");
        }
    }
}
