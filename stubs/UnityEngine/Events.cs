// Stand-in for Unity's UnityEngine.Events: listener lists invoked in order; no persistent (editor-set) calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> _calls;
        List<UnityAction> Calls => _calls ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.Remove(call);
        public void Invoke() { foreach (var c in Calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _calls;
        List<UnityAction<T0>> Calls => _calls ??= new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (var c in Calls.ToArray()) c(arg0); }
    }
}
