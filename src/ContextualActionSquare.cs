using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icon button over a square for the actions that name it as their parentContextual (the skip
/// turn of a hideout, a camera switch...). Pressing it, while the player stands on the square,
/// plays those actions; it is pressable only while one of them is still active.
/// </summary>
[System.Serializable]
public class ContextualActionSquare : SquareElement
{
    private List<SquareElement> contextualActions = new List<SquareElement>();

    protected override void Awake()
    {
        base.Awake();

        // The actions are this object's elements and its children's that point back to it.
        foreach (SquareElement element in GetComponentsInChildren<SquareElement>())
        {
            if (element != this && element.parentContextual == this)
            {
                contextualActions.Add(element);
            }
        }
    }

    void Start()
    {
        // Only an element with an icon has a button bound to its square.
        if (_iconSpriteOff != null)
        {
            HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconListener(parentSquare, HandleActionPressed);
        }

        CheckContextualValidity();
    }

    /// <summary>
    /// Runs after each player action through the square's UPDATE actions.
    /// </summary>
    public override void DoActionUpdate()
    {
        CheckContextualValidity();
    }

    /// <summary>
    /// The icon can be pressed while at least one of its actions is still active.
    /// </summary>
    public void CheckContextualValidity()
    {
        bool valid = false;
        foreach (SquareElement action in contextualActions)
        {
            if (action.IsActionActive)
            {
                valid = true;
                break;
            }
        }

        IsActionInteractable = valid;
    }

    void HandleActionPressed()
    {
        if (!IsActionActive || !parentSquare.IsPlayerOn)
        {
            return;
        }

        foreach (SquareElement action in contextualActions)
        {
            if (action.IsActionActive && action.IsActionAvailable())
            {
                action.DoActionEnter();
            }
        }
    }
}
