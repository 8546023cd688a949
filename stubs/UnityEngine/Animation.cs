// Stand-in for the engine's animation: Animator, AnimatorStateInfo, RuntimeAnimatorController.
// An Animator keeps its parameters while enabled; enabling it again (its GameObject activated or
// enabled = true) restarts it: parameters cleared, back to the default state. With a controller it also plays states and sends their
// animation events. The controller is made from a per-animator data file in plain JSON:
//   {"states":[
//     {"name":"idle","bool":"idle","trigger":null,"length":0.5,"loop":true,"next":null,
//      "events":[{"time":0.3,"function":"AnimationTrigger","intParameter":0,"floatParameter":0,"stringParameter":""}]}
//   ]}
// - "name": the state; Play(hash) finds it by the hash that GetCurrentAnimatorStateInfo gives.
// - "bool": the state is entered when SetBool turns this parameter from false to true. When the
//   current state's own bool goes false, the first state whose bool is true is entered, if any.
// - "trigger": the state is entered when SetTrigger sets this trigger (consumed at once; a
//   trigger no state takes is dropped).
// - "length" (seconds) and "loop": at the end the state starts again, or goes to "next" (a state
//   name), or else holds on its last frame. The first state is the default one.
// - "events": at "time" (seconds into the state) "function" is called on every MonoBehaviour of
//   the Animator's GameObject, with intParameter, floatParameter or stringParameter when the
//   method takes an int, float or string. Time runs at Time.deltaTime x speed, after Update.
//   An event with "next" and "bool" instead of "function" is a transition at that time: when
//   that bool parameter is true, the state goes on to the state named "next".
// - "ints" (optional): {"introModifier":1}: the state is only entered (by its bool) while these
//   integer parameters hold these values (a trigger's state too); SetInteger moves between such
//   states of one bool.
//   A state with "ints" and neither bool nor trigger is entered when SetInteger makes them hold.
// - "bools" (optional): {"teleportExplosion":true}: likewise, while these bool parameters hold these values.
// - "from" (optional): the state's trigger only takes it from the state of that name (a
//   transition from one state), so one trigger can lead on from a state and start elsewhere.
// - "active" (optional): [{"path":"Hitbox","from":0.1,"to":0.2}]: the child object of that name
//   (at any depth) is active only from "from" to "to" seconds into the state, as an animated
//   GameObject.active curve would make it; leaving the state turns it off.
// The data is handed in with the stand-in-only RuntimeAnimatorController.FromJson(json), assigned
// to animator.runtimeAnimatorController.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name, next, trigger;
            [JsonPropertyName("bool")] public string boolName;
            public float length;
            public bool loop;
            public List<Event> events = new List<Event>();
            public List<Active> active;
            public Dictionary<string, int> ints;
            public Dictionary<string, bool> bools;
            public string from;
            internal int Hash => Animator.Hash(name);
        }
        internal class Event
        {
            public float time, floatParameter;
            public int intParameter;
            public string function, stringParameter, next;
            [JsonPropertyName("bool")] public string boolName;
        }
        internal class Active { public string path; public float from, to; }
        class Data { public List<State> states = new List<State>(); }

        internal List<State> m_States = new List<State>();

        // Stand-in only: builds a controller from the JSON data described at the top of this file.
        public static RuntimeAnimatorController FromJson(string json)
        {
            var data = JsonSerializer.Deserialize<Data>(json, new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
            var states = data?.states ?? new List<State>();
            foreach (var s in states) s.events?.Sort((a, b) => a.time.CompareTo(b.time));
            return new RuntimeAnimatorController { m_States = states };
        }
        internal State Find(Func<State, bool> match) { foreach (var s in m_States) if (match(s)) return s; return null; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        RuntimeAnimatorController m_Controller;
        RuntimeAnimatorController.State m_State;
        float m_Time;
        int m_Entries;

        static Animator() => Engine.UpdateEnd += () => AdvanceAll(Time.deltaTime);

        public float speed { get; set; } = 1f;
        // Not called by src/: the host or a test gives the controller made with FromJson.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; m_State = null; if (value != null && value.m_States.Count > 0) Enter(value.m_States[0], 0f); }
        }

        // The engine's default (keepAnimatorStateOnDisable off): re-enabled, the Animator starts over.
        internal void Restart()
        {
            m_Bools.Clear();
            m_Ints.Clear();
            if (m_State != null) SetActives(m_State, -1f);
            runtimeAnimatorController = m_Controller;
        }

        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) && v;
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            m_Bools[name] = value;
            if (value && !was) Enter(m_Controller?.Find(s => s.boolName == name && IntsMatch(s)), 0f);
            else if (!value && m_State?.boolName == name) Enter(m_Controller.Find(s => s.boolName != null && GetBool(s.boolName) && IntsMatch(s)), 0f);
        }
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out var v) ? v : 0;
        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
            var cur = m_State;
            if (cur?.ints != null && cur.boolName != null && cur.ints.TryGetValue(name, out var v) && v != value)
                Enter(m_Controller.Find(x => x.boolName == cur.boolName && x.ints != null && IntsMatch(x)), 0f);
            else if (!(cur?.ints != null && cur.ints.TryGetValue(name, out var w) && w == value))
                Enter(m_Controller?.Find(x => x.boolName == null && x.trigger == null && x.ints != null && x.ints.ContainsKey(name) && IntsMatch(x)), 0f);
        }
        bool IntsMatch(RuntimeAnimatorController.State s)
        {
            if (s.ints != null) foreach (var kv in s.ints) if (GetInteger(kv.Key) != kv.Value) return false;
            if (s.bools != null) foreach (var kv in s.bools) if (GetBool(kv.Key) != kv.Value) return false;
            return true;
        }
        // A trigger is consumed at once by the state it enters, so there is none left to reset.
        public void SetTrigger(string name) => Enter(m_Controller?.Find(x => x.trigger == name && IntsMatch(x) && (x.from == null || x.from == m_State?.name)), 0f);
        public void ResetTrigger(string name) { }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var s = m_Controller?.Find(x => x.Hash == stateNameHash);
            if (s != null) Enter(s, normalizedTime * s.length);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = m_State?.Hash ?? 0 };

        void Enter(RuntimeAnimatorController.State s, float time)
        {
            if (s == null) return;
            if (m_State != null && m_State != s) SetActives(m_State, -1f);
            m_State = s;
            m_Time = time;
            m_Entries++;
            SetActives(s, time);
        }

        // Turns the state's animated child objects on inside their windows (off for time < 0).
        void SetActives(RuntimeAnimatorController.State s, float time)
        {
            if (s.active == null) return;
            foreach (var a in s.active)
            {
                var t = FindChild(transform, a.path);
                if (t != null) t.gameObject.SetActive(time >= a.from && time < a.to);
            }
        }
        static Transform FindChild(Transform t, string name)
        {
            foreach (var c in t.m_Children) { if (c.name == name) return c; var d = FindChild(c, name); if (d != null) return d; }
            return null;
        }

        internal static int Hash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        // Runs once a frame, after Update.
        static void AdvanceAll(float deltaTime)
        {
            foreach (var a in Object.FindObjectsOfType<Animator>())
                if (a && a.isActiveAndEnabled && a.m_State != null) a.Advance(deltaTime * a.speed);
        }

        void Advance(float dt)
        {
            if (dt <= 0f) return;
            var s = m_State;
            int entries = m_Entries;
            float t0 = m_Time, t1 = t0 + dt;
            for (int guard = 0; guard < 100 && m_Entries == entries; guard++)
            {
                if (s.length <= 0f || t1 < s.length) { m_Time = t1; SetActives(s, t1); Fire(s, t0, t1, false); return; }
                if (t0 >= s.length && !s.loop) return;
                m_Time = s.length;
                if (!Fire(s, t0, s.length, true)) return;
                if (s.loop) { t1 -= s.length; t0 = 0f; m_Time = t1; if (t1 == 0f) return; continue; }
                if (s.next != null) Enter(m_Controller.Find(x => x.name == s.next), 0f);
                return;
            }
        }

        // Sends the events in [from, to) (or [from, to] at the state's end); false when an event
        // changed the state.
        bool Fire(RuntimeAnimatorController.State s, float from, float to, bool end)
        {
            int entries = m_Entries;
            if (s.events == null) return true;
            foreach (var e in s.events.ToArray())
            {
                if (e.time < from || e.time > to || (!end && e.time == to)) continue;
                if (e.next != null) { if (GetBool(e.boolName)) Enter(m_Controller.Find(x => x.name == e.next), 0f); }
                else foreach (var mb in GetComponents<MonoBehaviour>()) Call(mb, e);
                if (m_Entries != entries || !this) return false;
            }
            return true;
        }

        static void Call(MonoBehaviour mb, RuntimeAnimatorController.Event e)
        {
            if (!mb) return;
            // An event passes an int, float or string; an overload taking another type gives way
            // to the one without.
            var m = Engine.FindMethod(mb.GetType(), e.function, 1);
            var pt = m?.GetParameters()[0].ParameterType;
            if (pt != typeof(int) && pt != typeof(float) && pt != typeof(string)) m = Engine.FindMethod(mb.GetType(), e.function, 0) ?? m;
            if (m == null) return;
            var ps = m.GetParameters();
            object arg = ps.Length == 0 ? null : ps[0].ParameterType == typeof(int) ? e.intParameter
                : ps[0].ParameterType == typeof(float) ? e.floatParameter : ps[0].ParameterType == typeof(string) ? (object)e.stringParameter : null;
            try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { arg }, null); }
            catch (Exception x) { Debug.LogException(x); }
        }
    }
}
