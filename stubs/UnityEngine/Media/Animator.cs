// Stand-in for Unity's Animator (UnityEngine): parameters, and the state machine of its controller advanced each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarTarget
    {
        Root = 0,
        Body = 1,
        LeftFoot = 2,
        RightFoot = 3,
        LeftHand = 4,
        RightHand = 5,
    }

    public struct MatchTargetWeightMask
    {
        Vector3 m_PositionXYZWeight;
        float m_RotationWeight;

        public MatchTargetWeightMask(Vector3 _positionXYZWeight, float _rotationWeight)
        {
            m_PositionXYZWeight = _positionXYZWeight;
            m_RotationWeight = _rotationWeight;
        }

        public Vector3 positionXYZWeight { get { return m_PositionXYZWeight; } set { m_PositionXYZWeight = value; } }
        public float rotationWeight { get { return m_RotationWeight; } set { m_RotationWeight = value; } }
    }

    public struct AnimatorStateInfo
    {
        string m_Name;
        string m_Tag;
        float m_NormalizedTime;
        float m_Length;
        bool m_Loop;

        internal AnimatorStateInfo(string _name, string _tag, float _normalizedTime, float _length, bool _loop)
        {
            m_Name = _name ?? "";
            m_Tag = _tag ?? "";
            m_NormalizedTime = _normalizedTime;
            m_Length = _length;
            m_Loop = _loop;
        }

        // Accepts the state's name or its layer path ("Base Layer.Name").
        public bool IsName(string _name)
        {
            if (_name == null)
                return false;
            string name = m_Name ?? "";
            return _name == name || _name == "Base Layer." + name;
        }

        public bool IsTag(string _tag) { return _tag != null && _tag == (m_Tag ?? ""); }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public bool loop { get { return m_Loop; } }
    }

    public class Animator : Behaviour
    {
        #region Fields
        [SerializeField] RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;

        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly List<string> m_BoolChanges = new List<string>();

        static readonly RuntimeAnimatorController.StateDef s_EmptyState = new RuntimeAnimatorController.StateDef { length = 0f };
        RuntimeAnimatorController.StateDef m_State;
        float m_StateTime;
        bool m_FreshState;
        int m_StateSerial;

        bool m_Matching;
        int m_MatchSerial;
        float m_MatchLoop;
        float m_MatchPrevLocal;
        float m_MatchStart;
        float m_MatchEnd;
        Vector3 m_MatchPosition;
        Quaternion m_MatchRotation;
        MatchTargetWeightMask m_MatchMask;
        #endregion

        #region Properties
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_State = null;
                m_Matching = false;
            }
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isMatchingTarget { get { return m_Matching; } }
        #endregion

        #region Parameters
        public void SetTrigger(string _name) { m_Triggers.Add(_name); }
        public void ResetTrigger(string _name) { m_Triggers.Remove(_name); }

        /// <summary>
        /// Any name is stored as a new parameter here, while Unity sets only the parameters its
        /// controller declares and logs a warning for other names.
        /// </summary>
        public void SetBool(string _name, bool _value)
        {
            bool old;
            m_Bools.TryGetValue(_name, out old);
            m_Bools[_name] = _value;
            if (old != _value && !m_BoolChanges.Contains(_name))
                m_BoolChanges.Add(_name);
        }

        public bool GetBool(string _name)
        {
            bool v;
            m_Bools.TryGetValue(_name, out v);
            return v;
        }

        public void SetFloat(string _name, float _value) { m_Floats[_name] = _value; }

        public float GetFloat(string _name)
        {
            float v;
            m_Floats.TryGetValue(_name, out v);
            return v;
        }
        #endregion

        #region States
        /// <summary>
        /// The layer index is ignored and every index reads the one state machine, whereas in Unity
        /// each index reads its own layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layerIndex)
        {
            RuntimeAnimatorController.StateDef s = CurrentState;
            return new AnimatorStateInfo(s.name, s.tag, NormalizedTime, s.length, s.loop);
        }

        // No blending between states: a change of state is immediate.
        public bool IsInTransition(int _layerIndex) { return false; }

        RuntimeAnimatorController.StateDef CurrentState { get { EnsureState(); return m_State; } }

        void EnsureState()
        {
            if (m_State == null)
            {
                RuntimeAnimatorController.StateDef first = m_Controller != null ? m_Controller.DefaultState : null;
                EnterState(first ?? s_EmptyState);
            }
        }

        float NormalizedTime { get { return m_State != null && m_State.length > 0f ? m_StateTime / m_State.length : 0f; } }

        void EnterState(RuntimeAnimatorController.StateDef _state)
        {
            m_State = _state;
            m_StateTime = 0f;
            m_FreshState = true;
            m_StateSerial++;
        }

        // Takes at most one transition: the first state whose trigger is set or whose bool just changed to its value.
        void EvaluateTransitions()
        {
            RuntimeAnimatorController.StateDef current = CurrentState;
            if (m_Controller != null)
            {
                foreach (RuntimeAnimatorController.StateDef s in m_Controller.m_States)
                {
                    if (s.from.Length > 0 && System.Array.IndexOf(s.from, current.name) < 0)
                        continue;
                    string trigger = null;
                    foreach (string t in s.triggers)
                    {
                        if (m_Triggers.Contains(t))
                        {
                            trigger = t;
                            break;
                        }
                    }
                    // A bool condition counts only in the frame right after that bool changed;
                    // Unity tests conditions every frame, so there a bool left at the value still
                    // triggers the transition later.
                    bool byBool = trigger == null && s != current && s.boolName.Length > 0
                        && m_BoolChanges.Contains(s.boolName) && GetBool(s.boolName) == s.boolValue;
                    if (trigger != null || byBool)
                    {
                        if (trigger != null)
                            m_Triggers.Remove(trigger);
                        EnterState(s);
                        break;
                    }
                }
            }
            m_BoolChanges.Clear();
        }

        void Advance(float _delta)
        {
            // A zero or negative step leaves the state as it is, so a negative speed halts it here
            // instead of playing it backward as in Unity.
            if (_delta <= 0f)
                return;
            float prev = m_StateTime;
            m_StateTime += _delta;
            FireEvents(prev, m_StateTime);
            for (int guard = 0; guard < 16 && m_State != null; guard++)
            {
                RuntimeAnimatorController.StateDef next = m_Controller != null ? m_Controller.FindState(m_State.next) : null;
                if (next == null || m_StateTime < m_State.length)
                    break;
                float rest = m_StateTime - m_State.length;
                EnterState(next);
                m_StateTime = rest;
                FireEvents(0f, rest);
            }
        }

        // Sends the events whose time lies in (from, to], or [from, to] on a state's first step.
        void FireEvents(float _from, float _to)
        {
            RuntimeAnimatorController.StateDef s = m_State;
            bool inclusive = m_FreshState;
            m_FreshState = false;
            if (s.events.Count == 0)
                return;
            bool repeats = s.loop && string.IsNullOrEmpty(s.next) && s.length > 0f;
            int firstCycle = repeats ? Mathf.FloorToInt(_from / s.length) : 0;
            int lastCycle = repeats ? Mathf.FloorToInt(_to / s.length) : 0;
            for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
            {
                foreach (RuntimeAnimatorController.EventDef e in s.events.ToArray())
                {
                    float t = cycle * s.length + e.time;
                    bool after = inclusive ? t >= _from : t > _from;
                    if (after && t <= _to && !string.IsNullOrEmpty(e.function))
                    {
                        // With no receiver the event is dropped silently, unlike Unity, which logs
                        // an error for an animation event that nothing receives.
                        gameObject.SendMessage(e.function, e.arg, SendMessageOptions.DontRequireReceiver);
                        if (m_State != s)
                            return;
                    }
                }
            }
        }
        #endregion

        #region Target matching
        // Moves the object onto the target between the normalized times of the current state;
        // the object is put on the target at the end time, or when the state ends before it.
        public void MatchTarget(Vector3 _matchPosition, Quaternion _matchRotation, AvatarTarget _targetBodyPart, MatchTargetWeightMask _weightMask, float _startNormalizedTime, float _targetNormalizedTime)
        {
            // The body part is ignored and the object's own transform is moved, whereas Unity
            // matches the chosen body part of a humanoid avatar.
            EnsureState();
            float nt = NormalizedTime;
            m_Matching = true;
            m_MatchSerial = m_StateSerial;
            m_MatchLoop = Mathf.Floor(nt);
            m_MatchPrevLocal = nt - m_MatchLoop;
            m_MatchStart = _startNormalizedTime;
            m_MatchEnd = _targetNormalizedTime;
            m_MatchPosition = _matchPosition;
            m_MatchRotation = _matchRotation;
            m_MatchMask = _weightMask;
        }

        void UpdateMatch()
        {
            if (!m_Matching)
                return;
            if (m_MatchSerial != m_StateSerial)
            {
                ApplyMatch(1f);
                m_Matching = false;
                return;
            }
            float local = NormalizedTime - m_MatchLoop;
            if (local <= m_MatchStart)
                return;
            float from = Mathf.Max(m_MatchStart, m_MatchPrevLocal);
            float f = (local >= m_MatchEnd || m_MatchEnd <= from) ? 1f : (local - from) / (m_MatchEnd - from);
            m_MatchPrevLocal = local;
            ApplyMatch(Mathf.Clamp01(f));
            if (f >= 1f)
                m_Matching = false;
        }

        // Moves the given fraction of the remaining way, weighted per axis by the mask.
        void ApplyMatch(float _fraction)
        {
            Transform t = transform;
            Vector3 pos = t.position;
            Vector3 w = m_MatchMask.positionXYZWeight;
            pos.x += (m_MatchPosition.x - pos.x) * _fraction * w.x;
            pos.y += (m_MatchPosition.y - pos.y) * _fraction * w.y;
            pos.z += (m_MatchPosition.z - pos.z) * _fraction * w.z;
            t.position = pos;
            if (m_MatchMask.rotationWeight > 0f)
                t.rotation = Quaternion.Slerp(t.rotation, m_MatchRotation, _fraction * m_MatchMask.rotationWeight);
        }
        #endregion

        #region Messages
        void Update()
        {
            EvaluateTransitions();
            Advance(Time.deltaTime * m_Speed);
            UpdateMatch();
        }

        // As in Unity, a disabled Animator starts again from its default state with cleared parameters.
        void OnDisable()
        {
            m_State = null;
            m_Matching = false;
            m_Triggers.Clear();
            m_Bools.Clear();
            m_Floats.Clear();
            m_BoolChanges.Clear();
        }
        #endregion
    }
}
