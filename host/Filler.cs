// Plays the scene file's part for serialized fields the builders leave unassigned: Unity's serializer
// gives every public or [SerializeField] field a value. Object references get a plain child object
// of the declared type (a field typed as one of the project's components points at the scene's one
// instance of it when there is one); arrays, lists, strings and serializable classes become empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Filler
    {
        private static readonly Assembly s_project = typeof(ScreenManager).Assembly;
        private static HashSet<Component> s_created = new HashSet<Component>();

        // Prefab fields and the component the code takes from their instances (the prefab asset's script)
        public static Dictionary<string, Type> s_prefabComponents = new Dictionary<string, Type>();

        // Fills every project component under roots, and those on the objects it adds
        public static void Fill(List<GameObject> roots)
        {
            Queue<MonoBehaviour> pending = new Queue<MonoBehaviour>();
            foreach (GameObject root in roots)
            {
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    pending.Enqueue(mb);
                }
            }
            s_created.RemoveWhere(c => c == null);
            HashSet<MonoBehaviour> done = new HashSet<MonoBehaviour>();
            while (pending.Count > 0)
            {
                MonoBehaviour mb = pending.Dequeue();
                if (mb.GetType().Assembly == s_project && done.Add(mb))
                {
                    FillObject(mb, mb.GetType(), mb, pending, 0);
                }
            }
        }

        private static void FillObject(object target, Type type, MonoBehaviour owner, Queue<MonoBehaviour> pending, int depth)
        {
            for (Type t = type; t != null && t.Assembly == s_project; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.IsValueType && ft.Assembly == s_project && !ft.IsEnum && depth < 4)
                    {
                        // A serializable struct: its own fields are filled in place
                        object boxed = f.GetValue(target);
                        FillObject(boxed, ft, owner, pending, depth + 1);
                        f.SetValue(target, boxed);
                        continue;
                    }
                    if (f.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = MakeValue(f, owner, pending, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static object MakeValue(FieldInfo f, MonoBehaviour owner, Queue<MonoBehaviour> pending, int depth)
        {
            Type type = f.FieldType;
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Set by code at run time: the scene leaves it empty; so is a link to another object of the owner's own kind (an override)
                if (f.IsDefined(typeof(HideInInspector), false) || type.IsAssignableFrom(f.DeclaringType))
                {
                    return null;
                }
                return MakeReference(f.Name, type, owner, pending);
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && depth < 4)
            {
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor == null)
                {
                    return null;
                }
                object value = ctor.Invoke(null);
                if (type.Assembly == s_project)
                {
                    FillObject(value, type, owner, pending, depth + 1);
                }
                return value;
            }
            return null;
        }

        private static object MakeReference(string fieldName, Type type, MonoBehaviour owner, Queue<MonoBehaviour> pending)
        {
            bool isGameObject = (type == typeof(GameObject));
            if (!isGameObject && !typeof(Component).IsAssignableFrom(type))
            {
                // Art and sound assets stay blank
                return null;
            }
            if (type.Assembly == s_project)
            {
                Component existing = FindInScene(type);
                if (existing != null)
                {
                    return existing;
                }
            }
            if (!isGameObject && type.IsAbstract)
            {
                return null;
            }

            string name = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName;
            if (isGameObject && name.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Type script;
                s_prefabComponents.TryGetValue(fieldName, out script);
                return EngineHost.BuildAsset(() => Prefab(name, script));
            }
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(owner.transform, false);
            if (isGameObject)
            {
                // Plain objects are panels, popups and markers the code shows when needed
                child.SetActive(false);
                return child;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return child.transform;
            }
            Component c = child.AddComponent(type);
            s_created.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                pending.Enqueue(mb);
            }
            return c;
        }

        // A blank prefab asset, with its script's fields filled as the prefab file would
        public static GameObject Prefab(string name, Type script)
        {
            GameObject prefab = new GameObject(name, typeof(RectTransform));
            if (script != null)
            {
                prefab.AddComponent(script);
                Fill(new List<GameObject> { prefab });
            }
            return prefab;
        }

        // A component the builders placed (the filler's own children are one per field)
        private static Component FindInScene(Type type)
        {
            foreach (GameObject root in EngineHost.Roots())
            {
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    if (type.IsInstanceOfType(c) && !s_created.Contains(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
