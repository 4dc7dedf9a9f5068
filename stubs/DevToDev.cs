// Stand-in for the devtodev analytics SDK (namespace DevToDev): nothing is sent anywhere; every event is said on the console
// ("devtodev: ...") and kept, in order, in Analytics.Events (emptied by Engine.Reset) for tests to read.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DevToDev
{
    public class CustomEventParams
    {
        internal readonly List<string> pairs = new List<string>();

        public void AddParam(string key, string value)
        {
            pairs.Add(key + "=" + value);
        }

        public void AddParam(string key, int value)
        {
            pairs.Add(key + "=" + value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class Analytics
    {
        private static readonly List<string> events = new List<string>();

        static Analytics()
        {
            Engine.OnReset += () => events.Clear();
        }

        /// <summary>Every event sent since the engine started, in order, as said (without the "devtodev: " prefix).</summary>
        public static IReadOnlyList<string> Events { get { return events; } }

        // Turns the SDK's own debug log on or off; the stand-in has no log of its own besides the event lines.
        public static void SetActiveLog(bool isActive) { }

        public static void StartSession()
        {
            Said("session started");
        }

        public static void CustomEvent(string eventName)
        {
            Said("event " + eventName);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Said("event " + eventName + ": " + string.Join(", ", eventParams.pairs));
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Said("real payment " + inAppName + ": " + inAppPrice.ToString(CultureInfo.InvariantCulture) + " " + inAppCurrencyISOCode
                + ", transaction " + paymentId);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Said("in-app purchase " + purchaseId + " (" + purchaseType + ") x" + purchaseAmount + " for " + purchasePrice + " "
                + purchaseCurrency);
        }

        private static void Said(string line)
        {
            events.Add(line);
            Engine.Out.WriteLine("devtodev: " + line);
        }
    }
}
