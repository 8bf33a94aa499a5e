// Stand-in for Unity's AnimationCurve, Keyframe and WrapMode (UnityEngine): keyed curves evaluated with
// cubic Hermite segments from the keys' tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Keyframe in this stub has no weightedMode, inWeight or outWeight, unlike Unity's
        /// Keyframe, so every curve here is evaluated as unweighted Hermite segments.
        /// </summary>
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float _time, float _value)
        {
            time = _time;
            value = _value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float _time, float _value, float _inTangent, float _outTangent)
        {
            time = _time;
            value = _value;
            inTangent = _inTangent;
            outTangent = _outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Kept sorted by time (also when written directly or read from a prefab).
        public Keyframe[] keys = new Keyframe[0];
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] _keys)
        {
            keys = _keys == null ? new Keyframe[0] : (Keyframe[])_keys.Clone();
            SortKeys();
        }

        public int length { get { return keys == null ? 0 : keys.Length; } }
        /// <summary>
        /// Here keys is a plain field, so writing an element such as curve.keys[0] changes the
        /// curve itself; in Unity keys is a property that returns a copy, so the same write has no
        /// effect until the array is assigned back.
        /// </summary>
        public Keyframe this[int _index] { get { return keys[_index]; } }

        #region Presets
        public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
        {
            if (_timeStart == _timeEnd) return new AnimationCurve(new Keyframe(_timeStart, _valueStart));
            float slope = (_valueEnd - _valueStart) / (_timeEnd - _timeStart);
            return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, slope), new Keyframe(_timeEnd, _valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
        {
            if (_timeStart == _timeEnd) return new AnimationCurve(new Keyframe(_timeStart, _valueStart));
            return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, 0f), new Keyframe(_timeEnd, _valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float _timeStart, float _timeEnd, float _value)
        {
            return new AnimationCurve(new Keyframe(_timeStart, _value, 0f, 0f), new Keyframe(_timeEnd, _value, 0f, 0f));
        }
        #endregion

        #region Editing keys
        public int AddKey(float _time, float _value) { return AddKey(new Keyframe(_time, _value)); }

        // -1 when a key already sits at that time.
        public int AddKey(Keyframe _key)
        {
            SortKeys();
            List<Keyframe> list = new List<Keyframe>(keys ?? new Keyframe[0]);
            int index = 0;
            while (index < list.Count && list[index].time < _key.time) index++;
            if (index < list.Count && list[index].time == _key.time) return -1;
            list.Insert(index, _key);
            keys = list.ToArray();
            return index;
        }

        public int MoveKey(int _index, Keyframe _key)
        {
            // When another key already sits at _key.time, AddKey returns -1, so this stub removes
            // the old key and inserts nothing; Unity instead moves the key to the old key's time.
            RemoveKey(_index);
            return AddKey(_key);
        }

        public void RemoveKey(int _index)
        {
            List<Keyframe> list = new List<Keyframe>(keys);
            list.RemoveAt(_index);
            keys = list.ToArray();
        }

        void SortKeys()
        {
            if (keys == null)
            {
                keys = new Keyframe[0];
                return;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (keys[i].time < keys[i - 1].time)
                {
                    Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
                    return;
                }
            }
        }
        #endregion

        #region Evaluation
        public float Evaluate(float _time)
        {
            SortKeys();
            if (keys.Length == 0) return 0f;
            if (keys.Length == 1) return keys[0].value;

            Keyframe first = keys[0];
            Keyframe last = keys[keys.Length - 1];
            float span = last.time - first.time;
            if (_time < first.time) _time = Wrap(_time, first.time, span, preWrapMode);
            else if (_time > last.time) _time = Wrap(_time, first.time, span, postWrapMode);

            if (_time <= first.time) return first.value;
            if (_time >= last.time) return last.value;

            int i = 1;
            while (keys[i].time < _time) i++;
            return EvaluateSegment(keys[i - 1], keys[i], _time);
        }

        // Loop and ping-pong bring the time back into the keys' span; anything else clamps.
        static float Wrap(float _time, float _start, float _span, WrapMode _mode)
        {
            if (_span <= 0f) return _start;
            if (_mode == WrapMode.Loop) return _start + Mathf.Repeat(_time - _start, _span);
            if (_mode == WrapMode.PingPong) return _start + Mathf.PingPong(_time - _start, _span);
            return _time;
        }

        static float EvaluateSegment(Keyframe _k0, Keyframe _k1, float _time)
        {
            float dt = _k1.time - _k0.time;
            if (dt <= 0f) return _k1.value;
            // An infinite tangent makes a step: hold the first key's value.
            if (float.IsInfinity(_k0.outTangent) || float.IsInfinity(_k1.inTangent)) return _k0.value;

            float s = (_time - _k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = _k0.outTangent * dt;
            float m1 = _k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * _k0.value
                + (s3 - 2f * s2 + s) * m0
                + (-2f * s3 + 3f * s2) * _k1.value
                + (s3 - s2) * m1;
        }
        #endregion
    }
}
