using UnityEngine;

/// <summary>
/// Square next to a fence the player can cut; entering it starts the cut, and the player's cut
/// animation calls Cut when the pincers go through.
/// </summary>
[System.Serializable]
public class CutFenceSquare : SquareElement
{
    public static CutFenceSquare currentCutGrillingSquare;

    [Header("Fence")]
    public SquareLink affectedLink;

    public override void DoActionEnter()
    {
        if (IsActionActive)
        {
            // Kept statically before the input press, so Player finds the fence to face.
            currentCutGrillingSquare = this;
            InputManager.Instance.PressCutGrilling();
        }
    }

    /// <summary>
    /// The link becomes passable for the player and this action goes inactive (SquareLink.CutFence).
    /// </summary>
    public void Cut()
    {
        affectedLink.CutFence();
    }
}
