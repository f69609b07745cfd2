// Stand-in for the engine's (Unity's) UnityEvent, written from what the project calls: listeners added
// at run time, called in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        /// <summary>
        /// Only listeners added at run time are called here, while Unity's Invoke also calls the
        /// persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray()) listener(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        [NonSerialized] private List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => _listeners.Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var listener in _listeners.ToArray()) listener(arg0, arg1);
        }
    }
}
