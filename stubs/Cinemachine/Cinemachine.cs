// Stand-in for Cinemachine (no camera rig runs here): the virtual camera, its body and noise
// components, the impulse source and listener and the brain only hold the values the game sets.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        // The pipeline components (body, noise) sit on the camera's own object here; null when the
        // camera has none of that type.
        public T GetCinemachineComponent<T>()
        {
            return GetComponent<T>();
        }

        public void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }
    }

    public class CinemachineFramingTransposer : MonoBehaviour
    {
        public Vector3 m_TrackedObjectOffset;
        public float m_CameraDistance = 10f;
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class CinemachineBrain : MonoBehaviour
    {
    }

    public class CinemachineImpulseListener : MonoBehaviour
    {
        public float m_Gain = 1f;
    }

    public class CinemachineImpulseManager
    {
        [System.Serializable]
        public struct EnvelopeDefinition
        {
            public float m_AttackTime;
            public float m_SustainTime;
            public float m_DecayTime;
        }
    }

    [System.Serializable]
    public class CinemachineImpulseDefinition
    {
        public CinemachineImpulseManager.EnvelopeDefinition m_TimeEnvelope;
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public CinemachineImpulseDefinition m_ImpulseDefinition = new CinemachineImpulseDefinition();

        // No camera shakes here.
        public void GenerateImpulse(Vector3 velocity)
        {
        }
    }
}
