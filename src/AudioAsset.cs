/*
 * Holds one named sound entry: its clip variants, its mixer group, and the volume and pitch ranges
 * that AudioPlayer samples on each play. It also keeps the last clip played so GetRandomClip can
 * avoid playing the same variant twice in a row.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

[System.Serializable]
public class AudioAsset {

	[SerializeField] private string name;
	[SerializeField] private AudioClip[] clip;
	[SerializeField] private AudioMixerGroup usedMixerGroup;
	[SerializeField] private bool noRepeatedClip = false;
	/// <summary>
	/// This field is not serialized, so it is runtime state written by AudioPlayer after each pick.
	/// </summary>
	AudioClip lastClipPlayed;
	[SerializeField] [Range(0f, 1f)] private float minVolume = 1f;
	[SerializeField] [Range(0f, 1f)] private float maxVolume = 1f;
	[SerializeField] [Range(-3f, 1f)] private float minPitch = 1f;
	[SerializeField] [Range(1f, 3f)] private float maxPitch = 1f;

	public string Name { get { return name; } }
	public AudioClip[] Clip { get { return clip; } }
	public AudioMixerGroup UsedMixerGroup { get { return usedMixerGroup; } }

	public float MinVolume { get { return minVolume; } }
	public float MaxVolume { get { return maxVolume; } }

	public float MinPitch { get { return minPitch; } }
	public float MaxPitch { get { return maxPitch; } }

	public bool NoRepeatedClip { get { return noRepeatedClip; } }
	public AudioClip LastClipPlayed { get { return lastClipPlayed; } set { lastClipPlayed = value; } }

	public AudioClip GetRandomClip () {
		List<AudioClip> remainsClip = new List<AudioClip>(clip);
		// With clips A, B and C and B played last, the pick comes from A and C. A single clip is
		// never removed, so it is always returned.
		if (noRepeatedClip && remainsClip.Count > 1 && remainsClip.Contains(LastClipPlayed)) {
			remainsClip.Remove(LastClipPlayed);
		}
		return remainsClip[Random.Range(0, remainsClip.Count)];
	}
}
