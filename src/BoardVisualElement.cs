/*
 * Holds Inspector settings for a visual element: how it affects links and sight, whether height
 * applies, and a debug flag.
 */
using UnityEngine;

public class BoardVisualElement : MonoBehaviour {

    #region Enums
    public enum LinkEffect
    {
        LinkBloqueur,
        SquareBloqueur,
        Traversable,
        Ignored
    }
    public enum SightEffect
    {
        Opaque,
        Transparent
    }
    #endregion

    #region Public fields
    public bool applyHeight;
    public LinkEffect linkEffect = LinkEffect.SquareBloqueur;
    public SightEffect sightEffect = SightEffect.Transparent;
    public bool debugOn;
    #endregion
}
