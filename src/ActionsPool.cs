/*
 * Keeps a first-in, first-out queue of actions, each pairing an action type with a destination
 * square. Callers append with AddAction, read the front with GetFirstAction and drop it with
 * RemoveFirst once done. IsActionInQueue and GetActionsCount let them inspect the queue, and
 * OverrideAction replaces an entry in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ActionsPool
{
    public class Action {
        public enum ActionType{
            None = 0,
            MoveTop, // 1
            MoveBottom, // 2
            MoveRight,
            MoveLeft,
            Whistle,
            ThrowLure,
            Wait,
            Paint,
            Hide,
            CutGrilling,
            ActivateAlarm,
            UseManhole,
            DisruptCameras,
            UseDoorSwitch,
            GetLure,
            Exit,
        }

        public ActionType action;
        public Square destinationSquare;

        public Action(ActionType _type, Square _destSquare){
            action = _type;
            destinationSquare = _destSquare;
        }

        /// <summary>
        /// Only the four move types map to a facing; any other type logs an error and falls back to
        /// Bottom.
        /// </summary>
        public static SightDetect.Rotation ActionToDirection(ActionType _action){
            switch(_action){
			case Action.ActionType.MoveBottom:
				return SightDetect.Rotation.Bottom;
			case Action.ActionType.MoveTop:
				return SightDetect.Rotation.Top;
			case Action.ActionType.MoveLeft:
				return SightDetect.Rotation.Left;
			case Action.ActionType.MoveRight:
				return SightDetect.Rotation.Right;
			}
            Debug.LogError("Action type invalid for direction converting, returning bottom");
            return SightDetect.Rotation.Bottom;
        }
    }

    List<Action> actionsList = new List<Action>();

    public ActionsPool(){
        
    }

    /// <summary>
    /// Returns null on an empty queue instead of throwing, so callers must check before using the
    /// result.
    /// </summary>
    public Action GetFirstAction(){
        if(actionsList.Count > 0){
            return actionsList[0];
        }
        return null;
    }

    /// <summary>
    /// Does nothing on an empty queue; RemoveAt(0) shifts every remaining action one index down.
    /// </summary>
    public void RemoveFirst(){
        if(actionsList.Count > 0){
			actionsList[0] = null;
            actionsList.RemoveAt(0);
        }
    }

    public bool IsActionInQueue(Action.ActionType _type){
        foreach (Action a in actionsList) {
            if(a.action == _type)
                return true;
        }
        return false;
    }

    public void AddAction(Action.ActionType _type, Square _destSquare){
		// None is never queued, so a front action from AddAction always has a real type.
		if(_type == Action.ActionType.None)
			return;
        actionsList.Add(new Action(_type, _destSquare));
    }

    /// <summary>
    /// Indexes at or past the current count are ignored, so this can only replace an existing entry
    /// and never grow the queue.
    /// </summary>
    public void OverrideAction(int _index, Action.ActionType _type, Square _destSquare){
        if(actionsList.Count <= _index)
            return;

        actionsList[_index] = new Action(_type, _destSquare);
    }

    public void ClearActions(){
        actionsList.Clear();
    }

    public int GetActionsCount(){
        return actionsList.Count;
    }
}
