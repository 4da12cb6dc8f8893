// Part of the plain stand-in for the Unity engine (Instantiate: copies a hierarchy the way Unity's serializer does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    // A clone gets the serialized fields of the original (public or [SerializeField] in scripts, every field not
    // marked [NonSerialized] in the stand-in's own types); arrays, lists and [Serializable] data are copied, and
    // every reference to an object inside the cloned hierarchy points at its clone. Other fields keep the values
    // the constructor gives them, as in Unity.
    internal static class Cloner
    {
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject srcRoot = srcGo ?? srcComp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(srcRoot, map, sources);
            root.name = srcRoot.name + "(Clone)";
            foreach (Component src in sources)
            {
                Component dst = (Component)map[src];
                CopyFields(src, dst, map);
                dst.OnCloned();
            }
            if (parent != null)
            {
                root.m_Transform.m_Parent = parent;
                parent.m_Children.Add(root.m_Transform);
            }
            foreach (Component src in sources)
            {
                Component dst = (Component)map[src];
                if (!(dst is Transform))
                {
                    PlayerLoop.ComponentCloned(dst);
                }
            }
            if (root.activeInHierarchy)
            {
                PlayerLoop.Activate(root);
            }
            return srcGo != null ? (Object)root : map[srcComp];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.name);
            if (src.m_Transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                sources.Add(c);
                if (c is Transform)
                {
                    map[c] = go.m_Transform;
                    continue;
                }
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.m_GameObject = go;
                go.m_Components.Add(d);
                map[c] = d;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cg = CloneTree(child.m_GameObject, map, sources);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsCopied(f))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                    }
                }
            }
        }

        private static bool IsCopied(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
            {
                return false;
            }
            if (f.DeclaringType.Assembly == s_Engine)
            {
                return true;
            }
            if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            return IsSerializable(f.FieldType, 0);
        }

        private static bool IsSerializable(Type t, int depth)
        {
            if (depth > 8)
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            }
            if (t.IsValueType && t.Assembly == s_Engine)
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the clone here. Unity's serializer works differently: it
            // gives the clone an empty string, an empty array or list, or a new instance of a
            // [Serializable] class for such a field.
            if (v == null)
            {
                return null;
            }
            Object o = v as Object;
            if ((object)o != null)
            {
                Object r;
                return map.TryGetValue(o, out r) ? r : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate)
            {
                return v;
            }
            Array a = v as Array;
            if (a != null)
            {
                if (a.Rank != 1)
                {
                    return v;
                }
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in src)
                {
                    n.Add(CopyValue(e, map, depth + 1));
                }
                return n;
            }
            UnityEventBase ev = v as UnityEventBase;
            if (ev != null)
            {
                return ev.CloneRemapped(map);
            }
            // A reference-type value from the engine assembly that is not an Object or a
            // UnityEventBase is shared with the original here. Unity instead gives the clone its
            // own copy of serialized engine data such as an AnimationCurve.
            if (t.Assembly == s_Engine || t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false) || depth > 8)
            {
                return v;
            }
            // The copy takes the value's runtime type, so a field declared as a base class that
            // holds a derived instance keeps the derived instance. Unity without
            // [SerializeReference] serializes the field by its declared type and drops the derived
            // part.
            object copy = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsCopied(f))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                    }
                }
            }
            return copy;
        }
    }
}
