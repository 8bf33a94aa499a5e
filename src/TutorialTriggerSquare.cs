/*
 * When something enters the square, it sends one tutorial action to the TutorialManager singleton,
 * then deactivates itself so the tutorial step fires only once.
 */
using UnityEngine;

public class TutorialTriggerSquare : SquareElement {

    [Header("TutorialTriggerSquare")]
   public TutorialManager.TutorialAction.InActionType actionType;
   public ActionsPool.Action.ActionType playerAction;
   public string customAction = "default";

   protected override void Awake()
    {
       
       base.Awake();
    }
   
   public override void DoActionEnter()
   {
       PlayAction();
      // The action is sent before deactivation, so OnActivation listeners hear the change after
      // the tutorial has already received it.
      IsActionActive = false;
   }
   
   private void PlayAction() {

       // Only Custom uses the customAction string; every other type sends playerAction.
       if (actionType == TutorialManager.TutorialAction.InActionType.Custom)
            {
                TutorialManager.instance.PlayTutorialCustomActions(customAction);
            }
            else
            {
                TutorialManager.instance.PlayTutorialPlayerActions(playerAction);
            }
    }
}
