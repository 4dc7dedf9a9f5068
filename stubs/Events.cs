// Plain stand-in for the Unity engine's UnityEvent (namespace UnityEngine.Events): listeners added with
// AddListener run in order on Invoke. The host wires inspector ("persistent") listeners the same way.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}
