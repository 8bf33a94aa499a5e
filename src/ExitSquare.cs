using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Way out of the level. It opens once every paint square of the level has been painted (at
/// once when the level has none); stepping onto an open exit ends the level (Player.MoveTo).
/// </summary>
[System.Serializable]
public class ExitSquare : SquareElement
{
    private bool activated = false;

    private List<PaintSquare> paintSquaresLeft = new List<PaintSquare>();

    public bool Activated
    {
        get { return activated; }
    }

    void Start()
    {
        foreach (PaintSquare paintSquare in FindObjectsOfType<PaintSquare>())
        {
            paintSquaresLeft.Add(paintSquare);
            paintSquare.OnPaintIt += OnPaintIt;
        }

        if (paintSquaresLeft.Count == 0)
        {
            Activate();
        }
        else
        {
            // The exit's icon only shows once the exit is open.
            SetActionVisible(false, true);
        }
    }

    void OnPaintIt(PaintSquare _paintSquare)
    {
        _paintSquare.OnPaintIt -= OnPaintIt;
        paintSquaresLeft.Remove(_paintSquare);

        if (paintSquaresLeft.Count == 0)
        {
            Activate();
        }
    }

    void Activate()
    {
        Debug.Log("Exit activated : " + parentSquare.name);
        activated = true;
        SetActionVisible(true);
    }
}
