// Stand-in for FMOD's engine integration (no sound device, no banks here): event references by
// path, the runtime manager that creates instances, plays one-shots and hands out buses and the
// systems, and the 3D-attribute helpers.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    // A serialized reference to an event; the data gives its path, e.g. "event:/SFX/Hit".
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull => string.IsNullOrEmpty(Path);

        // The event's id, derived from the path here: null exactly when the path is empty.
        public FMOD.GUID Guid => new FMOD.GUID { Data1 = IsNull ? 0 : Path.GetHashCode() | 1 };
    }

    public static class RuntimeManager
    {
        // Stand-in only: the paths of the events played (one-shots and instances started), in
        // order, for tests to read.
        public static readonly List<string> PlayedEvents = new List<string>();

        // Every instance, bus and parameter comes through here, so this clears them all.
        static RuntimeManager()
        {
            Engine.ResetHook += Reset;
        }

        public static FMOD.Studio.System StudioSystem => default;

        public static FMOD.System CoreSystem => default;

        public static void PlayOneShot(EventReference eventReference, Vector3 position)
        {
            if (!eventReference.IsNull) PlayedEvents.Add(eventReference.Path);
        }

        // A null reference names no event, so the instance is invalid.
        public static EventInstance CreateInstance(EventReference eventReference)
        {
            return eventReference.IsNull ? default : EventInstance.Create(eventReference.Path);
        }

        public static Bus GetBus(string path) => Bus.Get(path);

        public static void AttachInstanceToGameObject(EventInstance instance, GameObject gameObject, bool nonRigidbodyVelocity = false)
        {
            EventInstance.State s = instance.Get();
            if (s != null) s.attachedTo = gameObject;
        }

        public static void DetachInstanceFromGameObject(EventInstance instance)
        {
            EventInstance.State s = instance.Get();
            if (s != null) s.attachedTo = null;
        }

        static void Reset()
        {
            PlayedEvents.Clear();
            FMOD.Studio.System.Reset();
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Transform transform) => transform.position.To3DAttributes();

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position) => new FMOD.ATTRIBUTES_3D { position = position };
    }
}
