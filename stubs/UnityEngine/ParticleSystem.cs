// Stand-in for UnityEngine.ParticleSystem (Unity engine). Not the real library: written from the
// game's calls. Nothing is drawn: a system plays for `duration` seconds of Time.time, then stops.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float startTime;

        public float startSize { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        // Host-facing: length of one play in seconds.
        public float duration { get; set; } = 1f;

        // Playback position in seconds.
        public float time
        {
            get { return playing ? Time.time - startTime : 0f; }
            set { startTime = Time.time - value; }
        }

        public bool isPlaying
        {
            get { return playing && Time.time - startTime < duration; }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        // Like Unity, Play() and Stop() include child systems.
        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    p.Start();
                }
            }
            Start();
        }

        void Start()
        {
            if (!isPlaying)
            {
                playing = true;
                startTime = Time.time;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = false;
            }
            playing = false;
        }
    }
}
