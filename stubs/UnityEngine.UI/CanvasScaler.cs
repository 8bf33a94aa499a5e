// Stand-in for Unity's CanvasScaler (UnityEngine.UI): keeps its settings and sets the canvas's scaleFactor from the Screen size each frame.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        private void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            // Unity sets a world-space canvas's scale from dynamicPixelsPerUnit, but this stub
            // leaves it unchanged.
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace)
            {
                return;
            }
            // ConstantPhysicalSize falls through to scaleFactor here, like ConstantPixelSize,
            // whereas Unity derives that scale from the screen DPI.
            canvas.scaleFactor = uiScaleMode == ScaleMode.ScaleWithScreenSize ? ScreenScale() : scaleFactor;
        }

        private float ScreenScale()
        {
            float widthRatio = Screen.width / referenceResolution.x;
            float heightRatio = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    return Mathf.Min(widthRatio, heightRatio);
                case ScreenMatchMode.Shrink:
                    return Mathf.Max(widthRatio, heightRatio);
                default:
                    // Blends the two ratios in log space, 0 = width, 1 = height.
                    float logWeighted = Mathf.Lerp(Mathf.Log(widthRatio, 2f), Mathf.Log(heightRatio, 2f), matchWidthOrHeight);
                    return Mathf.Pow(2f, logWeighted);
            }
        }
    }
}
