// Stand-in for Stan's Assets' UnionAssets.FLE events: listeners by event name, called when the event is dispatched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class EventDispatcher : MonoBehaviour
    {
        readonly Dictionary<string, List<Delegate>> m_listeners = new Dictionary<string, List<Delegate>>();

        public void addEventListener(string eventName, Action listener) { Add(eventName, listener); }
        public void addEventListener(string eventName, Action<CEvent> listener) { Add(eventName, listener); }
        public void removeEventListener(string eventName, Action listener) { Remove(eventName, listener); }
        public void removeEventListener(string eventName, Action<CEvent> listener) { Remove(eventName, listener); }

        void Add(string eventName, Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            List<Delegate> list;
            if (!m_listeners.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                m_listeners[eventName] = list;
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        void Remove(string eventName, Delegate listener)
        {
            List<Delegate> list;
            if (m_listeners.TryGetValue(eventName, out list))
            {
                list.Remove(listener);
            }
        }

        public void dispatch(string eventName) { dispatch(eventName, null); }

        /// <summary>Calls every listener of that event, in the order they were added.</summary>
        public void dispatch(string eventName, object data)
        {
            List<Delegate> list;
            if (!m_listeners.TryGetValue(eventName, out list))
            {
                return;
            }
            CEvent e = new CEvent(eventName, data, this);
            foreach (Delegate listener in list.ToArray())
            {
                if (listener is Action<CEvent> withEvent)
                {
                    withEvent(e);
                }
                else if (listener is Action plain)
                {
                    plain();
                }
            }
        }
    }
}
