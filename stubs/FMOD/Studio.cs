// Stand-in for the FMOD Studio API (no sound device here): event instances, buses and global
// parameters keep the state the game sets, so what it reads back is what it set. A started
// instance plays (its timeline runs on the loop's unscaled time) until it is stopped; events have
// no length here, so nothing stops by itself.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, STOPPED, STARTING, STOPPING }

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    // A handle, as in FMOD: the instance's state lives in a table under the handle's id, so copies
    // of the handle share it. The default handle (id 0) is invalid.
    public struct EventInstance
    {
        internal sealed class State
        {
            public string path;
            public bool playing;
            public int timelineMs;
            public float since;
            public ATTRIBUTES_3D attributes;
            public GameObject attachedTo;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

            public int Position => timelineMs + (playing ? (int)((Time.unscaledTime - since) * 1000f) : 0);
            public void Mark(int ms) { timelineMs = ms; since = Time.unscaledTime; }
        }

        internal static readonly Dictionary<int, State> states = new Dictionary<int, State>();
        static int lastId;
        internal int id;

        internal static EventInstance Create(string path)
        {
            states[++lastId] = new State { path = path };
            return new EventInstance { id = lastId };
        }

        internal State Get() => states.TryGetValue(id, out State s) ? s : null;

        static RESULT Result(State s) => s != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public bool isValid() => states.ContainsKey(id);

        public RESULT start()
        {
            State s = Get();
            if (s != null) { s.playing = true; s.Mark(0); FMODUnity.RuntimeManager.PlayedEvents.Add(s.path); }
            return Result(s);
        }

        public RESULT stop(STOP_MODE mode)
        {
            State s = Get();
            if (s != null && s.playing) { s.Mark(s.Position); s.playing = false; }
            return Result(s);
        }

        public RESULT release() => states.Remove(id) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            State s = Get();
            state = s != null && s.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return Result(s);
        }

        // No sustain points here: key-off changes nothing.
        public RESULT keyOff() => Result(Get());

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            State s = Get();
            if (s != null) s.attributes = attributes;
            return Result(s);
        }

        public RESULT setTimelinePosition(int position)
        {
            State s = Get();
            s?.Mark(position);
            return Result(s);
        }

        public RESULT getTimelinePosition(out int position)
        {
            State s = Get();
            position = s?.Position ?? 0;
            return Result(s);
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            State s = Get();
            if (s != null) s.parameters[name] = value;
            return Result(s);
        }
    }

    // A mixer bus, kept per path. With no banks to say which events go to which bus, an event is
    // routed by its folder: bus "bus:/SFX" holds the events under "event:/SFX/", and the master bus
    // "bus:/" holds them all.
    public struct Bus
    {
        internal sealed class State
        {
            public float volume = 1f;
            public bool paused;
        }

        internal static readonly Dictionary<string, State> states = new Dictionary<string, State>();
        internal string path;

        internal static Bus Get(string path)
        {
            if (!states.ContainsKey(path)) states[path] = new State();
            return new Bus { path = path };
        }

        State S => path != null && states.TryGetValue(path, out State s) ? s : null;

        public RESULT setVolume(float volume)
        {
            State s = S;
            if (s != null) s.volume = volume;
            return s != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getVolume(out float volume)
        {
            State s = S;
            volume = s?.volume ?? 0f;
            return s != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setPaused(bool paused)
        {
            State s = S;
            if (s != null) s.paused = paused;
            return s != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getPaused(out bool paused)
        {
            State s = S;
            paused = s != null && s.paused;
            return s != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT stopAllEvents(STOP_MODE stopMode)
        {
            if (S == null) return RESULT.ERR_INVALID_HANDLE;
            string folder = path.StartsWith("bus:/") ? path.Substring(5).TrimEnd('/') : path;
            foreach (KeyValuePair<int, EventInstance.State> e in EventInstance.states)
            {
                if (folder.Length == 0 || (e.Value.path ?? "").StartsWith("event:/" + folder + "/", global::System.StringComparison.OrdinalIgnoreCase))
                {
                    new EventInstance { id = e.Key }.stop(stopMode);
                }
            }
            return RESULT.OK;
        }
    }

    // The Studio system: global parameters are kept by name.
    public struct System
    {
        internal static readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        internal static void Reset()
        {
            EventInstance.states.Clear();
            Bus.states.Clear();
            parameters.Clear();
        }
    }
}
