// Stand-in for Unity's layout groups (UnityEngine.UI): settings kept as set; the grid places its children in cells and reports its preferred size.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        // The size the group wants along an axis (0 = width, 1 = height), read by ContentSizeFitter.
        public abstract float GetPreferredSize(int _axis);

        protected float PaddingAlong(int _axis)
        {
            return _axis == 0 ? m_Padding.left + m_Padding.right : m_Padding.top + m_Padding.bottom;
        }

        // Active children that take part in the layout, in sibling order.
        protected List<RectTransform> LayoutChildren()
        {
            List<RectTransform> children = new List<RectTransform>();
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                // Unity also leaves out children whose layout element has ignoreLayout set, but
                // this stub checks only activeSelf.
                if (rect != null && child.gameObject.activeSelf)
                {
                    children.Add(rect);
                }
            }
            return children;
        }

        // Children's sizes along an axis, summed with spacing (or the largest one), plus padding.
        protected float ChildrenExtent(int _axis, bool _sum, float _spacing)
        {
            List<RectTransform> children = LayoutChildren();
            float extent = 0f;
            foreach (RectTransform child in children)
            {
                // Each child's current rect size is used, whereas Unity's horizontal and vertical
                // groups use the children's preferred sizes for the axes they control.
                float size = _axis == 0 ? child.rect.width : child.rect.height;
                extent = _sum ? extent + size : Mathf.Max(extent, size);
            }
            if (_sum && children.Count > 1)
            {
                extent += _spacing * (children.Count - 1);
            }
            return extent + PaddingAlong(_axis);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth = true;
        public bool childControlHeight = true;
    }

    /// <summary>
    /// This group only reports a preferred size and, unlike Unity's, never moves or resizes its
    /// children, so the spacing and expand or control flags change nothing here.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float GetPreferredSize(int _axis)
        {
            return ChildrenExtent(_axis, _axis == 0, spacing);
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        public Corner startCorner = Corner.UpperLeft;
        public Axis startAxis = Axis.Horizontal;
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        private string m_LastLayout;

        // Columns and rows filled by _count children: a fixed count on one axis, or as many cells as the rect holds.
        private void GridShape(int _count, out int _columns, out int _rows)
        {
            int fixedCount = Mathf.Max(1, constraintCount);
            bool rowMajor = startAxis == Axis.Horizontal;
            if (constraint == Constraint.FixedColumnCount)
            {
                _columns = fixedCount;
                _rows = CeilDiv(_count, fixedCount);
            }
            else if (constraint == Constraint.FixedRowCount)
            {
                _rows = fixedCount;
                _columns = CeilDiv(_count, fixedCount);
            }
            else if (rowMajor)
            {
                _columns = CellsThatFit(0);
                _rows = CeilDiv(_count, _columns);
            }
            else
            {
                _rows = CellsThatFit(1);
                _columns = CeilDiv(_count, _rows);
            }
            // Only the filled lines of the main axis count.
            if (rowMajor)
            {
                _columns = Mathf.Min(_columns, _count);
            }
            else
            {
                _rows = Mathf.Min(_rows, _count);
            }
        }

        private static int CeilDiv(int _a, int _b)
        {
            return (_a + _b - 1) / _b;
        }

        private int CellsThatFit(int _axis)
        {
            float room = rectTransform.rect.size[_axis] - PaddingAlong(_axis) + spacing[_axis];
            float step = cellSize[_axis] + spacing[_axis];
            return step > 0f ? Mathf.Max(1, (int)(room / step)) : 1;
        }

        private float BlockSize(int _axis, int _cells)
        {
            return _cells <= 0 ? 0f : _cells * cellSize[_axis] + (_cells - 1) * spacing[_axis];
        }

        public override float GetPreferredSize(int _axis)
        {
            int columns;
            int rows;
            GridShape(LayoutChildren().Count, out columns, out rows);
            return PaddingAlong(_axis) + BlockSize(_axis, _axis == 0 ? columns : rows);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_LastLayout = null;
        }

        // At the end of the frame, places the children in cells when the children, the settings or the rect changed.
        protected virtual void LateUpdate()
        {
            // Unity places grid children through its layout rebuild pass. This stub rebuilds a key
            // from the child ids, the settings and the rect size every frame, and places the
            // children again only when that key changes.
            List<RectTransform> children = LayoutChildren();
            string layout = string.Join(",", children.ConvertAll(c => c.GetInstanceID().ToString())) + "|" + startCorner + startAxis + cellSize + spacing
                + constraint + constraintCount + childAlignment + m_Padding.left + "," + m_Padding.right + "," + m_Padding.top + "," + m_Padding.bottom + "|" + rectTransform.rect.size;
            if (layout != m_LastLayout)
            {
                m_LastLayout = layout;
                PlaceChildren(children);
            }
        }

        private void PlaceChildren(List<RectTransform> _children)
        {
            int columns;
            int rows;
            GridShape(_children.Count, out columns, out rows);
            Vector2 size = rectTransform.rect.size;
            int anchor = (int)childAlignment;
            // The block of cells sits inside the padding, pushed by the alignment (left/centre/right, upper/middle/lower).
            float left = m_Padding.left + (size.x - PaddingAlong(0) - BlockSize(0, columns)) * (anchor % 3) * 0.5f;
            float top = m_Padding.top + (size.y - PaddingAlong(1) - BlockSize(1, rows)) * (anchor / 3) * 0.5f;
            for (int i = 0; i < _children.Count; i++)
            {
                int column = startAxis == Axis.Horizontal ? i % columns : i / rows;
                int row = startAxis == Axis.Horizontal ? i / columns : i % rows;
                if (startCorner == Corner.UpperRight || startCorner == Corner.LowerRight)
                {
                    column = columns - 1 - column;
                }
                if (startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight)
                {
                    row = rows - 1 - row;
                }
                // Children hang from the top-left corner of the grid, y going down.
                RectTransform child = _children[i];
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = cellSize;
                float x = left + column * (cellSize.x + spacing.x) + cellSize.x * child.pivot.x;
                float y = top + row * (cellSize.y + spacing.y) + cellSize.y * (1f - child.pivot.y);
                child.anchoredPosition = new Vector2(x, -y);
            }
        }
    }
}
