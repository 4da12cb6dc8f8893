// Part of the plain stand-in for the Unity engine (Component, Behaviour, Transform, RectTransform).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetName()
        {
            return m_GameObject.name;
        }

        internal override void SetName(string value)
        {
            m_GameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return m_GameObject.GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInParent<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        // Called on the clone after Instantiate copied this component (stand-in bookkeeping).
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnableCalled;
        [NonSerialized] internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                PlayerLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        // Engine-side hooks for the stand-in's own behaviours (Animator); scripts use the messages.
        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal virtual void EngineUpdate()
        {
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Quaternion m_LocalRotation = Quaternion.identity;

        internal void TakeOver(Transform old)
        {
            m_GameObject = old.m_GameObject;
            m_Parent = old.m_Parent;
            m_Children = old.m_Children;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalScale = old.m_LocalScale;
            m_LocalRotation = old.m_LocalRotation;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            }
            foreach (Transform c in m_Children)
            {
                c.m_Parent = this;
            }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        // World values: parent offsets added, scale and rotation ignored (no real transform maths in the stand-in).
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        /// <summary>
        /// Returns and sets the local rotation, ignoring every parent; in Unity this is the world
        /// rotation, combined through the parents.
        /// </summary>
        public Quaternion rotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Like rotation, this is the local value here, where Unity gives world angles.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Adds the angles to the current Euler angles. Unity's default Space.Self multiplies
        /// localRotation by Quaternion.Euler of the angles, which gives a different result once
        /// more than one axis is turned.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = Quaternion.Euler(m_LocalRotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 world = position;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                m_GameObject.m_DontDestroyOnLoad = false;
            }
            // Only the position is kept. Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive)
                {
                    PlayerLoop.Activate(m_GameObject);
                }
                else
                {
                    PlayerLoop.Deactivate(m_GameObject);
                }
            }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here; in Unity it gives its index among the scene's root objects.
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Roots are not reordered here, while Unity reorders them in the scene.
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_Children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.m_GameObject.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        // The stand-in has no layout pass: the rect is the size delta around the pivot.
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>
        /// Corners are the rect moved by position, with no scale or rotation. Unity transforms them
        /// by the full world matrix.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            Vector3 p = position;
            fourCornersArray[0] = p + new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = p + new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = p + new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = p + new Vector3(r.xMax, r.yMin, 0f);
        }
    }
}
