// Stand-in for Unity's legacy Animation and AnimationClip (UnityEngine): plays a named clip for its length.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // A blank clip lasts one second.
        [SerializeField] float m_Length = 1f;

        public AnimationClip()
        {
        }

        public float length { get { return m_Length; } }
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];

        AnimationClip m_Playing;
        float m_PlayStart;

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public bool isPlaying
        {
            // Wrap modes are not modelled, so every clip counts as finished after one length of
            // scaled time; in Unity a looping clip keeps playing.
            get { return m_Playing != null && isActiveAndEnabled && Time.time - m_PlayStart < m_Playing.length; }
        }

        public bool Play()
        {
            return Begin(m_Animation);
        }

        // False, and nothing plays, when no clip of that name is held.
        public bool Play(string _animation)
        {
            return Begin(FindClip(_animation));
        }

        public void Stop()
        {
            m_Playing = null;
        }

        AnimationClip FindClip(string _name)
        {
            if (m_Animation != null && m_Animation.name == _name)
                return m_Animation;
            if (m_Animations != null)
            {
                foreach (AnimationClip c in m_Animations)
                {
                    if (c != null && c.name == _name)
                        return c;
                }
            }
            return null;
        }

        bool Begin(AnimationClip _clip)
        {
            if (_clip == null)
                return false;
            m_Playing = _clip;
            m_PlayStart = Time.time;
            return true;
        }
    }
}
