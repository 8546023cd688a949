// Stand-in for the engine's UnityEngine.Video: a VideoPlayer with no decoder. Prepare finishes on
// the next frame (prepareCompleted); Play runs for a short default length of unscaled time, then
// the player stops and loopPointReached fires.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        const float DefaultLength = 1f;
        bool m_Preparing;
        float m_PlayTime;

        static VideoPlayer() => Engine.UpdateEnd += () => AdvanceAll(Time.unscaledDeltaTime);

        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        string m_Url;
        // A new clip has to be prepared again.
        public string url { get => m_Url; set { m_Url = value; isPrepared = false; } }
        public RenderTexture targetTexture { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare() { if (!isPrepared) m_Preparing = true; }
        public void Play() { isPrepared = true; m_Preparing = false; isPlaying = true; }

        // Runs once a frame, after Update.
        static void AdvanceAll(float unscaledDeltaTime)
        {
            foreach (var v in Object.FindObjectsOfType<VideoPlayer>())
                if (v && v.isActiveAndEnabled) v.Advance(unscaledDeltaTime);
        }

        void Advance(float dt)
        {
            if (m_Preparing) { m_Preparing = false; isPrepared = true; prepareCompleted?.Invoke(this); return; }
            if (!isPlaying) return;
            m_PlayTime += dt;
            if (m_PlayTime < DefaultLength) return;
            m_PlayTime = 0f;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
