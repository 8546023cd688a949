// Stand-in for the FMOD core API (no sound device here): result codes, event ids, 3D attributes
// and the core system's mixer calls.
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }

    // An event's id; here it is derived from the event's path (see FMODUnity.EventReference.Guid).
    public struct GUID
    {
        public int Data1;
        public bool IsNull => Data1 == 0;
    }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }

    // The core system: there is no mixer to suspend or resume.
    public struct System
    {
        public RESULT mixerSuspend() { return RESULT.OK; }
        public RESULT mixerResume() { return RESULT.OK; }
    }
}
