// Stand-in for Unity's AudioMixer and AudioMixerGroup (UnityEngine.Audio): exposed floats kept by name, no mixing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        protected AudioMixer()
        {
        }

        public bool SetFloat(string _name, float _value)
        {
            m_Floats[_name] = _value;
            return true;
        }

        // False, with 0, for a name never set.
        public bool GetFloat(string _name, out float _value)
        {
            return m_Floats.TryGetValue(_name, out _value);
        }

        // Stand-in API: each value set, by name.
        public IEnumerable<KeyValuePair<string, float>> Floats
        {
            get { return m_Floats; }
        }
    }

    public class AudioMixerGroup : Object
    {
        protected AudioMixerGroup()
        {
        }
    }
}
