// Part of the plain stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are kept in order. Instantiate gives a clone its own event with the same listeners, those
    // aimed at objects inside the cloned hierarchy re-aimed at their clones (the inspector wiring of a prefab).
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public int GetPersistentEventCount()
        {
            // Always 0, since the stub keeps no inspector listeners; Unity counts them.
            return 0;
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                m_Calls.Add(call);
            }
        }

        internal void Remove(Delegate call)
        {
            // Removes only the last matching listener, so one added twice stays once. Unity
            // removes every match.
            int i = m_Calls.FindLastIndex(d => d.Equals(call));
            if (i >= 0)
            {
                m_Calls.RemoveAt(i);
            }
        }

        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in m_Calls)
            {
                Object target = d.Target as Object;
                Object mapped;
                if ((object)target != null && map.TryGetValue(target, out mapped))
                {
                    copy.m_Calls.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                }
                else
                {
                    copy.m_Calls.Add(d);
                }
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in m_Calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in m_Calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
