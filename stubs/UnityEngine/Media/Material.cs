// Stand-in for Unity's Material and Shader (UnityEngine): shader properties kept as values by name, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        protected Shader()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Shader m_Shader;

        // A blank material is white.
        protected Material()
        {
            m_Colors["_Color"] = Color.white;
        }

        public Material(Shader _shader) : this()
        {
            m_Shader = _shader;
        }

        public Material(Material _source)
        {
            name = _source.name;
            m_Shader = _source.m_Shader;
            m_Floats = new Dictionary<string, float>(_source.m_Floats);
            m_Colors = new Dictionary<string, Color>(_source.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(_source.m_Vectors);
        }

        // The renderer that made this copy through Renderer.material, if any.
        internal Renderer m_InstanceOf;

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string _name, float _value) { m_Floats[_name] = _value; }

        public float GetFloat(string _name)
        {
            float v;
            m_Floats.TryGetValue(_name, out v);
            return v;
        }

        public void SetColor(string _name, Color _value) { m_Colors[_name] = _value; }

        public Color GetColor(string _name)
        {
            Color v;
            m_Colors.TryGetValue(_name, out v);
            return v;
        }

        public void SetVector(string _name, Vector4 _value) { m_Vectors[_name] = _value; }

        // No shader source here: a property exists once the material holds a value for it.
        public bool HasProperty(string _name)
        {
            return m_Floats.ContainsKey(_name) || m_Colors.ContainsKey(_name) || m_Vectors.ContainsKey(_name);
        }
    }
}
