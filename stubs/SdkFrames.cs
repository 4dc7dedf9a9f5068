// Stand-in helper for the outside SDKs (Play Games, Unity IAP, Fyber): the real SDKs answer their callbacks later,
// on the game's main thread; here every such answer waits in one static queue and runs on the next engine frame.
// Engine.Reset empties it (a fresh engine has no pending SDK answers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SdkFrames
    {
        private static List<Action> pending = new List<Action>();

        static SdkFrames()
        {
            Engine.OnFrame += RunPending;
            Engine.OnReset += () => pending.Clear();
        }

        /// <summary>Runs <paramref name="answer"/> on the next frame.</summary>
        public static void Later(Action answer)
        {
            pending.Add(answer);
        }

        /// <summary>Prints one SDK line to the engine's console.</summary>
        public static void Say(string line)
        {
            Engine.Out.WriteLine(line);
        }

        private static void RunPending()
        {
            // Only what was queued before this frame: answers queued by these answers wait for the next one.
            List<Action> now = pending;
            pending = new List<Action>();
            foreach (Action answer in now)
                answer();
        }
    }
}
