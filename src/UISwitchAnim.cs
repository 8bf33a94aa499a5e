/*
 * Keeps an Animator in step with GrafVisualManager: each enable fires "forceOn" when the current
 * type is PaintElement and "forceOff" otherwise, and Switch fires "use".
 */
using UnityEngine;

public class UISwitchAnim : MonoBehaviour {

	private Animator animator;

	void Awake(){
		animator = GetComponent<Animator> ();
	}

	void OnEnable(){
		if(GrafVisualManager.Instance != null && GrafVisualManager.Instance.CurrentType == GrafVisualManager.GrafType.PaintElement)
			animator.SetTrigger ("forceOn");
		else
			animator.SetTrigger ("forceOff");
	}

	public void Switch(){
		animator.SetTrigger ("use");
	}
}
