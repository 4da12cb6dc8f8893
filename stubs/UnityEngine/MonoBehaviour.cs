// Part of the plain stand-in for the Unity engine (MonoBehaviour, coroutines and yield instructions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            PlayerLoop.s_Coroutines.Add(c);
            PlayerLoop.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in PlayerLoop.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.m_Done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.s_Invokes.Add(new PlayerLoop.InvokeEntry { m_Owner = this, m_Method = methodName, m_Time = Time.time + time, m_Repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.s_Invokes.Add(new PlayerLoop.InvokeEntry { m_Owner = this, m_Method = methodName, m_Time = Time.time + time, m_Repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            PlayerLoop.s_Invokes.RemoveAll(e => e.m_Owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.s_Invokes.RemoveAll(e => e.m_Owner == this && e.m_Method == methodName);
        }

        public bool IsInvoking()
        {
            return PlayerLoop.s_Invokes.Exists(e => e.m_Owner == this);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.s_Invokes.Exists(e => e.m_Owner == this && e.m_Method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal PlayerLoop.WaitKind m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal object m_WaitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation starts as done, and progress is only ever 0 or 1; Unity reports fractional
        /// progress while the operation is still pending.
        /// </summary>
        internal bool m_IsDone = true;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_IsDone ? 1f : 0f; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only constructs the object; Unity also sends Awake and OnEnable to a newly created
            // ScriptableObject.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
