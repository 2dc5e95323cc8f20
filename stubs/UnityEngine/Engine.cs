// Stand-in for Unity's player loop: the control surface that the host drives (scene load, frame
// stepping, quit) and the bookkeeping behind the lifecycle, messages, coroutines, delayed
// destroys and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        private static bool sceneLoadRequested;

        /// <summary>Builds the scene's objects; called on every scene load.</summary>
        public static Action SceneBuilder;
        /// <summary>Where Debug.Log and the device stand-ins print.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by script messages, as Unity logs and survives them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        /// <summary>The scene's root objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        internal static void Print(string line) => Output?.Invoke(line);

        /// <summary>Loads the scene: builds it, then Awake and OnEnable of every active object, then Start.</summary>
        public static void LoadScene()
        {
            loading = true;
            try { SceneBuilder?.Invoke(); }
            finally { loading = false; }
            foreach (GameObject root in roots.ToArray())
                if (root.activeInHierarchy) ActivateTree(root);
            RunStarts();
        }

        /// <summary>Clears everything, statics of the engine included, as a fresh start of the app.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear(); Errors.Clear();
            sceneLoadRequested = false; QuitRequested = false;
            Time.Reset(); Input.Reset();
            Physics2D.Reset();
        }

        internal static void RequestSceneLoad() => sceneLoadRequested = true;

        /// <summary>One frame: starts, FixedUpdate and a physics step, Update, coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate runs exactly once per Step, and the physics step uses that frame's
            // Time.deltaTime. Unity runs FixedUpdate on a fixed timestep instead, zero or several
            // times per frame.
            Broadcast("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            RunStarts();
            Broadcast("Update");
            StepCoroutines(false);
            Broadcast("LateUpdate");
            StepCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
            if (sceneLoadRequested)
            {
                sceneLoadRequested = false;
                foreach (GameObject root in roots.ToArray())
                    if (!root.keepOnLoad) DestroyNow(root);
                LoadScene();
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.destroyed) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        private static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
            }
        }

        private static void Broadcast(string message)
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, message, null);
        }

        /// <summary>Sends a message to every live behaviour that has it, such as OnApplicationPause.</summary>
        public static void BroadcastMessage(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb)) Send(mb, message, value);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named method if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) SendEnable(mb);
        }

        internal static void SendEnable(MonoBehaviour mb)
        {
            if (mb.enableSent) return;
            mb.enableSent = true;
            Send(mb, "OnEnable", null);
        }

        internal static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Send(mb, "OnDisable", null);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Activate(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    SendDisable(mb);
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        private static void Advance(Coroutine co)
        {
            co.advancedFrame = Time.frameCount;
            co.waitFor = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.timeAsDouble >= co.resumeAt - 1e-6;
                case WaitUntil u: return !endOfFrame && u.predicate();
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.advancedFrame == Time.frameCount && !(endOfFrame && co.waitFor is WaitForEndOfFrame)) continue;
                if (Ready(co, endOfFrame)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, Time.timeAsDouble + t));
        }

        private static void ProcessDestroys()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.at > Time.timeAsDouble + 1e-6) continue;
                pendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy) SendDisable(mb);
                    StopCoroutines(mb);
                    if (mb.awoken) Send(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- instantiate ----

        internal static GameObject Clone(GameObject src, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { loading = wasLoading; }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                // Only the world position is carried over: rotation is copied as is and localScale
                // is not adjusted for the parent. With worldPositionStays true, Unity's
                // Instantiate also keeps the world rotation and scale.
                if (worldPositionStays) copy.transform.position = src.transform.position;
            }
            if (copy.activeInHierarchy && !loading) ActivateTree(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.rotation = src.transform.rotation;
            if (!src.activeSelf) go.SetActive(false);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                if (cc is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                // Every instance field is copied, including private and non-serialized ones, so
                // the clone shares whatever the original holds in fields Unity would not
                // serialize, such as a Dictionary. Unity copies only serialized fields, so in
                // Unity such fields keep their initial values in the clone.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // An array with a primitive element type skips this branch and is returned by
            // reference at the end, so the original and the clone share one array. Unity gives the
            // clone its own copy.
            if (value is Array arr && arr.GetType().GetElementType() is Type et && !et.IsPrimitive)
            {
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other values, including instances of plain serializable classes, are shared by
            // reference. Unity deep-copies serializable class fields into the clone.
            return value;
        }
    }
}
