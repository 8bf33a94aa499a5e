/*
 * Runs one-shot tutorial reactions. An inspector-edited list pairs a trigger, either a player
 * action type or a custom string, with an outcome such as showing a HUD button, fading a linked
 * text or mesh, or firing an Animator trigger. While enabled, the manager listens to the player's
 * OnEndAction event and runs every not-yet-done entry whose trigger matches, in list order. Other
 * code fires custom triggers through PlayTutorialCustomActions. An entry marks itself done when it
 * runs, so later lookups skip it, and the end-game outcome also pauses the game and starts the
 * credits coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialManager : MonoBehaviour {

	[Serializable]
	public class TutorialAction{

		/// <summary>
		/// The overload chosen sets the trigger type: an ActionType argument makes a PlayerAction
		/// entry and a string makes a Custom one.
		/// </summary>
		public TutorialAction(ActionsPool.Action.ActionType _in, OutActions _out){
			this.declencheurType = InActionType.PlayerAction; 
			this.playerAction = _in;
			this.resultante = _out;
		}

		public TutorialAction(ActionsPool.Action.ActionType _in, OutActions _out, GameObject _linkedObject){
			this.declencheurType = InActionType.PlayerAction; 
			this.playerAction = _in;
			this.resultante = _out;
			this.linkedObject = _linkedObject;
		}

		public TutorialAction(string _in, OutActions _out){
			this.declencheurType = InActionType.Custom; 
			this.customDeclencheur = _in;
			this.resultante = _out;
		}

		public TutorialAction(string _in, OutActions _out, GameObject _linkedObject){
			this.declencheurType = InActionType.Custom; 
			this.customDeclencheur = _in;
			this.resultante = _out;
			this.linkedObject = _linkedObject;
		}

		public enum InActionType{
			Custom,
			PlayerAction
		}


		[SerializeField] private ActionsPool.Action.ActionType playerAction;
		[SerializeField] private OutActions resultante;
		[SerializeField] private GameObject linkedObject;
		/// <summary>
		/// Not serialized, so every entry starts undone whenever the scene loads.
		/// </summary>
		private bool alreadyDone;

		[SerializeField] private InActionType declencheurType = InActionType.PlayerAction;
		[SerializeField] private string customDeclencheur = "default";

		public InActionType DeclencheurType{
			get{return declencheurType;}
		}

		public ActionsPool.Action.ActionType PlayerAction{
			get{return playerAction;}
		}

		public string CustomDeclencheur{
			get{return customDeclencheur;}
		}

		public bool AlreadyDone{
			get{return alreadyDone;}
		}

		/// <summary>
		/// The entry is marked done before its outcome runs, so an outcome that fails its
		/// linked-object check is still consumed and never retried.
		/// </summary>
		public void Do(){
			alreadyDone = true;
			switch(resultante){
				case OutActions.ShowBtnWhistle:
					HUDInGameManager.Instance.ActionButtonsHUD.ShowWhistleButton ();
				break;
				case OutActions.ShowBtnLure:
					HUDInGameManager.Instance.ActionButtonsHUD.ShowLureButton ();
				break;
				case OutActions.FadeInText:
					if(CheckLinkedObjectValidity<TextMeshFade>()){
						linkedObject.GetComponent<TextMeshFade>().FadeIn ();
					}
				break;
				case OutActions.FadeOutText:
					if(CheckLinkedObjectValidity<TextMeshFade>()){
						linkedObject.GetComponent<TextMeshFade>().FadeOut ();
					}
				break;
				case OutActions.FadeInMesh:
					if(CheckLinkedObjectValidity<MeshRendererFade>()){
						linkedObject.GetComponent<MeshRendererFade>().FadeIn ();
					}
				break;
				case OutActions.FadeOutMesh:
					if(CheckLinkedObjectValidity<MeshRendererFade>()){
						linkedObject.GetComponent<MeshRendererFade>().FadeOut ();
					}
				break;
				case OutActions.PlayAnimation:
					if(CheckLinkedObjectValidity<Animator>()){
						linkedObject.GetComponent<Animator>().SetTrigger ("play");
					}
				break;
				// The linked Animator is triggered first, then the game is paused and the credits
				// coroutine is started through the static instance.
				case OutActions.EndGameCredits:
					if(CheckLinkedObjectValidity<Animator>()){
						linkedObject.GetComponent<Animator>().SetTrigger ("play");
						GameManager.Instance.PauseGame ();
						TutorialManager.instance.PlayCreditsEndGame ();
					}
				break;
			}
		}

		/// <summary>
		/// Logs and returns false when no object is linked or it lacks a component of type T, which
		/// keeps the GetComponent calls in Do from failing.
		/// </summary>
		bool CheckLinkedObjectValidity<T>(){
			if(linkedObject == null){
				Debug.LogError (GetTutorialActionName () + " => No linked object set");
				return false;
			}
			if(linkedObject.GetComponent<T>() == null){
				Debug.LogError (GetTutorialActionName () + " => Linked object dont have any script of type " + typeof(T));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a label for error logs, such as "Tutorial action : Custom intro" for a custom
		/// trigger "intro" or "Tutorial action : PlayerAction MoveTop".
		/// </summary>
		string GetTutorialActionName(){
			string resultStr = "Tutorial action : ";
			if(declencheurType == InActionType.Custom)
				resultStr += string.Format("{0} {1}", declencheurType, customDeclencheur);
			else
				resultStr += string.Format("{0} {1}", declencheurType, playerAction);
			return resultStr;
		}

		public enum OutActions{
			ShowBtnWhistle,
			ShowBtnLure,
			FadeInText,
			FadeOutText,
			FadeInMesh,
			FadeOutMesh,
			PlayAnimation,
			EndGameCredits
		}
	}

	public static TutorialManager instance;

	[Header("Start parameters")]
	public bool hideWhistleBtn;
	public bool hideThrowLureBtn;
	private Player player;

	[Header("Tutorial actions")]
	[SerializeField] private List<TutorialAction> usedActions = new List<TutorialAction>();
	
	void Awake()
	{
		instance = this;
	}
	
	private void Start ()
	{
		Init ();
	}

	private void Init ()
	{
		if (hideWhistleBtn) {
			HUDInGameManager.Instance.ActionButtonsHUD.HideWhistleButton ();
		}
		if (hideThrowLureBtn) {
			HUDInGameManager.Instance.ActionButtonsHUD.HideLureButton ();
		}
	}

	void OnEnable(){
		player = Player.Instance;
		// Subscribing here and unsubscribing in OnDisable means ended player actions trigger
		// tutorial entries only while this component is enabled.
		player.OnEndAction += EndAction;
	}

	void OnDisable(){
		if(player != null)
		player.OnEndAction -= EndAction;
	}

	/// <summary>
	/// Entries added this way have no linked object, so only the two button outcomes do anything;
	/// the others log an error and are consumed.
	/// </summary>
	public void AddTutorialAction(ActionsPool.Action.ActionType _in, TutorialAction.OutActions _out){
		usedActions.Add (new TutorialAction (_in, _out));
	}

	void EndAction(ActionsPool.Action.ActionType _action){
		PlayTutorialPlayerActions (_action);
	}

	public void PlayTutorialPlayerActions(ActionsPool.Action.ActionType _action){
		// ToList takes the matches before any entry runs, so several entries sharing one trigger
		// all fire in the same call.
		List<TutorialAction> tutoActions = GetActiveTutoActionsFromPlayerAction(_action);
		foreach (TutorialAction tutoAction in tutoActions) {
			tutoAction.Do ();
		}
	}

	List<TutorialAction> GetActiveTutoActionsFromPlayerAction(ActionsPool.Action.ActionType _action){
		return usedActions.Where (a => a.DeclencheurType == TutorialAction.InActionType.PlayerAction 
							&& a.PlayerAction == _action && !a.AlreadyDone).ToList ();
	}

	public void PlayTutorialCustomActions(string _customAction){
		List<TutorialAction> tutoActions = GetActiveTutoActionsFromCustomAction(_customAction);
		foreach (TutorialAction tutoAction in tutoActions) {
			tutoAction.Do ();
		}
	}

	List<TutorialAction> GetActiveTutoActionsFromCustomAction(string _customAction){
		return usedActions.Where (a => a.DeclencheurType == TutorialAction.InActionType.Custom 
		                              && a.CustomDeclencheur == _customAction && !a.AlreadyDone).ToList ();
	}

	public void PlayCreditsEndGame(){
		StartCoroutine (instance.CreditEndGame ());
	}

	/// <summary>
	/// After a 1-second wait the player gets a MoveTop action and its glow is turned off.
	/// </summary>
	IEnumerator CreditEndGame(){
        VandalsAudioManager.Instance.PlayCreditsMusic();
		yield return new WaitForSeconds (1f);
        Player.Instance.DoAction(new ActionsPool.Action(ActionsPool.Action.ActionType.MoveTop, null));
        Player.Instance.SetGlowState (false);
	}
}
