/*
 * Snaps a horizontal ScrollRect's content so that one grid cell sits centered, and marks the
 * centered cell on a row of pagination buttons. Cell index and container x position convert in
 * both directions through the container width, the grid padding and the cell width.
 * CenterToChildIndex either jumps to a cell or sets a target that Update eases toward every frame.
 * In Drag mode, releasing snaps to the nearest cell. In Swap mode, a swipe longer than swapDelta
 * moves by one cell, or fires the next or previous chapter delegate when that would pass the last
 * or first cell. UpdatePagination does nothing until Init has supplied the buttons.
 */
namespace UnityEngine.UI.Extensions
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System;
	using TMPro;

	[RequireComponent(typeof(ScrollRect))]
	public class HUDScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[SerializeField]
		private ScrollRect scrollRect;
		public ScrollRect ScrollRect
		{
			get
			{
				return scrollRect;
			}
		}

		public delegate void IntDelegate(int _id);
		public IntDelegate OnFocus;

		[SerializeField]
		private RectTransform scrollRectTransform;
		public RectTransform ScrollRectTransform
		{
			get
			{
				return scrollRectTransform;
			}
		}

		[SerializeField]
		private RectTransform container;
		[SerializeField]
		private GridLayoutGroup containerGrid;
		/// <summary>
		/// destPos is the target x that Update eases toward while lerp stays true.
		/// </summary>
		private float destPos;
		private bool lerp;
		[SerializeField]
		private Transform paginationParent;
		private Button[] paginationElements;
		/// <summary>
		/// Offset between cells and buttons: button i marks cell i + leftInvisibleElements.
		/// </summary>
		public int leftInvisibleElements;

		[Header("Drad & swap")]
		public InteractionMode interactionMode;
		public enum InteractionMode
		{
			Drag,
			Swap
		}
		public delegate void VoidDelegate();
		public VoidDelegate OnSelectNextChapter;
		public VoidDelegate OnSelectPreviousChapter;
		private Vector2 startDragPosition;
		public float swapDelta = 50f;
		/// <summary>
		/// Starts true. The first OnDrag in Drag mode calls OnBeginDrag once and clears it.
		/// </summary>
		private bool startDrag = true;

		private int currentIndex;
		public int CurrentIndex
		{
			get
			{
				return currentIndex;
			}
		}

		public void Init(Button[] _buttonsGO)
		{
			paginationElements = _buttonsGO;
		}

		private void Update()
		{
			if (lerp)
			{
				// Each frame covers 7.5 × deltaTime of the remaining distance, about 12.5% at 60
				// fps.
				float newX = Mathf.Lerp(container.anchoredPosition.x, destPos, 7.5f * Time.deltaTime);
				SetXPos(newX);
				// Stops easing within 0.05 units, since the lerp only approaches the target.
				if (Mathf.Abs(container.anchoredPosition.x - destPos) < 0.05f)
				{
					lerp = false;
				}
			}
		}

		private void SetXPos(float _x)
		{
			Vector2 pos = container.anchoredPosition;
			pos.x = _x;
			// Y is pinned to 0, so the container only ever moves sideways.
			pos.y = 0f;
			container.anchoredPosition = pos;
			UpdatePagination();
		}

		public int GetChildIndex(Transform _child)
		{
			for (int i = 0; i < container.childCount; i++)
			{
				if (container.GetChild(i) == _child)
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsElementFocused(Transform _child)
		{
			if (GetIndexFromPosition(container.anchoredPosition.x) == GetChildIndex(_child))
			{
				return true;
			}
			return false;
		}

		private float GetNearPosition()
		{
			// A very large start value, so the first cell always becomes the nearest.
			float shortest = (float)1e+13;
			int nearestIndex = 0;
			for (int i = 0; i < container.childCount; i++)
			{
				float checkedPos = GetPositionFromIndex(i);
				// Strict less-than keeps the lower index when two cells are equally close.
				if (Math.Abs(checkedPos - container.anchoredPosition.x) < shortest)
				{
					shortest = Math.Abs(checkedPos - container.anchoredPosition.x);
					nearestIndex = i;
				}
			}
			// Returns a position, not an index; OnEndDrag converts it back with
			// GetIndexFromPosition.
			return GetPositionFromIndex(nearestIndex);
		}

		public float GetMiddlePosition()
		{
			return scrollRectTransform.rect.width / 2f;
		}

		public float GetRelativeToContainerPosition(RectTransform _trans)
		{
			return (container.anchoredPosition.x - container.rect.width / 2f + _trans.anchoredPosition.x);
		}

		public void CenterToChildIndex(int _index, bool _useLerp)
		{
			if (_useLerp)
			{
				destPos = GetPositionFromIndex(_index);
				lerp = true;
			}
			else
			{
				SetXPos(GetPositionFromIndex(_index));
				lerp = false;
			}

			currentIndex = _index;
			if (OnFocus != null)
			{
				OnFocus(_index);
			}
		}

		public float GetPositionFromIndex(int _index)
		{
			// With width 1000, padding 50+50 and cell 200: index 0 gives (1000-100-200)/2 = 350,
			// index 1 gives 150, and index 2 gives -50.
			return (container.rect.width - (containerGrid.padding.left + containerGrid.padding.right) - containerGrid.cellSize.x) / 2f - _index * containerGrid.cellSize.x;
		}

		public int GetIndexFromPosition(float _xPos)
		{
			// The inverse of GetPositionFromIndex, rounded to the nearest cell; with the numbers
			// above, x = 260 gives (350-260)/200 = 0.45, which rounds to 0.
			return (int)Math.Round(((container.rect.width - (containerGrid.padding.left + containerGrid.padding.right) - containerGrid.cellSize.x) / 2f - _xPos) / containerGrid.cellSize.x);
		}

		public void UpdatePagination()
		{
			if (paginationElements == null || container == null)
				return;

			// Reads the live position rather than the currentIndex field, so the buttons follow a
			// drag in progress.
			int currentIndex = this.GetIndexFromPosition(container.anchoredPosition.x);
			for (int i = 0; i < paginationElements.Length; i++)
			{
				// The centered cell's own button is made non-interactable; all the others stay
				// clickable.
				if (i == currentIndex - leftInvisibleElements)
				{
					paginationElements[i].interactable = false;
				}
				else
				{
					paginationElements[i].interactable = true;
				}
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (interactionMode == InteractionMode.Drag)
			{
			}
			else if (interactionMode == InteractionMode.Swap)
			{
				startDragPosition = eventData.position;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (interactionMode == InteractionMode.Drag)
			{
				int nearestIndex = this.GetIndexFromPosition(GetNearPosition());
				CenterToChildIndex(nearestIndex, true);
			}
			else if (interactionMode == InteractionMode.Swap)
			{
				float delta = eventData.position.x - startDragPosition.x;
				if (Math.Abs(delta) > swapDelta)
				{
					// A swipe to the right (positive delta) lowers the index. From index 2, a
					// delta of -80 with swapDelta 50 gives 3.
					int newIndex = this.currentIndex - (int)Mathf.Sign(delta);
					// Past either end the view does not move; only the chapter delegate is fired.
					if (newIndex >= container.childCount)
					{
						if (OnSelectNextChapter != null)
						{
							OnSelectNextChapter();
						}
					}
					else if (newIndex < 0)
					{
						if(OnSelectPreviousChapter != null)
						{
							OnSelectPreviousChapter();
						}
					}
					else
					{
						CenterToChildIndex(newIndex, true);
					}
				}
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (interactionMode == InteractionMode.Drag)
			{
				this.UpdatePagination();
				// Stops any easing so that it does not fight the ScrollRect while it is being
				// dragged.
				this.lerp = false;
				if (startDrag)
				{
					OnBeginDrag(eventData);
					startDrag = false;
				}
			}
			else if (interactionMode == InteractionMode.Swap)
			{

			}
		}
	}
}
