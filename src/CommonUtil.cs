using System;
using UnityEngine;

public class CommonUtil {
	public static GameObject[] FindGameObjectsWithTag(string tag) {
		GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag(tag);

		// Ensures that there is a consistent order in the returned array. eg. For a team of Haja ji1 and Haja ji2, doing lookups would return the array in the ji1, ji2 order.
		Array.Sort(gameObjectsWithTag, CompareGameObjects);
		return gameObjectsWithTag;
	}

	static int CompareGameObjects(GameObject gameObject1, GameObject gameObject2) {
		// This is a culture-sensitive comparison. Equal names have no fixed order, since
		// Array.Sort is unstable.
		return gameObject1.name.CompareTo(gameObject2.name);
	}

	public static void PlayOneShotClipAt(AudioClip audioClip, Vector3 postion, float volume) {
		if (audioClip == null || volume == 0) {
			return;
		}

		GameObject oneShotAudio = new GameObject("one shot audio");
		oneShotAudio.transform.position = postion;
		AudioSource source = oneShotAudio.AddComponent<AudioSource>();
		source.clip = audioClip;
		source.volume = volume;
		source.loop = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.Play();
		// The object is removed after the clip's length in seconds, which matches playback at the
		// default pitch.
		UnityEngine.Object.Destroy(oneShotAudio, audioClip.length);
	}
}
