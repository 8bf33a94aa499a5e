/*
 * Keeps one canvas holding inactive copies of the character prefabs. The first Awake stores itself
 * as instance, caches the CharacterOrder text and builds the copies under charactersContainer. A
 * later duplicate only fills a missing world camera on the kept canvas and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class CharactersCanvas : MonoBehaviour {
	public static CharactersCanvas instance;
	public Transform charactersContainer;
	public static Text characterOrder;

	public List<Transform> characters = new List<Transform>();

	void Awake() {
		if (instance == null) {
			instance = this;
			SetCharacterOrderReference();
			InstantiateCharacters();
		}
		else {
			// Update the world camera if the canvas exists already.
			Canvas canvas = instance.GetComponent<Canvas>();
			if (canvas.worldCamera == null) {
				canvas.worldCamera = Camera.main;
			}

			SetCharacterOrderReference();
			DestroyImmediate(gameObject);
		}
	}

	static void SetCharacterOrderReference() {
		// Searches the scene only while the cached text is missing, so a later scene can supply
		// it.
		if (characterOrder == null) {
			GameObject characterOrderObject = GameObject.Find("CharacterOrder");
			if (characterOrderObject != null) {
				characterOrder = characterOrderObject.GetComponent<Text>();
			}
		}
	}

	public void InstantiateCharacters() {
		if (charactersContainer == null) {
			Debug.LogError("Characters Container is undefined");
			return;
		}

		if (characters.Count == 0) {
			Debug.LogWarning("No Characters Found in the list");
		}

		// Clear out any children
		foreach (Transform child in charactersContainer) {
			// Destroy is deferred to the end of the frame, so old children still exist while new
			// copies are added.
			Destroy(child.gameObject);
		}

		for (int i = 0; i < characters.Count; i++) {
			if (characters[i] == null) {
				continue;
			}
			
			GameObject characterObject = Instantiate(characters[i].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			characterObject.name = characters[i].name;
			characterObject.transform.SetParent(charactersContainer);
			RectTransform characterTransform = characterObject.GetComponent<RectTransform>();
			// Zero offsets make the copy's rect match its anchors.
			characterTransform.offsetMax = characterTransform.offsetMin = Vector2.zero;
			characterTransform.anchoredPosition3D = Vector3.zero;
			characterObject.transform.localScale = Vector3.one;
			characterObject.SetActive(false);
			// The entry now points at the scene copy instead of the prefab; null entries stay
			// null.
			characters[i] = characterObject.transform;
		}
	}
}
