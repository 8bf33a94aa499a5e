/*
 * Gives one persistent entry point for audio. It routes play and stop calls to five AudioPlayer
 * components, one per category. Each returned AudioSourceElement must be stopped through the same
 * category's stop method, because each player has its own pool. It also reads and writes
 * AudioMixer parameters and runs timed volume fades, keeping at most one fade per parameter name.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	static private AudioManager instance;
	public bool debugModeOn = false;

	[Header("AudioPlayers")]
	[SerializeField] private AudioPlayer _SND2DPlayer;
	[SerializeField] private AudioPlayer _SND3DPlayer;
	[SerializeField] private AudioPlayer _AMBEventPlayer;
	[SerializeField] private AudioPlayer _AMBPlayer;
	[SerializeField] private AudioPlayer _MUSPlayer;

	[Header("Mixer")]
	[SerializeField] private List<AudioMixer> audioMixers = new List<AudioMixer>();
	/// <summary>
	/// Keyed by parameter name only, so parameters with the same name on different mixers share one
	/// fade slot.
	/// </summary>
	Dictionary<string,Coroutine> fadeVolumeCoroutineDict = new Dictionary<string, Coroutine>();

	static public AudioManager Instance {
		get {
			// Lazy lookup: use a scene object named AudioManager, or else load and instantiate the
			// Resources prefab. The clone is renamed so that later Find calls match it.
			if (instance == null) {
				GameObject go = GameObject.Find("AudioManager");
				if (go == null) {
					go = Instantiate(Resources.Load("AudioManager")) as GameObject;
					go.name = "AudioManager";
				}
				instance = go.GetComponent<AudioManager>();
			}
			return instance;
		}
	}

	void DebugLog (string _log) {
		if (debugModeOn) Debug.Log("[AudioManager] " + _log);
	}

	void DebugLogError (string _log) {
		if (debugModeOn) Debug.LogError("[AudioManager] " + _log);
	}

	public List<AudioMixer> AudioMixers {
		get {
			return audioMixers;
		}
	}

	void Awake () {
		// The manager survives scene loads, so players, pools and fades carry on across scenes.
		DontDestroyOnLoad(gameObject);
	}

	//Audio Players commands-----------------------------------------------------
	public AudioSourceElement PlaySound2D (string _audioKey, bool _loop = false, float _loopDuration = -1, GameObject _owner = null) {
		return _SND2DPlayer.PlaySound(_audioKey, _loop, _loopDuration, _owner);
	}
	public void StopSound2D (AudioSourceElement _as, bool _fadeOut = true) {
		_SND2DPlayer.StopAudioSource(_as, _fadeOut);
	}
	public AudioSourceElement PlaySound3D (string _audioKey, Vector3 _position, bool _loop = false, float _loopDuration = -1, GameObject _owner = null) {
		return _SND3DPlayer.PlaySound(_audioKey, _position, _loop, _loopDuration, _owner);
	}
	public void StopSound3D (AudioSourceElement _as, bool _fadeOut = true) {
		_SND3DPlayer.StopAudioSource(_as, _fadeOut);
	}
	public AudioSourceElement PlayAmbianceEvent (string _audioKey, Vector3 _position, bool _loop = false, float _loopDuration = -1, GameObject _owner = null) {
		return _AMBEventPlayer.PlaySound(_audioKey, _position, _loop, _loopDuration, _owner);
	}
	public void StopAmbianceEvent (AudioSourceElement _as, bool _fadeOut = true) {
		_AMBEventPlayer.StopAudioSource(_as, _fadeOut);
	}
	public AudioSourceElement PlayMusic (string _audioKey, bool _loop = true, GameObject _owner = null) {
		return _MUSPlayer.PlaySound(_audioKey, _loop, -1, _owner);
	}
	public void StopMusic (AudioSourceElement _as, bool _fadeOut = true) {
		_MUSPlayer.StopAudioSource(_as, _fadeOut);
	}
	public AudioSourceElement PlayAmbiance (string _audioKey, int ambiancePlayerId = 0, GameObject _owner = null) {
		// Ambiance always loops with no time limit, so it plays until it is stopped.
		return _AMBPlayer.PlaySound(_audioKey, true, -1, _owner);
	}
	public void StopAmbiance (AudioSourceElement _as, bool _fadeOut = true) {
		_AMBPlayer.StopAudioSource(_as, _fadeOut);
	}

	public void StopAllMusics (float timeToWait) {
		DebugLog("[AudioManager] StopAllMusics");
		_MUSPlayer.StopAllSounds(timeToWait);
	}

	public void StopAllAmbiances (float timeToWait) {
		DebugLog("[AudioManager] StopAllAmbiances");
		_AMBPlayer.StopAllSounds(timeToWait);
	}

	/// <summary>
	/// Stops the owner's sounds in all five categories, with a fade-out.
	/// </summary>
	public void StopOwnedSounds (GameObject _owner) {
		_SND2DPlayer.StopOwnerSounds(_owner);
		_SND3DPlayer.StopOwnerSounds(_owner);
		_AMBEventPlayer.StopOwnerSounds(_owner);
		_MUSPlayer.StopOwnerSounds(_owner);
		_AMBPlayer.StopOwnerSounds(_owner);
	}

	public void StopAllSfx (float timeToWait) {
		DebugLog("[AudioManager] StopAllSfx");
		_SND2DPlayer.StopAllSounds(timeToWait);
		_SND3DPlayer.StopAllSounds(timeToWait);
	}

	public void StopAllAmbEvents (float timeToWait) {
		DebugLog("[AudioManager] StopAllAmbEvents");
		_AMBEventPlayer.StopAllSounds(timeToWait);
	}

	//Parameters additional parameters and commands------------------------------

	public void SetMixerParameter (AudioMixer _mixer, string _param, float _volume) {
		_mixer.SetFloat(_param, _volume);
	}

	public void GetMixerParameter (AudioMixer _mixer, string _param, out float _volume) {
		_mixer.GetFloat(_param, out _volume);
	}

	public void FadeVolume (AudioMixer mixer, string param, float target, float duration) {
		float start;
		// The fade starts from the mixer's current value, so a fade that is interrupted picks up
		// where the last one left off.
		GetMixerParameter(mixer, param, out start);

		if (fadeVolumeCoroutineDict.ContainsKey(param)) {
			// A running fade on the same parameter is stopped first, so two coroutines never write
			// the same parameter at once.
			if (fadeVolumeCoroutineDict[param] != null) StopCoroutine(fadeVolumeCoroutineDict[param]);
			fadeVolumeCoroutineDict.Remove(param);
		}
		fadeVolumeCoroutineDict.Add(param, StartCoroutine(FadeVolumeCoroutine(mixer, param, start, target, duration)));
	}

	IEnumerator FadeVolumeCoroutine (AudioMixer mixer, string param, float start, float target, float duration) {
		float progress = start;
		// The dB values are mapped with natural exp and mapped back with natural log, so a value
		// always round-trips to the same dB. For example, -80 dB becomes exp(-4), about 0.018, and
		// 0 dB becomes 1.
		progress = Mathf.Exp(progress/20);
		target = Mathf.Exp(target/20);
		start = Mathf.Exp(start/20);
		// The step is scaled by the total distance, so the fade covers that distance in about the
		// given duration whatever the direction. A zero duration makes the step infinite, so the
		// first frame lands on the target.
		float coef = Mathf.Abs(target-start);
		// Exact equality ends the loop because MoveTowards returns the target itself once it is
		// within one step.
		while (progress != target) {
			progress = Mathf.MoveTowards(progress, target, Time.deltaTime * coef / duration);
			float logValue = 20*Mathf.Log(progress);
			SetMixerParameter(mixer, param, logValue);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Uses the base-10 log. 1 gives 0 dB, and 0.5 gives about -6 dB. 0 gives negative infinity,
	/// which is clamped to the mixer floor of -80.
	/// </summary>
	public float GetDecibelVolume (float _percent) {
		// Inputs above 10 are clamped to the +20 dB ceiling.
		return Mathf.Clamp(20*Mathf.Log10(_percent), -80f, 20f);
	}
}
