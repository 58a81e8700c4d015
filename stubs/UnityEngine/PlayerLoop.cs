// Stand-in for the Unity player loop: it sends the MonoBehaviour messages that scripts declare
// (found by reflection, as Unity does: Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnLevelWasLoaded, OnApplicationQuit), runs coroutines, Invoke and InvokeRepeating on
// a game clock, and destroys objects at the end of the frame. Each frame advances Time by a
// fixed step; a frame waits in real time only for pending WWW requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal object waitingOn;
        internal readonly Stack<IEnumerator> nested = new Stack<IEnumerator>();
        internal bool done;
        internal float resumeAt;
    }

    public static class PlayerLoop
    {
        /// <summary>Game time that one frame advances.</summary>
        public const float FrameStep = 1f / 30f;

        internal static bool buildingAsset;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>A fresh player: every object goes, with its coroutines and timers, but the
        /// persistent objects that the game's code made for itself outside a scene (its static
        /// singletons, which live as long as the process).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !(go.keepOnLoad && !go.partOfScene)) DestroyNow(go);
            foreach (var go in objects.ToArray())
                if (go.destroyed) objects.Remove(go);
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            Time.Reset();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.destroyed && !o.isAsset).ToArray();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            WWW.WaitForPending();
            RunStarts();
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) CallMessage(b, "Update", null, false);
            ResumeCoroutines(false);
            RunInvokes();
            // Physics advances once per frame by the frame step, after Update, coroutines and
            // invokes, and no FixedUpdate message is sent, unlike Unity, which steps physics on
            // its fixed timestep, together with FixedUpdate, before Update.
            PhysicsStep.Run(FrameStep);
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) CallMessage(b, "LateUpdate", null, false);
            ResumeCoroutines(true);
            ProcessDestroys();
            UnityEngine.SceneManagement.SceneManager.LoadPending();
            Time.Advance(FrameStep);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            do RunFrame(); while (Time.time < end);
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed).ToArray();
                if (pending.Length == 0) return;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                    b.started = true;
                    CallMessage(b, "Start", null, false);
                }
            }
        }

        internal static void Added(Behaviour b)
        {
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake", null, false);
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                CallMessage(b, "OnEnable", null, false);
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                CallMessage(b, "OnDisable", null, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        /// <summary>Recomputes activeInHierarchy below go and sends Awake/OnEnable/OnDisable.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.isAsset) return;
            var parent = go.transform.parent;
            bool parentActive = parent == null || parent.gameObject.activeInHierarchyCached;
            Refresh(go.transform, parentActive);
        }

        // As in Unity, the whole hierarchy's active state changes first, then the messages go out
        // (a parent's Awake/OnEnable finds its active children).
        static void Refresh(Transform t, bool parentActive)
        {
            var changed = new List<GameObject>();
            MarkActive(t, parentActive, changed);
            foreach (var go in changed)
            {
                bool now = go.activeInHierarchyCached;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is Behaviour b)) continue;
                    if (now) Activate(b);
                    else
                    {
                        Deactivate(b);
                        if (b is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        static void MarkActive(Transform t, bool parentActive, List<GameObject> changed)
        {
            var go = t.gameObject;
            if (go.destroyed || go.isAsset) return;
            bool now = parentActive && go.activeSelfFlag;
            if (now != go.activeInHierarchyCached)
            {
                go.activeInHierarchyCached = now;
                changed.Add(go);
            }
            foreach (var child in t.children) MarkActive(child, now, changed);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message on a behaviour if it declares it; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool CallMessage(Behaviour b, string name, object arg, bool allowArg)
        {
            var m = FindMethod(b.GetType(), name, 0);
            object[] args = new object[0];
            if (allowArg && (arg != null || m == null))
            {
                var m1 = FindMethod(b.GetType(), name, 1);
                if (m1 != null) { m = m1; args = new[] { arg }; }
            }
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.nested.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        // Advances a coroutine to its next yield and records what it waits on.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.nested.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (!more)
                {
                    c.nested.Pop();
                    if (c.nested.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator inner) { c.nested.Push(inner); continue; }
                c.waitingOn = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt - 1e-4f;
            if (y is Coroutine other) return other.done;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is WWW www) return www.isDone;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-4f) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!CallMessage(i.owner, i.method, null, false))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (var pair in toDestroy.ToArray())
            {
                if (pair.Value > Time.time + 1e-4f) continue;
                toDestroy.Remove(pair);
                if (!pair.Key.destroyed) DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.destroyed = true;
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    CancelInvokes(mb, null);
                }
                Deactivate(b);
                if (b.awoken) CallMessage(b, "OnDestroy", null, false);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every object that is not kept by DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.isActiveAndEnabled) CallMessage(b, message, arg, true);
        }
    }
}
