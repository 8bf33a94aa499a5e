/*
 * Writes a LanguageManager translation into a text component on this object, optionally in upper
 * case and, for TextMeshPro types, with a chosen font. The key is picked in Start unless ChangeKey
 * already set one. While the object is enabled, the text is rewritten on every language change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextLocalize : MonoBehaviour
{
	LanguageManager loc;
	[SerializeField] string _key;
	[SerializeField] string _StandaloneKey;
	string usedKey;
	public bool upperCase;
	[Header("Text")]
	public bool updateText = true;
	[Header("Font")]
	public bool updateFont = true;
	public int fontIndex;

	/// <summary>
	/// Passing the current key does nothing. With localize false, the text changes only on the next
	/// Localize call, for example after a language change.
	/// </summary>
	public void ChangeKey(string newKey, bool localize = true)
	{
		if (newKey != usedKey)
		{
			usedKey = newKey;

			if (localize)
				Localize();
		}
	}

	void Awake()
	{
		loc = LanguageManager.Instance;
	}

	private void Start()
	{
		// A key already given by ChangeKey is kept. A non-empty _key takes priority over
		// _StandaloneKey.
		if(usedKey == null && _key != string.Empty)
		{
			usedKey = _key;
		}
		else if (usedKey == null)
		{
			usedKey = _StandaloneKey;
		}

		Localize();
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means disabled objects are not
		// refreshed.
		LanguageManager.OnLanguageChanged += Localize;
	}

	void OnDisable()
	{
		LanguageManager.OnLanguageChanged -= Localize;
	}

	public void Localize()
	{
		Text text = GetComponent<Text>();
		TextMesh textMesh = GetComponent<TextMesh>();
		TextMeshPro textmeshPro = GetComponent<TextMeshPro>();
		TextMeshProUGUI textmeshProUGUI = GetComponent<TextMeshProUGUI>();

		// A null or empty key gives empty text and skips the lookup.
		string translated = (string.IsNullOrEmpty(usedKey)) ? string.Empty : loc.Get(usedKey);

		if (upperCase && !string.IsNullOrEmpty(translated))
		{
			translated = translated.ToUpper();
		}

		// Only the first component found, in the order Text, TextMesh, TextMeshPro,
		// TextMeshProUGUI, is updated.
		if (text != null)
		{
			if (updateText)
			{
				text.text = translated;
			}
		}
		else if (textMesh != null)
		{
			if (updateText)
			{
				textMesh.text = translated;
			}
		}
		else if (textmeshPro != null)
		{
			if (updateText)
			{
				textmeshPro.text = translated;
			}
			if (updateFont)
			{
				// If GetFont returns null, the current font is kept.
				TMP_FontAsset fontAsset = loc.GetFont(fontIndex);
				if (fontAsset != null)
				{
					textmeshPro.font = fontAsset;
				}
			}
		}
		else if (textmeshProUGUI != null)
		{
			if (updateText)
			{
				textmeshProUGUI.text = translated;
			}
			if (updateFont)
			{
				TMP_FontAsset fontAsset = loc.GetFont(fontIndex);
				if (fontAsset != null)
				{
					textmeshProUGUI.font = fontAsset;
				}
			}
		}
		else
		{
			Debug.LogError("[TextLocalize] No available text slot on this object");
		}
	}
}
