// Stand-in for the drawing kit's UIEvents (no namespace): the undo, redo and trash buttons' events, each worked on the current canvas.
using UnityEngine;

public class UIEvents : MonoBehaviour
{
    // One canvas step back.
    public void UndoClickEvent()
    {
        DrawCanvas canvas = CurrentCanvas();
        if (canvas != null)
        {
            canvas.UndoStep();
        }
    }

    // One canvas step forward again.
    public void RedoClickEvent()
    {
        DrawCanvas canvas = CurrentCanvas();
        if (canvas != null)
        {
            canvas.RedoStep();
        }
    }

    // The trash dialog's answer: confirmed wipes the canvas.
    public void TrashConfirmDialogEvent(bool _confirmed)
    {
        DrawCanvas canvas = CurrentCanvas();
        if (_confirmed && canvas != null)
        {
            canvas.Clear();
        }
    }

    private DrawCanvas CurrentCanvas()
    {
        return DrawManager.instance != null ? DrawManager.instance.CurrentCanvas : null;
    }
}
