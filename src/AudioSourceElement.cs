/*
 * Wraps one pooled AudioSource. While it has a target, it copies the target's position every frame
 * so the sound follows its owner.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceElement : MonoBehaviour {

	AudioSource myAudioSource;
	public AudioSource MyAudioSource { get { return myAudioSource; }}
	AudioSourcePool asPool;
	Transform target;
	Transform myTrans;

	public void Init (AudioSourcePool _asPool) {
		// Update uses this cached transform, so the pool must call Init before setting a target.
		myTrans = transform;
		asPool = _asPool;
	}

	public void SetTarget (Transform _target) {
		target = _target;
	}

	void Awake () {
		myAudioSource = GetComponent<AudioSource>();
	}

	void Update () {
		if (target != null) {
			myTrans.position = target.position;
		}
	}
}
