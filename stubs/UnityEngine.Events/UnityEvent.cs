// Stands in for Unity's UnityEngine.Events: UnityAction and UnityEvent with run-time listeners
// (the game adds and removes them in code; no listeners are serialized here).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>Stand-in only: how many listeners are attached.</summary>
        public int ListenerCount => listeners.Count;

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Removes every attached listener equal to call (same method and target).</summary>
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l == call);

        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls the listeners attached when the invoke starts, in the order added.</summary>
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}
