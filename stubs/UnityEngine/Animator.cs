// Part of the plain stand-in for the Unity engine (Animator with a host-filled state table, StateMachineBehaviour).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;

        /// <summary>
        /// Compares only with the bare state name, so a full path such as a layer-qualified name
        /// never matches in this stub, while Unity's IsName accepts either the short state name or
        /// the full path.
        /// </summary>
        public bool IsName(string name)
        {
            return m_Name == name;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // No animation is played. The animator keeps its parameters and one current state (layer 0). What the
    // controller asset would say is filled in by the host:
    //   AddState(state, length, next)      - a state lasting length seconds, then moving on to next (null: stays);
    //                                        the first state added is the default (entry) state
    //   AddTransition(from, parameter, value, to) - when parameter has value (a trigger: true), go from state
    //                                        "from" (null: any other state) to "to"; a trigger is consumed
    //   AddStateBehaviour(state, behaviour) - OnStateEnter/OnStateExit of behaviour are called for that state
    // The state machine is evaluated once a frame after Update and coroutines (one transition per frame), as
    // Unity's animation update. Play(state) changes the state at once. Deactivating the GameObject resets the
    // parameters and goes back to the default state, as in Unity.
    public class Animator : Behaviour
    {
        private class Transition
        {
            internal string m_From;
            internal string m_Parameter;
            internal object m_Value;
            internal string m_To;
        }

        private class State
        {
            internal float m_Length = 1f;
            internal string m_Next;
            internal List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        }

        private Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private HashSet<string> m_Triggers = new HashSet<string>();
        private Dictionary<string, State> m_States = new Dictionary<string, State>();
        private List<Transition> m_Transitions = new List<Transition>();
        private string m_DefaultState = "";
        [NonSerialized] private string m_State;
        [NonSerialized] private float m_StateTime;

        internal override void OnCloned()
        {
            m_Parameters = new Dictionary<string, object>(m_Parameters);
            m_Triggers = new HashSet<string>(m_Triggers);
            Dictionary<string, State> states = new Dictionary<string, State>();
            foreach (KeyValuePair<string, State> kv in m_States)
            {
                states[kv.Key] = new State { m_Length = kv.Value.m_Length, m_Next = kv.Value.m_Next, m_Behaviours = new List<StateMachineBehaviour>(kv.Value.m_Behaviours) };
            }
            m_States = states;
            m_Transitions = new List<Transition>(m_Transitions);
        }

        // ---- host-facing (the controller asset) ----

        public void AddState(string state, float length, string next)
        {
            State s = GetState(state);
            s.m_Length = length;
            s.m_Next = next;
        }

        public void AddTransition(string from, string parameter, object value, string to)
        {
            GetState(to);
            m_Transitions.Add(new Transition { m_From = from, m_Parameter = parameter, m_Value = value, m_To = to });
        }

        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            GetState(state).m_Behaviours.Add(behaviour);
        }

        public string currentStateName
        {
            get { return m_State ?? m_DefaultState; }
        }

        private State GetState(string name)
        {
            State s;
            if (!m_States.TryGetValue(name, out s))
            {
                s = new State();
                m_States[name] = s;
                if (m_States.Count == 1)
                {
                    m_DefaultState = name;
                }
            }
            return s;
        }

        // ---- Unity API ----

        public bool GetBool(string name)
        {
            object v;
            return m_Triggers.Contains(name) || (m_Parameters.TryGetValue(name, out v) && v is bool && (bool)v);
        }

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            object v;
            return m_Parameters.TryGetValue(name, out v) && v is int ? (int)v : 0;
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return m_Parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        /// <summary>
        /// A name that has no state in the table still becomes the current state in this stub,
        /// while Unity logs that the state could not be found and keeps the current one.
        /// </summary>
        public void Play(string stateName)
        {
            ChangeState(stateName);
        }

        /// <summary>
        /// The layer argument is ignored because this stub has only one layer, while Unity plays
        /// the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            ChangeState(stateName);
        }

        /// <summary>
        /// The layer index is ignored here, so every layer reports the single state of this stub,
        /// while Unity gives the state of the layer that was asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info(currentStateName);
        }

        private AnimatorStateInfo Info(string state)
        {
            State s;
            float length = m_States.TryGetValue(state, out s) ? s.m_Length : 1f;
            float t = m_State == null ? 0f : Time.time - m_StateTime;
            return new AnimatorStateInfo { m_Name = state, m_Length = length, m_NormalizedTime = length > 0f ? t / length : 1f };
        }

        private void ChangeState(string to)
        {
            if (m_State != null)
            {
                State old;
                if (m_States.TryGetValue(m_State, out old))
                {
                    AnimatorStateInfo info = Info(m_State);
                    foreach (StateMachineBehaviour b in old.m_Behaviours.ToArray())
                    {
                        Call(b, info, false);
                    }
                }
            }
            m_State = to;
            m_StateTime = Time.time;
            State s;
            if (m_States.TryGetValue(to, out s))
            {
                AnimatorStateInfo info = Info(to);
                foreach (StateMachineBehaviour b in s.m_Behaviours.ToArray())
                {
                    Call(b, info, true);
                }
            }
        }

        private void Call(StateMachineBehaviour b, AnimatorStateInfo info, bool enter)
        {
            try
            {
                if (enter)
                {
                    b.OnStateEnter(this, info, 0);
                }
                else
                {
                    b.OnStateExit(this, info, 0);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private bool Holds(Transition t)
        {
            if (t.m_From == null ? t.m_To == m_State : t.m_From != m_State)
            {
                return false;
            }
            if (m_Triggers.Contains(t.m_Parameter))
            {
                return t.m_Value is bool && (bool)t.m_Value;
            }
            object v;
            if (!m_Parameters.TryGetValue(t.m_Parameter, out v))
            {
                v = t.m_Value is bool ? (object)false : t.m_Value is int ? (object)0 : t.m_Value is float ? (object)0f : null;
            }
            return Equals(v, t.m_Value);
        }

        internal override void EngineUpdate()
        {
            if (m_State == null)
            {
                if (m_States.Count > 0)
                {
                    ChangeState(m_DefaultState);
                }
                return;
            }
            foreach (Transition t in m_Transitions)
            {
                if (Holds(t))
                {
                    m_Triggers.Remove(t.m_Parameter);
                    ChangeState(t.m_To);
                    return;
                }
            }
            State s;
            if (m_States.TryGetValue(m_State, out s) && s.m_Next != null && Time.time - m_StateTime >= s.m_Length - 0.00001f)
            {
                ChangeState(s.m_Next);
            }
        }

        internal override void EngineDisable()
        {
            if (m_GameObject != null && !m_GameObject.activeInHierarchy)
            {
                m_State = null;
                m_Parameters.Clear();
                m_Triggers.Clear();
            }
        }

        public static int StringToHash(string name)
        {
            // Uses string.GetHashCode, so the number need not equal the hash Unity gives for the
            // same name; compare it only with other hashes made by this stub.
            return name == null ? 0 : name.GetHashCode();
        }
    }
}
