// Stand-in for Unity's RuntimeAnimatorController (UnityEngine): a state list read from JSON that the Animator runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
    // JSON format (Resources/Animators/<name>.json), keys case-insensitive:
    // { "default": "Idle",
    //   "states": [ { "name": "Idle", "tag": "", "length": 1.0, "loop": true,
    //                 "trigger": "", "bool": "", "boolValue": true, "from": [], "next": "",
    //                 "events": [ { "time": 0.5, "function": "FootStep", "arg": "" } ] } ] }
    // - default: the state entered first (missing: the first state).
    // - length: seconds (default 1), scaled by Animator.speed and Time.deltaTime.
    // - trigger: a trigger name, or an array of names, that enters the state when set (the trigger
    //   is consumed); a state may be re-entered by its own trigger.
    // - bool + boolValue: the state is entered when SetBool changes that bool to boolValue (not
    //   from itself).
    // - from: state names the trigger/bool works from; empty or missing means from any state.
    //   A trigger no state accepts stays set until used or reset.
    // - next: the state entered when this one ends (after length). Without next, a looping state
    //   repeats and a non-looping one holds its end (normalizedTime goes on past 1).
    // - events: at `time` seconds into the state (each loop for a looping state),
    //   gameObject.SendMessage(function[, arg], DontRequireReceiver); arg is a string, an integer
    //   (sent as int) or a decimal number (sent as float); "" or missing sends none.
    // One transition is taken per Animator update, the first matching state in file order.
    public class RuntimeAnimatorController : Object
    {
        #region Data
        internal class StateDef
        {
            public string name = "";
            public string tag = "";
            public float length = 1f;
            public bool loop;
            public string[] triggers = new string[0];
            public string boolName = "";
            public bool boolValue = true;
            public string[] from = new string[0];
            public string next = "";
            public List<EventDef> events = new List<EventDef>();
        }

        internal class EventDef
        {
            public float time;
            public string function = "";
            public object arg;
        }

        internal readonly List<StateDef> m_States = new List<StateDef>();
        internal string m_DefaultState = "";
        #endregion

        // A blank controller has no state: its Animator stays in one empty state.
        protected RuntimeAnimatorController()
        {
        }

        internal StateDef FindState(string _name)
        {
            if (string.IsNullOrEmpty(_name))
                return null;
            foreach (StateDef s in m_States)
            {
                if (s.name == _name)
                    return s;
            }
            return null;
        }

        internal StateDef DefaultState
        {
            get
            {
                StateDef s = FindState(m_DefaultState);
                if (s == null && m_States.Count > 0)
                    s = m_States[0];
                return s;
            }
        }

        #region JSON
        public static RuntimeAnimatorController FromJson(string _name, string _json)
        {
            RuntimeAnimatorController ctrl = new RuntimeAnimatorController();
            ctrl.name = _name;
            try
            {
                JsonDocumentOptions opts = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                using (JsonDocument doc = JsonDocument.Parse(_json, opts))
                {
                    JsonElement root = doc.RootElement;
                    ctrl.m_DefaultState = GetString(root, "default", "");
                    JsonElement states;
                    if (TryGet(root, "states", out states) && states.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement js in states.EnumerateArray())
                            ctrl.m_States.Add(ReadState(js));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Animator controller " + _name + ": " + e.Message);
                ctrl.m_States.Clear();
                return ctrl;
            }
            ctrl.CheckNames();
            return ctrl;
        }

        static StateDef ReadState(JsonElement _js)
        {
            StateDef s = new StateDef();
            s.name = GetString(_js, "name", "");
            s.tag = GetString(_js, "tag", "");
            s.length = GetFloat(_js, "length", 1f);
            s.loop = GetBool(_js, "loop", false);
            s.triggers = GetStrings(_js, "trigger");
            s.boolName = GetString(_js, "bool", "");
            s.boolValue = GetBool(_js, "boolValue", true);
            s.from = GetStrings(_js, "from");
            s.next = GetString(_js, "next", "");
            JsonElement evs;
            if (TryGet(_js, "events", out evs) && evs.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement je in evs.EnumerateArray())
                {
                    EventDef e = new EventDef();
                    e.time = GetFloat(je, "time", 0f);
                    e.function = GetString(je, "function", "");
                    e.arg = ReadArg(je);
                    s.events.Add(e);
                }
            }
            return s;
        }

        static object ReadArg(JsonElement _je)
        {
            JsonElement a;
            if (!TryGet(_je, "arg", out a))
                return null;
            switch (a.ValueKind)
            {
                case JsonValueKind.String:
                    string str = a.GetString();
                    return string.IsNullOrEmpty(str) ? null : str;
                case JsonValueKind.Number:
                    int i;
                    if (a.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && a.TryGetInt32(out i))
                        return i;
                    return (float)a.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return a.GetBoolean();
                default:
                    return null;
            }
        }

        void CheckNames()
        {
            if (!string.IsNullOrEmpty(m_DefaultState) && FindState(m_DefaultState) == null)
                Debug.LogWarning("Animator controller " + name + ": unknown default state " + m_DefaultState);
            foreach (StateDef s in m_States)
            {
                if (!string.IsNullOrEmpty(s.next) && FindState(s.next) == null)
                    Debug.LogWarning("Animator controller " + name + ": state " + s.name + " has unknown next " + s.next);
            }
        }

        static bool TryGet(JsonElement _obj, string _key, out JsonElement _value)
        {
            _value = default(JsonElement);
            if (_obj.ValueKind != JsonValueKind.Object)
                return false;
            foreach (JsonProperty p in _obj.EnumerateObject())
            {
                if (string.Equals(p.Name, _key, StringComparison.OrdinalIgnoreCase))
                {
                    _value = p.Value;
                    return true;
                }
            }
            return false;
        }

        static string GetString(JsonElement _obj, string _key, string _default)
        {
            JsonElement v;
            if (!TryGet(_obj, _key, out v) || v.ValueKind == JsonValueKind.Null)
                return _default;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        static string[] GetStrings(JsonElement _obj, string _key)
        {
            JsonElement v;
            if (!TryGet(_obj, _key, out v))
                return new string[0];
            List<string> list = new List<string>();
            if (v.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement e in v.EnumerateArray())
                {
                    if (e.ValueKind == JsonValueKind.String && !string.IsNullOrEmpty(e.GetString()))
                        list.Add(e.GetString());
                }
            }
            else if (v.ValueKind == JsonValueKind.String && !string.IsNullOrEmpty(v.GetString()))
            {
                list.Add(v.GetString());
            }
            return list.ToArray();
        }

        static float GetFloat(JsonElement _obj, string _key, float _default)
        {
            JsonElement v;
            if (!TryGet(_obj, _key, out v))
                return _default;
            if (v.ValueKind == JsonValueKind.Number)
                return (float)v.GetDouble();
            float f;
            if (v.ValueKind == JsonValueKind.String && float.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                return f;
            return _default;
        }

        static bool GetBool(JsonElement _obj, string _key, bool _default)
        {
            JsonElement v;
            if (!TryGet(_obj, _key, out v))
                return _default;
            if (v.ValueKind == JsonValueKind.True)
                return true;
            if (v.ValueKind == JsonValueKind.False)
                return false;
            return _default;
        }
        #endregion
    }
}
