/*
 * While the MoveAwayEvent on the same object reports movement, plays a squeak at the start and
 * advances a value that feeds the rat material's _run property.
 */
using UnityEngine;

[RequireComponent(typeof(MoveAwayEvent))]
public class RatEventAnim : MonoBehaviour {
		
	private Renderer ratRenderer;
	
	private MoveAwayEvent moveAway;
	private bool isMoving;
	
	private float runValue;
	
	public float runAnimSpeed = 1.0f;
	
	//-------------------------------------------------------------
	
	private void Awake() {
		moveAway = GetComponent<MoveAwayEvent>();
		ratRenderer = GetComponent<MeshRenderer>();
	}

	private void OnEnable() {
		moveAway.OnStartMoving += StartMoving;
		moveAway.OnEndMoving += EndMoving;
	}
	
	private void OnDisable() {
		moveAway.OnStartMoving -= StartMoving;
		moveAway.OnEndMoving -= EndMoving;
	}	
	
	private void StartMoving() {
		isMoving = true;
		
		AudioManager.Instance.PlaySound3D("rat_squeak", transform.position);
	}
	
	private void EndMoving() {
		isMoving = false;
	}
	
	private void Update() {
		if (isMoving) {
			// runValue is never reset, so each run continues from where the last one stopped.
			runValue += runAnimSpeed * Time.deltaTime;
			ratRenderer.material.SetFloat("_run", runValue);
		}
	}
}
