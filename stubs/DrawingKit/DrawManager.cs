// Stand-in for the drawing kit's DrawManager (no namespace): the current tool, whether drawing is on, and the actions behind undo/redo.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrawManager : MonoBehaviour
{
    public delegate void ActionDelegate(int _count, int _max);

    // What the current tool lays down: its colour.
    [Serializable]
    public class ToolContent
    {
        public Color value = Color.black;
    }

    public static DrawManager instance;

    // Raised with the actions applied and the actions recorded (the ones past the count can be redone).
    public event ActionDelegate OnActionDone;

    [SerializeField] private ToolContent currentToolContent = new ToolContent();
    // Disc diameter of the brush, in canvas pixels.
    public float brushSize = 16f;

    private bool drawActive;
    private int drawCount;
    // Canvas steps of each recorded action, in order.
    private List<int> undoCountList = new List<int>();
    private int pendingSteps;
    private DrawCanvas currentCanvas;

    #region Accessors

    public ToolContent CurrentToolContent
    {
        get { return currentToolContent; }
    }

    public bool DrawActive
    {
        get { return drawActive; }
    }

    public int DrawCount
    {
        get { return drawCount; }
    }

    public List<int> UndoCountList
    {
        get { return undoCountList; }
    }

    // The canvas last drawn on: the one undo, redo and clean work on.
    public DrawCanvas CurrentCanvas
    {
        get { return currentCanvas; }
    }

    #endregion

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetDrawActive(bool _active)
    {
        drawActive = _active;
    }

    // Records one action made of the canvas steps done since the last one (none: nothing to record);
    // the redo tail is dropped.
    public void ActionCallback()
    {
        if (pendingSteps == 0)
        {
            return;
        }
        if (drawCount < undoCountList.Count)
        {
            undoCountList.RemoveRange(drawCount, undoCountList.Count - drawCount);
            if (currentCanvas != null)
            {
                currentCanvas.ClearRedo();
            }
        }
        undoCountList.Add(pendingSteps);
        pendingSteps = 0;
        drawCount = undoCountList.Count;
        RaiseActionDone();
    }

    // The canvas steps are undone by the UI events; here only the count moves.
    public void Undo()
    {
        if (drawCount > 0)
        {
            drawCount--;
        }
        RaiseActionDone();
    }

    public void Redo()
    {
        if (drawCount < undoCountList.Count)
        {
            drawCount++;
        }
        RaiseActionDone();
    }

    public void ResetAll()
    {
        undoCountList.Clear();
        drawCount = 0;
        pendingSteps = 0;
        RaiseActionDone();
    }

    // Wipes the canvas being drawn and forgets its actions.
    public void CleanCurrentCharacterScreen()
    {
        if (currentCanvas != null)
        {
            currentCanvas.Clear();
        }
        ResetAll();
    }

    // Called by a canvas when a stroke has changed its pixels.
    internal void StepDone(DrawCanvas _canvas)
    {
        if (currentCanvas != _canvas)
        {
            if (currentCanvas != null)
            {
                undoCountList.Clear();
                drawCount = 0;
                pendingSteps = 0;
            }
            currentCanvas = _canvas;
        }
        pendingSteps++;
    }

    private void RaiseActionDone()
    {
        if (OnActionDone != null)
        {
            OnActionDone(drawCount, undoCountList.Count);
        }
    }
}
