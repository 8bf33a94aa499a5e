/*
 * Turns a window light on after a short random delay once the player finishes one of the listed
 * actions, then off again after a random duration. Awake removes the component when no light is
 * assigned. OnEnable subscribes to the player's end-of-action event and starts the light off. Each
 * qualifying action restarts the on-delay, and each light-on restarts the off timer, so repeated
 * actions keep the light lit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WindowActionReaction : MonoBehaviour {
	
	private Player player;
	
	[SerializeField]
	private GameObject windowLightGo;
	
	[SerializeField]
	private ActionsPool.Action.ActionType[] declencheurActions;
	
	[SerializeField]
	private float lightOnReactivityMin;
	[SerializeField]
	private float lightOnReactivityMax = 1.0f;
	
	[SerializeField]
	private float lightOnDurationMin = 3.0f;
	[SerializeField]
	private float lightOnDurationMax = 6.0f;
	
	private Coroutine waitOnCoroutine;
	private Coroutine waitOffCoroutine;
	
	//-------------------------------------------------------------
	
	public ActionsPool.Action.ActionType[] DeclencheurActions {
		get {
			return declencheurActions;
		}
	}

	//-------------------------------------------------------------
	
	private void Awake() {
		if (windowLightGo == null) {
			Debug.LogWarning("No windowLightGo assigned on "+name);
			Destroy(this);
		}
	}

	private void OnEnable() {
		// Awake's Destroy waits for the end of the frame: without a light, nothing is done meanwhile.
		if (windowLightGo == null) {
			return;
		}
		player = Player.Instance;
		player.OnEndAction += EndAction;
		
		LightOff();
	}
	
	private void OnDisable() {
		// player is only set after OnEnable passes the light check, so this test skips
		// unsubscribing when nothing was subscribed.
		if (player != null) {
			player.OnEndAction -= EndAction;
		}
	}
	
	//-------------------------------------------------------------
	
	private void EndAction(ActionsPool.Action.ActionType _action) {
		// Any match in the array counts, and duplicates make no difference. A pending light-on is
		// cancelled so that only the latest action's delay runs.
		if (declencheurActions.Where(a => a == _action).Count() >= 1) {
			if (waitOnCoroutine != null) {
				StopCoroutine(waitOnCoroutine);
			}
			waitOnCoroutine = StartCoroutine(WaitAndLightOn());
		}
	}
	
	private IEnumerator WaitAndLightOn() {
		yield return new WaitForSeconds(Random.Range(lightOnReactivityMin, lightOnReactivityMax));
		LightOn();
	}
	
	private void LightOn() {
		windowLightGo.SetActive(true);
		
		if (waitOffCoroutine != null) {
			StopCoroutine(waitOffCoroutine);
		}
		// Restarting the off timer keeps the light on for a full new duration from the latest
		// light-on.
		waitOffCoroutine = StartCoroutine(WaitAndLightOff());
	}
	
	private IEnumerator WaitAndLightOff() {
		yield return new WaitForSeconds(Random.Range(lightOnDurationMin, lightOnDurationMax));
		LightOff();
	}
	
	private void LightOff() {
		windowLightGo.SetActive(false);
	}
}
