// Stand-in for the engine's player loop (not part of the real engine's API): the host and tests
// drive frames through this class; the other stand-ins hook into the frame through its events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        // ---- host-facing API ----
        public static float FrameDeltaTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; set; }
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
        public static string LastOpenedUrl { get; internal set; }

        public static void SetScenes(string[] buildScenes, Action<string> buildScene)
        {
            s_SceneNames = buildScenes ?? new string[0];
            s_Builder = buildScene;
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        // Takes an object and its children out of the scene as a prefab asset (stand-in only): object
        // searches don't find it, scene loads don't destroy it, Instantiate copies it (Reset drops it).
        public static void MakeAsset(GameObject root)
        {
            var list = new List<GameObject>();
            Collect(root, list);
            foreach (var go in list) s_Objects.Remove(go);
        }

        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (var so in s_Assets) so.m_Destroyed = true;
            s_Objects.Clear(); s_Behaviours.Clear(); s_Assets.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_DestroyQueue.Clear(); s_AsyncOps.Clear(); s_PendingLoad = -1; s_Suspend = 0; s_InFrame = false;
            s_SceneNames = new string[0]; s_Builder = null;
            SceneManager.s_Active = new Scene { m_Index = -1, m_Name = "" };
            Time.Reset();
            // Random restarts from the fixed seed 12345 on every reset, so random sequences repeat
            // from run to run. Unity seeds its generator differently at each start.
            Random.s_Random = new System.Random(12345);
            Screen.Reset();
            QualitySettings.vSyncCount = 1;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            Application.targetFrameRate = -1;
            FrameDeltaTime = 1f / 60f;
            QuitRequested = false; LastOpenedUrl = null;
            SafeInvoke(ResetHook);
        }

        // ---- hooks for the other stand-ins (same assembly) ----
        internal static event Action FrameStart;    // before anything in a frame (input devices)
        internal static event Action FixedStepEnd;  // after each FixedUpdate pass (physics)
        internal static event Action UpdateEnd;     // after Update and its coroutines, before LateUpdate (tweens)
        internal static event Action ResetHook;     // Engine.Reset: clear the stand-ins' statics

        // ---- state ----
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();
        internal static string[] s_SceneNames = new string[0];
        static Action<string> s_Builder;
        static int s_Suspend, s_PendingLoad = -1;
        static bool s_InFrame;

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double time; public bool cancelled; }

        static void SafeInvoke(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
                try { h(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- the frame ----
        public static void Step()
        {
            s_InFrame = true;
            try
            {
                // Each frame advances by the host-set FrameDeltaTime rather than by measured
                // wall-clock time, and no Time.maximumDeltaTime clamp is applied. Unity, by
                // contrast, measures each frame and clamps deltaTime to that maximum.
                float dt = FrameDeltaTime;
                Time.s_UnscaledDeltaTime = dt;
                Time.s_UnscaledTime += dt;
                Time.s_DeltaTime = dt * Time.timeScale;
                Time.s_Time += Time.s_DeltaTime;
                Time.frameCount++;

                SafeInvoke(FrameStart);
                ProcessAsyncLoads();
                RunStarts();

                int steps = 0;
                // At most 10 fixed steps run per frame, and any backlog left after that is dropped
                // by moving the fixed clock up to the frame time. Unity instead limits catch-up
                // through Time.maximumDeltaTime, not through a step count. For example, with
                // fixedDeltaTime 0.02 and a 0.5 s frame, 25 steps are due, but only 10 run (0.2 s)
                // and the remaining 0.3 s is skipped.
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && steps < 10)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    try
                    {
                        CallAll("FixedUpdate");
                        SafeInvoke(FixedStepEnd);
                        ResumeCoroutines(1);
                    }
                    finally { Time.s_InFixed = false; }
                    RunStarts();
                    steps++;
                }
                if (steps == 10) Time.s_FixedTime = Time.s_Time;

                CallAll("Update");
                ResumeCoroutines(0);
                ProcessInvokes();
                SafeInvoke(UpdateEnd);
                CallAll("LateUpdate");
                ResumeCoroutines(2);
                ProcessDestroyQueue();
                if (s_PendingLoad >= 0) { int i = s_PendingLoad; s_PendingLoad = -1; DoLoad(i); }
                Compact();
            }
            finally { s_InFrame = false; }
        }

        static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Started && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;

        static void CallAll(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (Runs(mb)) CallMessage(mb, message);
        }

        static void RunStarts()
        {
            if (s_Suspend > 0) return;
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy)
                {
                    mb.m_Started = true;
                    CallMessage(mb, "Start");
                }
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(o => o.m_Destroyed);
            s_Assets.RemoveAll(o => o.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        // ---- messages (found by reflection; the most-derived declaration, private ones too) ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_Methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == argc) { found = m; break; }
                if (found != null) break;
            }
            return s_Methods[(type, name, argc)] = found;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static void CallMessage(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message, 0);
            if (m == null) return;
            if (Call(mb, m, null) is IEnumerator routine && !mb.m_Destroyed) StartCoroutine(mb, routine);
        }

        // SendMessage / Invoke by name; returns whether a receiver was found.
        internal static bool CallMethod(MonoBehaviour mb, string name, params object[] args)
        {
            int argc = args == null ? 0 : args.Length;
            var m = FindMethod(mb.GetType(), name, argc);
            if (m == null && argc > 0) { m = FindMethod(mb.GetType(), name, 0); args = null; }
            if (m == null) return false;
            Call(mb, m, args);
            return true;
        }

        // ---- object life ----
        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var old = go.m_Transform;
                if (old != null && (type == old.GetType() || !type.IsSubclassOf(old.GetType()))) return old;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.m_GameObject = go;
                if (old != null)
                {
                    t.m_Parent = old.m_Parent;
                    if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
                    t.m_Children.AddRange(old.m_Children);
                    foreach (var ch in t.m_Children) ch.m_Parent = t;
                    t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                    old.m_Destroyed = true;
                    go.m_Components[go.m_Components.IndexOf(old)] = t;
                }
                else go.m_Components.Add(t);
                go.m_Transform = t;
                return t;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.m_Type0.IsAbstract && !rc.m_Type0.IsInterface && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            FillSerialized(c, 0);
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                if (s_Suspend == 0 && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; CallMessage(mb, "Awake"); }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            CallMessage(mb, "OnDisable");
        }

        // Awake/OnEnable for everything created or activated while messages were held back.
        static void Resume()
        {
            if (--s_Suspend > 0) return;
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy && (!mb.m_Awoken || (mb.m_Enabled && !mb.m_OnEnableCalled)))
                    Wake(mb);
        }

        internal static ScriptableObject CreateScriptableObject(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            FillSerialized(so, 0);
            s_Assets.Add(so);
            CallMethod(so, "Awake");
            CallMethod(so, "OnEnable");
            return so;
        }

        static void CallMethod(ScriptableObject so, string name)
        {
            var m = FindMethod(so.GetType(), name, 0);
            if (m != null) Call(so, m, null);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            if (value && b is Animator animator && s_Suspend == 0 && animator.m_GameObject.activeInHierarchy) animator.Restart();
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken || s_Suspend > 0 || !mb.m_GameObject.activeInHierarchy) return;
            if (value) Wake(mb); else Sleep(mb);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            HierarchyActiveChanged(go, was);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_Destroyed || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go);
            else if (s_Suspend == 0) { RestartAnimators(go); Activate(go); }
        }

        // An Animator enabled again starts over, before the scripts of the activated objects wake
        // (so what their Awake/OnEnable sets on it holds).
        static void RestartAnimators(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is Animator animator && animator.m_Enabled && !animator.m_Destroyed) animator.Restart();
            foreach (var ch in go.m_Transform.m_Children.ToArray()) RestartAnimators(ch.gameObject);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    Sleep(mb);
                    StopCoroutines(mb);
                }
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
        }

        internal static void MarkDontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.m_Transform.root.gameObject.m_DontDestroy = true;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
            {
                foreach (var go in s_Objects.ToArray())
                    if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy)) yield return go;
                yield break;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (var so in s_Assets.ToArray()) if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
                yield break;
            }
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && (includeInactive || go.activeInHierarchy))
                    foreach (var c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t) =>
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.s_Time + t : double.MinValue));

        static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 4 && s_DestroyQueue.Count > 0; pass++)
            {
                var due = s_DestroyQueue.FindAll(p => p.Value <= Time.s_Time);
                if (due.Count == 0) break;
                s_DestroyQueue.RemoveAll(p => p.Value <= Time.s_Time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb) Sleep(mb);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
                    g.m_Destroyed = true;
                }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Sleep(mb);
                    if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                    Forget(mb);
                }
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject so) CallMethod(so, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.gameObject, list);
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            foreach (var e in s_Invokes) if (e.owner == mb) e.cancelled = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner == mb) c.m_Done = true;
        }

        static void StepCoroutine(Coroutine c)
        {
            c.m_SteppedFrame = Time.frameCount;
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = cur;
                if (cur is WaitForSeconds w) c.m_WaitUntil = (float)(Time.time + (double)w.m_Seconds);
                return;
            }
        }

        // A coroutine waiting on a finished one goes on at once, as in the engine.
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (var w in s_Coroutines.ToArray())
                if (w.m_Wait == c && !w.m_Done && !w.m_Owner.m_Destroyed && w.m_Owner.m_GameObject.activeInHierarchy) { w.m_Wait = null; StepCoroutine(w); }
        }

        // phase 0: after Update; 1: after a fixed step; 2: end of frame
        static void ResumeCoroutines(int phase)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                var w = c.m_Wait;
                bool ready;
                if (phase == 1) ready = w is WaitForFixedUpdate;
                else if (phase == 2) ready = w is WaitForEndOfFrame;
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || c.m_SteppedFrame == Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.m_WaitUntil;
                else if (w is Coroutine inner) ready = inner.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) StepCoroutine(c);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            if (mb.m_Destroyed) return;
            s_Invokes.Add(new InvokeEntry { owner = mb, name = name, time = Time.time + (double)time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in s_Invokes) if (e.owner == mb && (name == null || e.name == name)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (var e in s_Invokes) if (!e.cancelled && e.owner == mb && (name == null || e.name == name)) return true;
            return false;
        }

        static void ProcessInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + 1e-6 < e.time) continue;
                e.cancelled = true;
                if (!CallMethod(e.owner, e.name))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
        }

        // ---- scenes ----
        internal static int SceneIndex(string name) => Array.IndexOf(s_SceneNames, name);

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= s_SceneNames.Length) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            if (s_InFrame) s_PendingLoad = index; else DoLoad(index);
        }

        internal static AsyncOperation LoadSceneAsync(int index)
        {
            if (index < 0 || index >= s_SceneNames.Length) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return null; }
            var op = new AsyncOperation { m_StartFrame = Time.frameCount };
            op.m_Activate = () => DoLoad(index);
            s_AsyncOps.Add(op);
            return op;
        }

        static void ProcessAsyncLoads()
        {
            foreach (var op in s_AsyncOps.ToArray())
            {
                // An async load does its loading on the first frame after the request, setting
                // progress straight to 0.9. In that same step it activates if allowSceneActivation
                // is true. Unity's load takes as many frames as the real loading needs and reports
                // progress values in between.
                if (Time.frameCount <= op.m_StartFrame) continue;
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                s_AsyncOps.Remove(op);
                op.m_Activate();
                op.Complete();
            }
        }

        static void DoLoad(int index)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            Compact();
            var scene = new Scene { m_Index = index, m_Name = s_SceneNames[index] };
            SceneManager.s_Active = scene;
            s_Suspend++;
            // Scene contents come from the host callback given to SetScenes, which is called with
            // the scene name, instead of from scene assets. With no callback set, the old roots
            // are destroyed and the new scene stays empty. An exception from the callback is
            // logged, and Resume still runs.
            try { s_Builder?.Invoke(scene.m_Name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Resume(); }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)s_MemberwiseClone.Invoke(original, null);
                var map0 = new Dictionary<object, object>();
                CopyFields(original, copy, map0, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) s_Assets.Add(so);
                return copy;
            }
            s_Suspend++;
            var map = new Dictionary<object, object>();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                if (!Object.IsNull(parent)) root.m_Transform.SetParent(parent, false);
                if (setPose) { root.m_Transform.position = position; root.m_Transform.rotation = rotation; }
            }
            finally { Resume(); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform st)
                {
                    var t = (Transform)AddComponent(go, st.GetType());
                    t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
                    map[st] = t;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (copy is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
                if (copy is MonoBehaviour mb) s_Behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cc = CloneTree(ch.gameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // ---- the engine serializer's rules ----
        static readonly Assembly s_StubAssembly = typeof(Engine).Assembly;

        // Fields the serializer keeps: stand-in types keep all their state; the game's types keep
        // public and [SerializeField] fields.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool standInState)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if ((standInState && t.Assembly == s_StubAssembly) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                        yield return f;
                }
        }

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, bool> s_HoldsRefs = new Dictionary<Type, bool>();

        static bool HoldsReferences(Type t)
        {
            if (s_HoldsRefs.TryGetValue(t, out var r)) return r;
            s_HoldsRefs[t] = false;
            if (!t.IsPrimitive && !t.IsEnum && !(t.Namespace ?? "").StartsWith("System"))
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((!f.FieldType.IsValueType && f.FieldType != typeof(string)) || (f.FieldType.IsValueType && f.FieldType != t && HoldsReferences(f.FieldType))) { r = true; break; }
            return s_HoldsRefs[t] = r;
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Fills the null fields the serializer never leaves null.
        internal static void FillSerialized(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType(), false))
            {
                var ft = f.FieldType;
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft)) v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft)) v = Activator.CreateInstance(ft, true);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (IsSerializableClass(v.GetType()) && v.GetType().Assembly != s_StubAssembly) FillSerialized(v, depth + 1);
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType(), true))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in src) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return Activator.CreateInstance(t, v);
            if (t.IsValueType)
            {
                if (!HoldsReferences(t)) return v;
                CopyFields(v, v, map, depth + 1); // v is a fresh box
                return v;
            }
            if ((t.Assembly == s_StubAssembly && !(v is Delegate)) || IsSerializableClass(t))
            {
                var n = s_MemberwiseClone.Invoke(v, null);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
