/*
 * Plays ambient sounds at random times and random positions. On Start it checks the shared target
 * list and then starts one coroutine for each configured event that has sound names. Each
 * coroutine waits a random delay, then asks AudioManager to play that event's sounds at a target
 * position, and repeats. The coroutine handles are kept in a list so StopAllAmbiantEvents can stop
 * them later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioAmbiantEventsManager : MonoBehaviour {

	/// <summary>
	/// Set only in Awake with no lazy lookup, so Instance returns null until this component has
	/// awoken.
	/// </summary>
	static private AudioAmbiantEventsManager instance;
	public bool dbMode = false;
	private AudioManager audioManager;
	public List<Transform> ambiantTargets = new List<Transform>();
	public List<AudioAmbiantEvent> ambiantEvents = new List<AudioAmbiantEvent>();
	/// <summary>
	/// One handle is added per started event, and stopping does not remove handles from this list.
	/// </summary>
	List<Coroutine> ambEventsCoroutines = new List<Coroutine>();

	[System.Serializable]
	public class AudioAmbiantEvent {
		public string[] soundsName;
		public string name = "New ambiant event";
		[Range(1, 300)]
		public float minDelay = 5;
		[Range(2, 300)]
		public float maxDelay = 10;
		[Header("Specific ambiant targets")]
		public List<Transform> specificAmbiantTargets = new List<Transform>();
	}

	static public AudioAmbiantEventsManager Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	void Start () {
		audioManager = AudioManager.Instance;
		StartAllAmbiantEvents();
	}

	void StartAllAmbiantEvents () {
		// An empty shared list stops every event from starting, even events that have their own
		// specific targets.
		if (ambiantTargets.Count == 0) {
			Debug.LogError("[AudioAmbiantEvent] No targets set");
			return;
		}
		foreach (AudioAmbiantEvent ambientEvent in ambiantEvents) {
			if (ambientEvent.soundsName.Length == 0) {
				Debug.LogError("[AudioAmbiantEvent] No sounds name set for " + ambientEvent.name);
				continue;
			}
			StartAmbiantEvent(ambientEvent);
		}
	}

	public void StopAllAmbiantEvents () {
		foreach (Coroutine coroutine in ambEventsCoroutines) {
			if (coroutine != null) StopCoroutine(coroutine);
		}
	}

	public void StartAmbiantEvent (AudioAmbiantEvent _ambiantEvent) {
		ambEventsCoroutines.Add(StartCoroutine(AmbiantEventCoroutine(_ambiantEvent)));
	}

	IEnumerator AmbiantEventCoroutine (AudioAmbiantEvent _ambiantEvent) {
		// The enabled flag is checked only before each wait, so the loop ends at the next cycle
		// after the component is disabled.
		while (enabled) {
			// With the defaults of 5 and 10, each cycle waits somewhere between 5 and 10 seconds.
			float rand = Random.Range(_ambiantEvent.minDelay, _ambiantEvent.maxDelay);
			yield return new WaitForSeconds(rand);
			DbLog("[AudioAmbiantEvent] Play " + _ambiantEvent.name);
			if (_ambiantEvent.specificAmbiantTargets == null || _ambiantEvent.specificAmbiantTargets.Count == 0) {
				Vector3 randTargetPos = GetRandomTargetPosition();
				// Without specific targets, every sound name is played once, in order, at one
				// shared random position.
				for (int i = 0; i < _ambiantEvent.soundsName.Length; i++) {
					audioManager.PlayAmbianceEvent(_ambiantEvent.soundsName[i], randTargetPos);
				}
			} else {
				// The integer Random.Range excludes its upper bound, so the index always falls
				// within the specific target list.
				Vector3 speTargetPos = _ambiantEvent.specificAmbiantTargets[Random.Range(0, _ambiantEvent.specificAmbiantTargets.Count)].position;
				for (int i = 0; i < _ambiantEvent.soundsName.Length; i++) {
					// This picks a name at random for each loop pass, so names can repeat. With
					// three names, three sounds play and the same one may be picked twice.
					audioManager.PlayAmbianceEvent(_ambiantEvent.soundsName[Random.Range(0, _ambiantEvent.soundsName.Length)], speTargetPos);
				}
			}
		}
	}

	Vector3 GetRandomTargetPosition () {
		return ambiantTargets[Random.Range(0, ambiantTargets.Count)].position;
	}

	public void DbLog (string _log) {
		if (dbMode) Debug.Log(_log);
	}
}
