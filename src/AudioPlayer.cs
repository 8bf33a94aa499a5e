/*
 * Handles one sound category's library and playback. In Awake it registers its AudioAsset list
 * into a dictionary keyed by name. PlaySound looks a name up, picks a clip, volume and pitch, and
 * hands them to this player's AudioSourcePool. Every clip played is recorded, so stopping a sound
 * can unload that clip's audio data once it is no longer in use. That unload waits for the pool's
 * fade-out, or for a given delay when everything is stopped.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour {

	public enum AudioCategory {
		Music = 1,
		Ambiance = 2,
		Sound2D = 3,
		Sound3D = 4,
		AmbianceEvent = 5,
	};

	[SerializeField] private bool debugModeOn = false;
	OptionsManager options;
	SceneLoader sceneLoader;

	[Header("Mixer")]
	[SerializeField] private AudioMixerGroup defaultMixerGroup;

	[Header("Source pool")]
	[SerializeField] private AudioSourcePool _sourcePool;

	[Header("Sound Assets")]
	[SerializeField] private List<AudioAsset> _sourceAssets;
	Dictionary<string, AudioAsset> m_SoundsDictionary = new Dictionary<string, AudioAsset>();

	Coroutine releaseAllCoroutine;

	[Header("Audio category")]
	[SerializeField] private AudioCategory curCategory = AudioCategory.Sound2D;
	/// <summary>
	/// One entry is added per play, so a clip played twice appears twice. Stopping one of those
	/// plays removes only one entry, and the clip stays loaded.
	/// </summary>
	List<AudioClip> usedClips = new List<AudioClip>();

	void DebugLog (string _log) {
		if (debugModeOn) Debug.Log("[AudioPlayer "+ name + "] " + _log);
	}

	void Awake () {
		AddAudioAssetsToBase(_sourceAssets);
		options = OptionsManager.Instance;
		sceneLoader = SceneLoader.Instance;
	}

	public void AddAudioAssetsToBase (List<AudioAsset> audioAssets) {
		AudioAsset _obj;
		int added = 0;
		foreach(AudioAsset _audio in audioAssets) {
			// Entries are skipped if they have no name, repeat a name already registered (the
			// first one wins), or have a null clip array. Each skip logs an error.
			if(string.IsNullOrEmpty(_audio.Name)) {
				Debug.LogError("The " + curCategory + " entry n°" + audioAssets.IndexOf(_audio) + " does not have a name");
				continue;
			}
			if(m_SoundsDictionary.TryGetValue(_audio.Name,out _obj)) {
				Debug.LogError("The " + curCategory + " entry name '" + _audio.Name + "' already exists in the base" );
				continue;
			}
			if(_audio.Clip == null) {
				Debug.LogError("The " + curCategory + " entry '" + _audio.Name + "' lacks an audio clip ");
				continue;
			}
			added++;
			m_SoundsDictionary.Add(_audio.Name, _audio);
		}
		DebugLog(curCategory + " assets processed : " + added + " entries added");
	}

	//Public method to start audios--------------------------------------------

	public AudioSourceElement PlaySound (string audioKey, bool _loop = false, float _loopDuration = -1, GameObject _owner = null) {
		// 2D sounds are placed at the origin.
		return PlaySound(audioKey, Vector3.zero, _loop, _loopDuration, _owner);
	}

	public AudioSourceElement PlaySound (string audioKey, Vector3 _position, bool _loop = false, float _loopDuration = -1, GameObject _owner = null) {
		AudioAsset a;
		m_SoundsDictionary.TryGetValue(audioKey, out a);
		// An unknown key logs an error and returns null, so callers must check the result before
		// stopping it.
		if(a == null) {
			Debug.LogError("The sound key '" + audioKey + "' does not exist in the base, beware of spaces and capitals!");
			return null;
		}
		DebugLog("PlaySound: " + audioKey + " Position: " + _position + " Loop: " + _loop + " LoopDuration: " + _loopDuration);
		// This only logs a warning and keeps playing. Random.Range still gets the two values in
		// the given order.
		if (a.MinVolume > a.MaxVolume) Debug.LogError("PlaySound: " + audioKey + " Min volume higher than max volume!");
		AudioClip clip = a.GetRandomClip();
		// Recorded on the asset so its next GetRandomClip can skip this clip when no-repeat is on.
		a.LastClipPlayed = clip;
		usedClips.Add(clip);
		AudioMixerGroup usedMixerGroup = a.UsedMixerGroup;
		if(usedMixerGroup == null) usedMixerGroup = defaultMixerGroup;

		// Volume and pitch are drawn again on every play, between each asset's min and max.
		return _sourcePool.PlayAudioSource(clip, Random.Range(a.MinVolume, a.MaxVolume), Random.Range(a.MinPitch, a.MaxPitch), _position, usedMixerGroup, _loop, _loopDuration, _owner);
	}

	public void StopAudioSource (AudioSourceElement _as, bool _fadeOut = true) {
		DebugLog("StopAudioSource : " + _as.name + " - FadeOut : " + _fadeOut);
		if (_fadeOut) _sourcePool.FadeOutAndReleaseAudioSource(_as);
		else _sourcePool.ReleaseAudioSource(_as);
		// The clip is still readable here because releasing a source stops it but does not clear
		// its clip.
		ReleaseUnusedAudioClip(_as.MyAudioSource.clip);
	}

	public void StopOwnerSounds (GameObject _owner) {
		DebugLog("StopOwnerSounds " + _owner.name);
		List<AudioSourceElement> ownerSounds = _sourcePool.GetAudioSourceFromOwner(_owner);
		foreach(AudioSourceElement s in ownerSounds) {
			// Owner sounds always fade out, whatever fade setting other stop calls use.
			_sourcePool.FadeOutAndReleaseAudioSource(s);
			ReleaseUnusedAudioClip(s.MyAudioSource.clip);
		}
	}

	public void StopAllSounds (float timeToWait) {
		DebugLog("StopAll " + _sourcePool);
		_sourcePool.ReleaseAllAudioSources(timeToWait);
		// Sources are released and clips unloaded after the same delay.
		ReleaseAllUnusedAudioClips(timeToWait);
	}

	public void ReleaseAllUnusedAudioClips (float timeToWait) {
		// Calling this again cancels a pending unload and restarts the wait.
		if (releaseAllCoroutine != null) StopCoroutine(releaseAllCoroutine);
		releaseAllCoroutine = StartCoroutine(ReleaseAllUnusedAudioClipsCoroutine(timeToWait));
	}

	IEnumerator ReleaseAllUnusedAudioClipsCoroutine (float timeToWait) {
		yield return new WaitForSeconds(timeToWait);
		DebugLog("ReleaseAllUnusedAudioClipsCoroutine");
		// Every tracked clip is unloaded at once, including clips still used by sources played
		// after this call began.
		foreach(AudioClip _clip in usedClips) {
			_clip.UnloadAudioData();	
		}
		usedClips.Clear();
	}

	public void ReleaseUnusedAudioClip (AudioClip _clip) {
		usedClips.Remove(_clip);
		StartCoroutine(ReleaseUnusedAudioClipCoroutine(_clip));
	}

	IEnumerator ReleaseUnusedAudioClipCoroutine (AudioClip _clip) {
		// The wait matches the pool's fade-out, so the audio is not unloaded mid-fade. The check
		// below skips the unload if the clip was played again meanwhile.
		yield return new WaitForSeconds(_sourcePool.FadeOutDuration);
		DebugLog("ReleaseUnusedAudioClipCoroutine : " + _clip.name);
		if (!usedClips.Contains(_clip)) _clip.UnloadAudioData();
	}
}
