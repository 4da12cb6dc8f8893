// Part of the plain stand-in for the Unity engine (GameObject: components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] private string m_GoName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            m_GoName = name;
            m_IsAsset = PlayerLoop.s_BuildingAsset > 0;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoop.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        internal override string GetName()
        {
            return m_GoName;
        }

        internal override void SetName(string value)
        {
            m_GoName = value;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now)
            {
                return;
            }
            if (now)
            {
                PlayerLoop.Activate(this);
            }
            else
            {
                PlayerLoop.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return PromoteToRectTransform();
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        private RectTransform PromoteToRectTransform()
        {
            RectTransform rt = m_Transform as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.TakeOver(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = rt;
            m_Transform.m_Destroyed = true;
            m_Transform = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(result);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> result)
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    result.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(result);
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                {
                    t.m_GameObject.CollectComponents(result);
                }
            }
            return result.ToArray();
        }

        public bool CompareTag(string tag)
        {
            // Plain string comparison here. Unity logs an error when the tag is not defined.
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool absolute = name[0] == '/';
            string[] parts = (absolute ? name.Substring(1) : name).Split('/');
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.m_GoName != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.m_Transform;
                int i = parts.Length - 1;
                while (i > 0 && t.m_Parent != null && t.m_Parent.m_GameObject.m_GoName == parts[i - 1])
                {
                    t = t.m_Parent;
                    i--;
                }
                if (i == 0 && (!absolute || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }
    }
}
