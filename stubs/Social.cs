// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms): only what the game's scripts and the
// Play Games stand-in use. Social forwards to the active platform, which Play Games' Activate sets; a fresh engine has none.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            Engine.OnReset += () => Active = null;
        }

        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
