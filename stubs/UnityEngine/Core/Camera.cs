// Stand-in for Unity's Camera (UnityEngine): no scene rendering (Render clears a target and lets onPostRender draw); a pinhole (or orthographic) projection from its transform and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        // Enabled cameras on active objects, in the order they were enabled.
        internal static List<Camera> s_cameras = new List<Camera>();
        private float m_aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in s_cameras)
                {
                    if (Object.IsAlive(c) && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private void OnEnable()
        {
            if (!s_cameras.Contains(this))
            {
                s_cameras.Add(this);
            }
        }

        private void OnDisable()
        {
            s_cameras.Remove(this);
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Math.Max(1, (int)(Screen.width * rect.width)); }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Math.Max(1, (int)(Screen.height * rect.height)); }
        }

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; }
            set { m_aspect = value; }
        }

        public delegate void CameraCallback(Camera _camera);

        // Raised after each Render: what draws for a camera (the drawing kit's canvas) lays its pixels on the target.
        public static CameraCallback onPostRender;

        // Only a target texture gets pixels: cleared to the background colour, then onPostRender.
        public void Render()
        {
            if (targetTexture == null)
            {
                return;
            }
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)
            {
                Color32 background = backgroundColor;
                Color32[] pixels = targetTexture.Pixels;
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = background;
                }
            }
            if (onPostRender != null)
            {
                onPostRender(this);
            }
        }

        #region Projection
        private Matrix4x4? m_customProjection;

        // Set: kept and used by the conversions below; unset: from fieldOfView (or orthographicSize), aspect and clip planes.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_customProjection.HasValue)
                {
                    return m_customProjection.Value;
                }
                if (orthographic)
                {
                    float h = orthographicSize;
                    return Matrix4x4.Ortho(-h * aspect, h * aspect, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { m_customProjection = value; }
        }

        // World to camera space: looks down -Z, as Unity's.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        // Viewport x, y in 0..1; z is the distance along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 _position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(_position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = Math.Abs(clip.w) < 1e-7f ? (clip.w < 0f ? -1e-7f : 1e-7f) : clip.w;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(_position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 _position)
        {
            return new Vector3(_position.x * pixelWidth, _position.y * pixelHeight, _position.z);
        }
        #endregion
    }
}
