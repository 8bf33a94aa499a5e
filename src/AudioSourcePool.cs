/*
 * Keeps a fixed-size pool of AudioSourceElements, created in Awake and kept as inactive children,
 * with a free list and an in-use list. PlayAudioSource takes a free element, sets it up and plays
 * the clip. One-shots return to the pool when their clip ends, and loops run until stopped or
 * until a given duration ends, then fade out. An owner map lets sounds follow a GameObject and be
 * found by it. Release undoes every step of play and clears the owner link.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioSourcePool : MonoBehaviour {

	[Header("Sources")]
	[SerializeField] private int audioSourcePoolQuantity = 10;
	[SerializeField] private AudioSourceElement audioSourcePrefab;
	/// <summary>
	/// Evaluated on a 0 to 1 scale of fade progress and used as a multiplier of the starting
	/// volume.
	/// </summary>
	[SerializeField] private AnimationCurve fadeOutCurve;
	List<AudioSourceElement> audioSourcePool = new List<AudioSourceElement>();
	List<AudioSourceElement> usedAudioSource = new List<AudioSourceElement>();
	Dictionary<GameObject, List<AudioSourceElement>> audioSourceOwners = new Dictionary<GameObject, List<AudioSourceElement>>();

	[Header("Fade out")]
	[SerializeField] private float fadeOutDuration = .2f;
	public float FadeOutDuration { get { return fadeOutDuration; } }

	[Header("Debug")]
	[SerializeField] private bool dbMode = false;

	void DebugLog (string _debug) {
		if (dbMode) Debug.Log("[AudioSourcePool] " + _debug);
	}

	void Awake () {
		for (int i = 0; i < audioSourcePoolQuantity; i++) {
			GenerateAudioSource(i);
		}
	}

	AudioSourceElement GenerateAudioSource (int _id) {
		AudioSourceElement _ase = Instantiate(audioSourcePrefab);
		// Names are zero-padded, so id 3 becomes AudioSource_03.
		_ase.name = "AudioSource_" + _id.ToString("00");
		// Parenting to the pool lets release reset an element's local position back to the pool.
		_ase.transform.SetParent(transform);
		_ase.gameObject.SetActive(false);
		_ase.Init(this);
		audioSourcePool.Add(_ase);
		return _ase;
	}

	public AudioSourceElement PlayAudioSource (AudioClip _clip, float _volume, float _pitch, Vector3 _position, AudioMixerGroup _usedMixerGroup = null, bool _loop = false, float _duration = 0, GameObject _owner = null) {
		if (audioSourcePool.Count == 0) {
			Debug.LogError("No more audio source available in pool " + gameObject.name);
			return null;
		}
		if (_clip == null) {
			Debug.LogError("No clip to play!");
			return null;
		}

		// Always takes the first free element. Released elements go to the end of the list.
		AudioSourceElement tmpAudioSource = audioSourcePool[0];
		// The element is activated first because coroutines cannot start on an inactive object,
		// and AutoRelease is started on the element below.
		tmpAudioSource.gameObject.SetActive(true);
		audioSourcePool.Remove(tmpAudioSource);
		usedAudioSource.Add(tmpAudioSource);
		tmpAudioSource.MyAudioSource.pitch = _pitch;
		tmpAudioSource.MyAudioSource.outputAudioMixerGroup = _usedMixerGroup;
		tmpAudioSource.MyAudioSource.transform.position = _position;
		tmpAudioSource.MyAudioSource.volume = _volume;
		tmpAudioSource.MyAudioSource.clip = _clip;
		tmpAudioSource.MyAudioSource.loop = _loop;
		

		if (!_loop) {
			tmpAudioSource.MyAudioSource.PlayOneShot(_clip);
			// A one-shot returns to the pool after its length scaled by pitch. Example: a 2 s clip
			// at pitch 0.5 frees after 4 s. Its timers run on the source, so they end when it is
			// released sooner.
			tmpAudioSource.StartCoroutine(AutoRelease(tmpAudioSource, _clip.length/_pitch));
			DebugLog("PlayAudioSource [one shot] " + _clip.name + " Source: " + tmpAudioSource.name + " Volume:" + _volume + " Pitch: " + _pitch + " Duration: " + _clip.length/_pitch);
		} else {
			tmpAudioSource.MyAudioSource.Play();
			// A duration of zero or less, such as the -1 default, leaves the loop running until it
			// is stopped.
			if (_duration > 0f) tmpAudioSource.StartCoroutine(AutoFadeOutAndRelease(tmpAudioSource, _duration));
			DebugLog("PlayAudioSource [loop] " + _clip.name + " Source: " + tmpAudioSource.name + " Volume:" + _volume + " Pitch: " + _pitch + " Duration: " + _duration);
		}
		// Owned sources get the owner as their target, which overrides the position set above from
		// the next Update.
		AddAudioSourceToOwner(tmpAudioSource, _owner);
		return tmpAudioSource;
	}

	public List<AudioSourceElement> GetAudioSourceFromOwner (GameObject _owner) {
		if (audioSourceOwners.ContainsKey(_owner)) {
			// Returns the stored list itself, not a copy. Releasing a source removes it from this
			// list.
			return audioSourceOwners[_owner];
		} else {
			return new List<AudioSourceElement>();
		}
	}

	IEnumerator AutoRelease (AudioSourceElement _as, float _duration, bool _fadeOut = false) {
		yield return new WaitForSeconds(_duration);
		ReleaseAudioSource(_as);
	}

	IEnumerator AutoFadeOutAndRelease (AudioSourceElement _as, float _duration) {
		yield return new WaitForSeconds(_duration);
		FadeOutAndReleaseAudioSource(_as);
	}

	public void FadeOutAndReleaseAudioSource (AudioSourceElement _as) {
		// Run on the element, so deactivating it on release also ends this fade.
		_as.StartCoroutine(FadeOutAndReleaseAudioSourceCoroutine(_as));
	}

	IEnumerator FadeOutAndReleaseAudioSourceCoroutine (AudioSourceElement _as) {
		float startTime = Time.time;
		float progress = 0;
		float startVolume = _as.MyAudioSource.volume;
		while (progress < 1) {
			// With the default 0.2 s, after 0.1 s the progress is 0.5 and the volume is the
			// starting volume times curve(0.5). The last pass can evaluate just past 1.
			progress = (Time.time - startTime)/fadeOutDuration;
			_as.MyAudioSource.volume = startVolume * fadeOutCurve.Evaluate(progress);
			yield return null;
		}
		ReleaseAudioSource(_as);
	}

	public void ReleaseAudioSource (AudioSourceElement _as) {
		// Ignoring sources that are not in use keeps a second release from adding the same element
		// to the free list twice. This happens when a fade and an auto-release both finish.
		if (!usedAudioSource.Contains(_as)) return;
		DebugLog("ReleaseAudioSource " + _as.name);
		audioSourcePool.Add(_as);
		_as.MyAudioSource.Stop();
		// Deactivating the element ends any timers or fades still running on it.
		_as.gameObject.SetActive(false);
		usedAudioSource.Remove(_as);
		RemoveAudioSourceFromOwner(_as);
	}

	public void ReleaseAllAudioSources (float timeToWait) {
		StartCoroutine(ReleaseAllAudioSourcesCoroutine(timeToWait));
	}

	IEnumerator ReleaseAllAudioSourcesCoroutine (float timeToWait) {
		yield return new WaitForSeconds(timeToWait);
		// A copy is taken because ReleaseAudioSource removes entries from the in-use list during
		// the loop.
		AudioSourceElement[] _usedAs = usedAudioSource.ToArray();
		foreach(AudioSourceElement _as in _usedAs) {
			ReleaseAudioSource(_as);
		}
	}

	void AddAudioSourceToOwner (AudioSourceElement _as, GameObject _owner) {
		// Sources with a null owner are not tracked and do not follow anything.
		if (_owner != null) {
			_as.SetTarget(_owner.transform);
			if (!audioSourceOwners.ContainsKey(_owner)) {
				List<AudioSourceElement> _ownerSources = new List<AudioSourceElement>();
				_ownerSources.Add(_as);
				audioSourceOwners.Add(_owner, _ownerSources);
			} else {
				audioSourceOwners[_owner].Add(_as);
			}
		}
	}

	void RemoveAudioSourceFromOwner (AudioSourceElement _as) {
		_as.SetTarget(null);
		_as.transform.localPosition = Vector3.zero;
		// Every owner list is searched, so the source is removed wherever it appears.
		List<GameObject> ownElement = audioSourceOwners.Where(a => a.Value.Contains(_as)).Select(a => a.Key).ToList();
		if (ownElement.Count > 0) {
			foreach (GameObject go in ownElement) {
				audioSourceOwners[go].Remove(_as);
				if (audioSourceOwners[go].Count == 0) {
					// Empty owner lists are dropped, so later lookups find no entry for that
					// owner.
					audioSourceOwners.Remove(go);
				}
			}
		}
	}

	public List<AudioSourceElement> GetOwnerAudioSourceList (GameObject _owner) {
		if (audioSourceOwners.ContainsKey(_owner)) {
			return audioSourceOwners[_owner];
		} else {
			// Unlike GetAudioSourceFromOwner, an unknown owner gives null here rather than an
			// empty list.
			return null;
		}
	}
}
