/*
 * Represents one level node on a map HUD. Init stores the hub, the level and its state, and colors
 * the ring, background and star-requirement widgets for that state. SetLinksColor tints the line
 * of each outgoing MapLink. PressBtn forwards presses to the hub unless the node is locked.
 * OnDrawGizmos previews the sphere and the horizontal links in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class HUDMapButton : MonoBehaviour{
    #region Categories
    public enum LevelState
    {
        Locked,
        Accessible,
        Completed
    }

    public enum LinkState
    {
        Locked,
        Accessible
    }

    [System.Serializable]
    public struct MapLink
    {
        [SerializeField] public HUDMapButton level;
        [SerializeField] public HUDMapLine.LineType linkMode;
        [SerializeField] public HUDMapLine line;
        [SerializeField] public bool secretLine;
    }
    #endregion

    #region Fields

    private HUDLevelHUB hub;
    [SerializeField] SVGImporter.SVGImage img_fond, img_cerclage;
    /// <summary>
    /// Defaults to Locked, the enum's first value, until Init runs, so PressBtn ignores presses on
    /// a button that was never initialized and never touches the unset hub.
    /// </summary>
    HUDMapButton.LevelState currentLevelState;

    [Header("Map")]
    public HUDMapButton.MapLink[] nextLevels;

    /// <summary>
    /// Read-only view of level, which is assigned only in Init.
    /// </summary>
    public ChaptersManager.Level Level => level; ChaptersManager.Level level;


    [Header("Special")]
    public SVGImporter.SVGImage img_starsNeeded;
    public TextMeshProUGUI txt_starsNeeded;
    public Color fondNotCompletedColor = Color.black, fondCompletedColor = Color.white, cerclageLockedColor = Color.black, cerclageUnlockedColor = Color.white;
    #endregion Fields


    #region Methods
    public void Init(HUDLevelHUB _manager, ChaptersManager.Level _level, HUDMapButton.LevelState _levelState)
    {
        hub = _manager;
        level = _level;
        currentLevelState = _levelState;
        // The ring and the star widgets share one color that only tells locked from unlocked,
        // while the background only tells Completed from the other two states.
        switch (currentLevelState)
        {
            case LevelState.Locked :
                img_cerclage.color = cerclageLockedColor;
                SetSpecialColor(cerclageLockedColor);
                img_fond.color = fondNotCompletedColor;
                break;
            case LevelState.Accessible :
                img_cerclage.color = cerclageUnlockedColor;
                SetSpecialColor(cerclageUnlockedColor);
                img_fond.color = fondNotCompletedColor;
                break;
            case LevelState.Completed :
                img_cerclage.color = cerclageUnlockedColor;
                SetSpecialColor(cerclageUnlockedColor);
                img_fond.color = fondCompletedColor;
                break;

        }
    }

    public void SetLinksColor(HUDMapButton.LinkState _linkState, int _unlockedStarsCount)
    {
        foreach (HUDMapButton.MapLink m in nextLevels)
        {
            // Normal lines follow _linkState alone, and the star count is ignored.
            if(!m.secretLine)
            {
                switch(_linkState)
                {
                    case LinkState.Locked :
                        m.line.SetColor(cerclageLockedColor);
                        break;
                    case LinkState.Accessible :
                        m.line.SetColor(cerclageUnlockedColor);
                        break;
                }
            }
            else
            {
                // A secret line lights only when the link is accessible and the star count reaches
                // the target's NeededStars; for example, 12 stars against NeededStars 15 keeps it
                // locked. A target whose level is still null also stays locked.
                if(m.level.level != null && _linkState == LinkState.Accessible && _unlockedStarsCount >= m.level.level.NeededStars)
                {
                    m.line.SetColor(cerclageUnlockedColor);
                }
                else
                {
                    m.line.SetColor(cerclageLockedColor);
                }
            }
        }
    }

    public void SetSpecialColor(Color _color)
    {
        // Both star widgets are optional, and whichever is null is skipped.
        if(img_starsNeeded != null)
        {
            img_starsNeeded.color = _color;
        }

        if(txt_starsNeeded != null)
        {
            txt_starsNeeded.color = _color;
        }
    }

    public void PressBtn()
    {
        if (currentLevelState != LevelState.Locked)
        {
            hub.PressPlayLevel(this);
        }
    }
    #endregion Methods

    private void OnDrawGizmos()
    {
        Color newColor = Color.magenta;
        newColor.a = 0.5f;
        Gizmos.color = newColor;
        Gizmos.DrawSphere(transform.position, 0.5f);

        // The editor preview only draws StraightHor links whose target is set.
        for (int i = 0; i < nextLevels.Length; i++)
        {
            if (nextLevels[i].level != null && nextLevels[i].linkMode == HUDMapLine.LineType.StraightHor)
            {
                Gizmos.DrawLine(transform.position, nextLevels[i].level.transform.position);
            }
        }
    }
}
