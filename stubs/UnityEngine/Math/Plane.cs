// Stand-in for Unity's Plane (UnityEngine): points p with Dot(normal, p) + distance = 0.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 _inNormal, Vector3 _inPoint)
        {
            m_Normal = _inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, _inPoint);
        }

        public Plane(Vector3 _inNormal, float _d)
        {
            m_Normal = _inNormal.normalized;
            m_Distance = _d;
        }

        public Plane(Vector3 _a, Vector3 _b, Vector3 _c)
        {
            m_Normal = Vector3.Cross(_b - _a, _c - _a).normalized;
            m_Distance = -Vector3.Dot(m_Normal, _a);
        }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Plane flipped { get { return new Plane(-m_Normal, -m_Distance); } }

        public void SetNormalAndPosition(Vector3 _inNormal, Vector3 _inPoint)
        {
            m_Normal = _inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, _inPoint);
        }

        public float GetDistanceToPoint(Vector3 _point) { return Vector3.Dot(m_Normal, _point) + m_Distance; }
        public bool GetSide(Vector3 _point) { return GetDistanceToPoint(_point) > 0f; }
        public bool SameSide(Vector3 _a, Vector3 _b) { return GetSide(_a) == GetSide(_b); }
        public Vector3 ClosestPointOnPlane(Vector3 _point) { return _point - m_Normal * GetDistanceToPoint(_point); }

        // _enter is the distance along the ray to the plane; false when parallel or behind the origin.
        public bool Raycast(Ray _ray, out float _enter)
        {
            float along = Vector3.Dot(_ray.direction, m_Normal);
            float toPlane = -Vector3.Dot(_ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(along, 0f))
            {
                _enter = 0f;
                return false;
            }
            _enter = toPlane / along;
            return _enter > 0f;
        }

        public override string ToString() { return "(normal:" + m_Normal + ", distance:" + m_Distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")"; }
    }
}
