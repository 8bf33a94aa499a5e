// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): no sound device; values kept, playing for the clip's length.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2,
    }

    public class AudioClip : Object
    {
        // A blank clip lasts one second.
        [SerializeField] float m_Length = 1f;

        protected AudioClip()
        {
        }

        public float length { get { return m_Length; } }

        // Nothing is loaded here: unloading always succeeds.
        public bool UnloadAudioData()
        {
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        #region Fields
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;

        AudioClip m_Clip;
        Audio.AudioMixerGroup m_OutputAudioMixerGroup;

        bool m_Playing;
        float m_PlayStart;
        float m_PlayDuration;
        float m_OneShotEnd;
        #endregion

        #region Properties
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }

        // Unscaled time: true for length/|pitch| seconds after Play (always while looping), or while a one-shot lasts.
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                bool main = m_Playing && (m_Loop || now - m_PlayStart < m_PlayDuration);
                return main || now < m_OneShotEnd;
            }
        }
        #endregion

        #region Playback
        public void Play()
        {
            if (m_Clip == null)
                return;
            m_Playing = true;
            m_PlayStart = Time.unscaledTime;
            m_PlayDuration = Duration(m_Clip);
        }

        public void PlayOneShot(AudioClip _clip)
        {
            PlayOneShot(_clip, 1f);
        }

        public void PlayOneShot(AudioClip _clip, float _volumeScale)
        {
            if (_clip == null)
                return;
            // The volume scale is ignored because nothing is heard; in Unity it scales the volume
            // of this one shot.
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.unscaledTime + Duration(_clip));
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = 0f;
        }

        float Duration(AudioClip _clip)
        {
            float p = Mathf.Abs(m_Pitch);
            return p > 0f ? _clip.length / p : float.PositiveInfinity;
        }
        #endregion

        #region Messages
        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
                Play();
        }

        void OnDisable()
        {
            Stop();
        }
        #endregion
    }
}
