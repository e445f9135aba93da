// Stand-in for Unity's player loop: the scene's objects, script messages, Start queue, coroutines, Invoke timers, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedTimeLeft;

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float due, rate;
            internal int frame;
        }

        internal static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            float frameDelta = Time.deltaTime;
            fixedTimeLeft += frameDelta;
            // Fixed steps catch up with the whole scaled frame time, with no cap like Unity's
            // Time.maximumDeltaTime, so one long frame runs as many FixedUpdate and physics steps
            // as fit in it.
            while (Time.fixedDeltaTime > 0 && fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            foreach (Action hook in Host.FrameHooks.ToArray()) Guard(hook);
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            Broadcast("LateUpdate");
            FlushDestroys();
        }

        internal static void ResetAll()
        {
            // OnDestroy handlers may make new objects; those go too.
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray()) if (go.transform.parentT is null) DestroyNow(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            fixedTimeLeft = 0;
        }

        internal static Component Create(Type type, GameObject owner)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = owner;
            owner.components.Add(c);
            return c;
        }

        internal static void SwapToRect(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { go = go, lp = old.lp, lr = old.lr, ls = old.ls, parentT = old.parentT };
            if (old.parentT is object) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children) child.parentT = rt;
            rt.children.AddRange(old.children);
            go.components[0] = rt;
            old.destroyed = true;
        }

        // The first activation runs Awake; OnEnable when enabled; Start is queued for the next frame.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.self && go.activeInHierarchy) Activate(child.gameObject);
            }
        }

        // OnDisable, and the object's coroutines die.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(r => ReferenceEquals(r.owner, mb));
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.self) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.awoken || mb.go.isAsset || !mb.go.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed || mb.started) pendingStart.Remove(mb);
                    if (mb.destroyed || mb.started || !mb.enabled || !mb.go.activeInHierarchy || destroyQueue.Contains(mb) || destroyQueue.Contains(mb.go)) continue;
                    pendingStart.Remove(mb);
                    mb.started = any = true;
                    Call(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy) Call(mb, message);
                }
            }
        }

        // Messages are found by name on the runtime type and its bases, any visibility; a method without the
        // arguments also takes the message, as in Unity. An IEnumerator result runs as a coroutine (IEnumerator Start).
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null && args.Length > 0)
            {
                m = FindMethod(mb.GetType(), name, 0);
                args = new object[0];
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(flags), m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.go.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds waits scaled time (and at least a frame).
        static void Advance(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.frame = Time.frameCount;
            // Any other yielded value waits only one frame here, including a nested Coroutine,
            // WaitForEndOfFrame or WaitForFixedUpdate. Unity waits for that coroutine to finish,
            // for the end of the frame, or for the next fixed step.
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.MinValue;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.FindAll(which)) c.done = true;
            coroutines.RemoveAll(which);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Time.frameCount > c.frame && Time.time >= c.until) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.time + delay, rate = rate, frame = Time.frameCount });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                while (invokes.Contains(e) && Time.frameCount > e.frame && Time.time >= e.due)
                {
                    if (e.rate > 0) e.due += e.rate;
                    else invokes.Remove(e);
                    MethodInfo m = FindMethod(e.owner.GetType(), e.name, 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    else Call(e.owner, e.name);
                }
            }
        }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Retire(mb, c.go.activeInHierarchy && !c.go.isAsset);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // OnDisable on all, then OnDestroy on those that woke; children go with their parent.
        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Gather(go, all);
            if (!go.isAsset && go.activeInHierarchy) Deactivate(go);
            foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb) Retire(mb, false);
            go.transform.Attach(null);
            foreach (GameObject g in all)
            {
                objects.Remove(g);
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, all);
        }

        static void Retire(MonoBehaviour mb, bool disable)
        {
            StopCoroutines(r => ReferenceEquals(r.owner, mb));
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            pendingStart.Remove(mb);
            if (disable && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
            if (mb.awoken && !mb.go.isAsset) Call(mb, "OnDestroy");
        }

        // A GameObject stored as an asset (prefab) leaves the scene: no messages, not found, only copied.
        internal static void MarkAsset(Object asset)
        {
            if (!(asset is GameObject go)) return;
            var all = new List<GameObject>();
            Gather(go, all);
            foreach (GameObject g in all)
            {
                g.isAsset = true;
                objects.Remove(g);
                foreach (Component c in g.components)
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    pendingStart.Remove(mb);
                    StopCoroutines(r => ReferenceEquals(r.owner, mb));
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                }
            }
        }
    }
}
