// Plain stand-in for the Unity engine's UnityEngine.Networking and UnityEngine.Analytics namespaces: the
// game's scripts import them but call nothing in them, so each holds one empty placeholder type so that
// the namespace exists.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent { }
}
