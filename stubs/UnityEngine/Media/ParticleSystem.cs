// Stand-in for Unity's ParticleSystem (UnityEngine): play/stop state over scaled time, settings kept, no particles drawn.
namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        #region Fields
        [SerializeField] bool looping = true;
        [SerializeField] float lengthInSec = 5f;
        [SerializeField] float startLifetime = 5f;
        [SerializeField] bool playOnAwake = true;

        float m_StartSize = 1f;
        Color m_StartColor = Color.white;

        bool m_Playing;
        bool m_Played;
        float m_PlayStart;
        float m_EmitEnd;
        float m_ClearTime = float.NegativeInfinity;
        #endregion

        #region Modules
        public struct MinMaxGradient
        {
            Color m_Color;

            public MinMaxGradient(Color _color) { m_Color = _color; }

            public Color color { get { return m_Color; } set { m_Color = value; } }
        }

        // A view on its system, as in Unity: setting a value sets it on the system.
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem _system) { m_System = _system; }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(m_System.m_StartColor); }
                set { m_System.m_StartColor = value.color; }
            }

            public bool loop { get { return m_System.looping; } set { m_System.looping = value; } }
            public float duration { get { return m_System.lengthInSec; } set { m_System.lengthInSec = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        #endregion

        #region State
        // Emits from Play for the duration (until Stop when looping); each particle lives startLifetime.
        bool Emitting(float _now) { return m_Playing && _now < m_EmitEnd; }

        bool Alive(float _now)
        {
            if (!m_Played)
                return false;
            if (Emitting(_now))
                return true;
            // Clear removes every particle out at that time.
            float lastEmit = Mathf.Min(m_EmitEnd, _now);
            return lastEmit >= m_PlayStart && lastEmit > m_ClearTime && lastEmit + startLifetime > _now;
        }

        public bool isPlaying { get { return m_Playing && Alive(Time.time); } }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren))
            {
                if (ps.Alive(Time.time))
                    return true;
            }
            return false;
        }
        #endregion

        #region Control
        public void Play() { Play(true); }

        public void Play(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren))
                ps.PlaySelf();
        }

        public void Stop() { Stop(true); }

        // Stops emitting; the particles out live on for their lifetime.
        public void Stop(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren))
                ps.StopSelf();
        }

        public void Clear() { Clear(true); }

        public void Clear(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren))
                ps.m_ClearTime = Time.time;
        }

        void PlaySelf()
        {
            float now = Time.time;
            if (isPlaying && Emitting(now))
                return;
            m_Playing = true;
            m_Played = true;
            m_PlayStart = now;
            m_EmitEnd = looping ? float.PositiveInfinity : now + lengthInSec;
        }

        void StopSelf()
        {
            if (!m_Playing)
                return;
            m_EmitEnd = Mathf.Min(m_EmitEnd, Time.time);
            m_Playing = false;
        }

        ParticleSystem[] Systems(bool _withChildren)
        {
            return _withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
        #endregion

        #region Messages
        void OnEnable()
        {
            if (playOnAwake)
                PlaySelf();
        }

        // Deactivated, a system stops and loses its particles.
        void OnDisable()
        {
            StopSelf();
            m_ClearTime = Time.time;
        }
        #endregion
    }
}
