/*
 * Animates a pigeon driven by the FlyAwayEvent on the same object. While idle, it now and then
 * tips its root 40 degrees forward for a moment. Once the event starts moving, it levels the root,
 * shows the wings, plays a fly-away sound and flaps the wings every frame. The event subscriptions
 * follow OnEnable and OnDisable.
 */
using UnityEngine;

[RequireComponent(typeof(FlyAwayEvent))]
public class PigeonEventAnim : MonoBehaviour {
	
	private FlyAwayEvent flyAway;
	private bool isMoving;
	
	[SerializeField]
	private Transform pigeonRoot;
	[SerializeField]
	private Transform leftWing;
	[SerializeField]
	private Transform rightWing;
	
	private float lastPicoreTime;
	private float nextPicoreTime;
	[SerializeField]
	private float minPicoreTime;
	[SerializeField]
	private float maxPicoreTime = 3.0f;
	[SerializeField]
	private float picoreDuration = 0.2f;
	
	//-------------------------------------------------------------
	
	private void Awake() {
		flyAway = GetComponent<FlyAwayEvent>();
	}
	
	private void OnEnable() {
		flyAway.OnStartMoving += StartMoving;
		flyAway.OnEndMoving += EndMoving;
	}
	
	private void OnDisable() {
		flyAway.OnStartMoving -= StartMoving;
		flyAway.OnEndMoving -= EndMoving;
	}
	
	private void Start() {
		// The first tip comes a random minPicoreTime to maxPicoreTime seconds after Start.
		nextPicoreTime = Time.time + Random.Range(minPicoreTime, maxPicoreTime);
	}
	
	private void StartMoving() {
		isMoving = true;
		
		pigeonRoot.localEulerAngles = Vector3.zero;
		
		this.leftWing.gameObject.SetActive(true);
		this.rightWing.gameObject.SetActive(true);
		
		AudioManager.Instance.PlaySound3D("bird_flyaway", transform.position);
	}
	
	private void EndMoving() {
		isMoving = false;
	}
	
	private void Update() {
		if (!isMoving) {
			// The tip lasts picoreDuration, after which the root is levelled again. Later waits
			// are random between 0 and 3 seconds.
			if (Time.time >= nextPicoreTime) {
				pigeonRoot.localEulerAngles = new Vector3(40f, 0, 0);
				
				lastPicoreTime = Time.time;
				nextPicoreTime = Time.time + (Random.value * 3.0f);
			}
			else if (Time.time - lastPicoreTime > picoreDuration) {
				pigeonRoot.localEulerAngles = Vector3.zero;
			}
		} 
		else {
			// The wings swing as a sine with a 60-degree amplitude, and opposite signs mirror
			// them. Time.time * 30 gives a period of about 0.21 seconds.
			leftWing.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time * 30) * 60);
			rightWing.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time * 30) * -60);
		}
	}
}
