// Stand-in for Unity's TextAsset and ScriptableObject (UnityEngine): text files from Resources, data assets.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];
        internal string m_text;

        public TextAsset()
        {
        }

        public TextAsset(string _text)
        {
            m_text = _text ?? "";
            m_bytes = Encoding.UTF8.GetBytes(m_text);
        }

        internal TextAsset(string _name, byte[] _bytes)
        {
            name = _name;
            m_bytes = _bytes;
        }

        public string text
        {
            get
            {
                if (m_text == null)
                {
                    m_text = Encoding.UTF8.GetString(m_bytes);
                    if (m_text.Length > 0 && m_text[0] == '\uFEFF')
                    {
                        m_text = m_text.Substring(1);
                    }
                }
                return m_text;
            }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(_type, true);
            so.name = "";
            Messages.CallAssetMessage(so, "Awake");
            Messages.CallAssetMessage(so, "OnEnable");
            return so;
        }
    }
}
