// Stand-in for Unity's Random (UnityEngine): one shared, seedable generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = Environment.TickCount;
        static System.Random s_random = new System.Random(s_seed);

        // Restarts the sequence: the same seed gives the same numbers.
        public static void InitState(int _seed)
        {
            s_seed = _seed;
            s_random = new System.Random(_seed);
        }

        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        // In [0, 1], both ends included.
        public static float value { get { return (float)(s_random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }

        // Between _min and _max, both included.
        public static float Range(float _min, float _max) { return _min + (_max - _min) * value; }

        // From _min included to _max excluded; _min when the range is empty.
        public static int Range(int _min, int _max)
        {
            if (_max <= _min) return _min;
            return s_random.Next(_min, _max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sqr = p.sqrMagnitude;
                    if (sqr > 1e-4f) return p / (float)Math.Sqrt(sqr);
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Quaternion rotation
        {
            get
            {
                // A uniformly random direction on the 4D sphere is a uniformly random rotation.
                while (true)
                {
                    Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = Quaternion.Dot(q, q);
                    if (sqr > 1e-4f && sqr <= 1f) return q.normalized;
                }
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }
    }
}
