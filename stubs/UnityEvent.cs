/* Stands in for Unity's UnityEvent and UnityAction (UnityEngine.Events): a list of listeners called in order by Invoke. */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveListener(UnityAction call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke() { foreach (var call in _calls.ToArray()) call(); }

        // After Instantiate: a listener whose target maps to a clone is bound to that clone (a new list, never the template's).
        internal void RebindTo(Func<object, object> map)
        {
            _calls = _calls.ConvertAll(d =>
            {
                object t = d.Target == null ? null : map(d.Target);
                return t == null || ReferenceEquals(t, d.Target) ? d : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), t, d.Method);
            });
        }
    }
}
