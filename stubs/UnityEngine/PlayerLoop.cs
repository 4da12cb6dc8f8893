// Part of the plain stand-in for the Unity engine (the player loop: messages, frames, coroutines, destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Coroutine,
            Async
        }

        internal class InvokeEntry
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal float m_Time;
            internal float m_Repeat;
        }

        private class DestroyEntry
        {
            internal Object m_Object;
            internal float m_Time;
        }

        internal static int s_BuildingAsset;
        internal static bool s_InFrame;
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static List<GameObject> s_GameObjects = new List<GameObject>();
        private static List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static List<DestroyEntry> s_DestroyQueue = new List<DestroyEntry>();
        private static List<KeyValuePair<string, bool>> s_PendingScenes = new List<KeyValuePair<string, bool>>();
        internal static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Clear()
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            s_PendingScenes.Clear();
            s_Scenes.Clear();
            s_InFrame = false;
            s_BuildingAsset = 0;
        }

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset)
            {
                s_GameObjects.Add(go);
            }
        }

        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> result = new List<GameObject>(s_GameObjects.Count);
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed)
                {
                    result.Add(go);
                }
            }
            return result;
        }

        // ---- messages ----

        private static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_Methods.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                s_Methods[type] = cache;
            }
            MethodInfo found;
            if (cache.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition)
                    {
                        found = mi;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[name] = found;
            return found;
        }

        // Sends a parameterless message to a behaviour; an exception is logged and the caller goes on.
        internal static void Send(Behaviour b, string name)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            MethodInfo mi = FindMessage(b.GetType(), name);
            if (mi == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = mi.Invoke(b, null) as IEnumerator;
                if (routine != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // OnApplicationPause(paused) to the behaviours of active objects, as when the window is minimised or restored
        internal static void ApplicationPause(bool paused)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                MethodInfo mi = b.GetType().GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(bool) }, null);
                if (mi == null || b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    mi.Invoke(b, new object[] { paused });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.m_GameObject.m_IsAsset)
            {
                return;
            }
            s_Behaviours.Add(b);
            if (c.m_GameObject.activeInHierarchy)
            {
                AwakeAndEnable(b);
            }
        }

        internal static void ComponentCloned(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !c.m_GameObject.m_IsAsset)
            {
                s_Behaviours.Add(b);
            }
        }

        private static void AwakeAndEnable(Behaviour b)
        {
            if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                b.EngineEnable();
                Send(b, "OnEnable");
            }
        }

        private static void DisableOne(Behaviour b)
        {
            if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Send(b, "OnDisable");
                b.EngineDisable();
            }
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    CollectActive(child.m_GameObject, list);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            List<GameObject> list = new List<GameObject>();
            CollectActive(go, list);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        AwakeAndEnable(b);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            List<GameObject> list = new List<GameObject>();
            CollectActive(go, list);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        DisableOne(b);
                        StopCoroutinesOf(b);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || b.m_GameObject.m_IsAsset || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                AwakeAndEnable(b);
            }
            else
            {
                DisableOne(b);
            }
        }

        private static void StopCoroutinesOf(Behaviour b)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == b)
                {
                    c.m_Done = true;
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float time)
        {
            // Outside a frame the destroy waits for the end of the next frame.
            s_DestroyQueue.Add(new DestroyEntry { m_Object = obj, m_Time = time });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Behaviour b = comp as Behaviour;
                if (b != null)
                {
                    DisableOne(b);
                    if (b.m_Awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                    StopCoroutinesOf(b);
                }
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            List<GameObject> all = new List<GameObject>();
            CollectAll(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is Behaviour)
                    {
                        StopCoroutinesOf((Behaviour)c);
                    }
                }
                g.m_Destroyed = true;
            }
        }

        private static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectAll(child.m_GameObject, list);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name, bool additive)
        {
            // Outside a frame the scene is built at once, while Unity's SceneManager.LoadScene
            // never completes immediately and finishes in the next frame.
            if (s_InFrame)
            {
                s_PendingScenes.Add(new KeyValuePair<string, bool>(name, additive));
            }
            else
            {
                LoadSceneNow(name, additive);
            }
        }

        private static void LoadSceneNow(string name, bool additive)
        {
            Action build;
            if (name == null || !s_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                Time.s_LevelLoadTime = Time.s_Time;
            }
            Application.s_LoadedLevelName = name;
            build();
        }

        // ---- coroutines ----

        internal static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.m_Done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_Frame = Time.frameCount;
                c.m_WaitOn = y;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    c.m_Wait = WaitKind.Seconds;
                    c.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = WaitKind.EndOfFrame;
                }
                else if (y is Coroutine)
                {
                    c.m_Wait = WaitKind.Coroutine;
                }
                else if (y is AsyncOperation)
                {
                    c.m_Wait = WaitKind.Async;
                }
                else
                {
                    c.m_Wait = WaitKind.NextFrame;
                }
                return;
            }
        }

        private static bool Alive(Coroutine c)
        {
            if (c.m_Done)
            {
                return false;
            }
            if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
            {
                c.m_Done = true;
                return false;
            }
            return true;
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!Alive(c) || c.m_Frame >= Time.frameCount)
                {
                    continue;
                }
                bool ready;
                switch (c.m_Wait)
                {
                    case WaitKind.Seconds:
                        ready = Time.time >= c.m_Until - 0.00001f;
                        break;
                    case WaitKind.EndOfFrame:
                        ready = false;
                        break;
                    case WaitKind.Coroutine:
                        ready = ((Coroutine)c.m_WaitOn).m_Done;
                        break;
                    case WaitKind.Async:
                        ready = ((AsyncOperation)c.m_WaitOn).isDone;
                        break;
                    default:
                        ready = true;
                        break;
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }

        private static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Wait == WaitKind.EndOfFrame && Alive(c))
                {
                    Step(c);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.m_Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.m_Time - 0.00001f)
                {
                    continue;
                }
                if (e.m_Repeat > 0f)
                {
                    e.m_Time += e.m_Repeat;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                MethodInfo mi = FindMessage(e.m_Owner.GetType(), e.m_Method);
                if (mi == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Method + " couldn't be called.");
                    continue;
                }
                Send(e.m_Owner, e.m_Method);
            }
        }

        // ---- the frame ----

        private static void ForEachStarted(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy)
                {
                    Send(b, message);
                }
            }
        }

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            s_InFrame = true;
            try
            {
                foreach (Behaviour b in s_Behaviours.ToArray())
                {
                    if (!b.m_Started && !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.m_GameObject.activeInHierarchy)
                    {
                        b.m_Started = true;
                        Send(b, "Start");
                    }
                }
                ForEachStarted("Update");
                ResumeCoroutines();
                RunInvokes();
                foreach (Behaviour b in s_Behaviours.ToArray())
                {
                    if (!b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy)
                    {
                        b.EngineUpdate();
                    }
                }
                ForEachStarted("LateUpdate");
                // Sent once per frame here; Unity calls OnGUI several times per frame, once for
                // each GUI event such as layout and repaint.
                ForEachStarted("OnGUI");
                ResumeEndOfFrame();
                // Due destroys run after OnGUI and the end-of-frame coroutines, later than in
                // Unity, which carries out a delayed destroy after the current Update loop and
                // before rendering.
                foreach (DestroyEntry e in s_DestroyQueue.ToArray())
                {
                    if (e.m_Time <= Time.time + 0.00001f)
                    {
                        s_DestroyQueue.Remove(e);
                        DestroyNow(e.m_Object);
                    }
                }
            }
            finally
            {
                s_InFrame = false;
            }
            while (s_PendingScenes.Count > 0)
            {
                KeyValuePair<string, bool> p = s_PendingScenes[0];
                s_PendingScenes.RemoveAt(0);
                LoadSceneNow(p.Key, p.Value);
            }
            Input.EndFrame();
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }
    }
}
