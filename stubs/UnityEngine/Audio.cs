// Stand-in of the Unity engine: audio without sound output. A playing source's time advances each
// frame; a clip that ends stops, or starts over when looping.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Component
    {
        AudioClip m_clip;
        bool m_paused;

        public float volume = 1.0f;
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Setting the clip stops the source.
        /// </summary>
        public AudioClip clip
        {
            get { return m_clip; }
            set { Stop(); m_clip = value; }
        }

        /// <summary>
        /// Plays from time, which Stop sets back to 0.
        /// </summary>
        public void Play()
        {
            isPlaying = m_clip != null;
            m_paused = false;
        }

        public void Stop()
        {
            isPlaying = m_paused = false;
            time = 0.0f;
        }

        public void Pause()
        {
            m_paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= m_paused;
            m_paused = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime;
            if (time >= m_clip.length)
            {
                if (loop)
                {
                    time = Mathf.Repeat(time, m_clip.length);
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
