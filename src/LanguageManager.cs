/*
 * Holds one key-to-text dictionary per language, parsed once from that language's TextAsset with
 * ByteReader and cached under the asset's name. Awake picks the saved "language" preference or the
 * system language. Load switches the current index and name and raises OnLanguageChanged. Get and
 * Localize then look keys up in the current dictionary and fall back to the key itself. Fonts and
 * next or previous language names come from the same list, indexed by currentLanguageIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System.Text;
using System.Linq;

public class LanguageManager : MonoBehaviour
{
    public delegate void VoidDelegate();

    private static LanguageManager m_instance = null;

    public static LanguageManager Instance
    {
        get
        {
            // Lookup order: keep the stored instance, else a scene object named "LanguageManager",
            // else a copy of the Resources prefab.
            if (m_instance == null)
            {
                // Find singleton instance in scene
                GameObject instance = GameObject.Find("LanguageManager");

                // No LanguageManager found in scene, instantiate a new one
                if (instance == null)
                {
                    m_instance = Instantiate(Resources.Load<LanguageManager>("LanguageManager"));
                    // The copy is renamed without "(Clone)" so later GameObject.Find calls by name
                    // find it.
                    m_instance.gameObject.name = "LanguageManager";
                }
                // Already one in scene
                else
                {
                    m_instance = instance.GetComponent<LanguageManager>();
                }
            }

            return m_instance;
        }
    }

    [System.Serializable]
    public class Language
    {
        [SerializeField]
        public TextAsset textAsset;
        [SerializeField]
        public List<TMP_FontAsset> fontAssets = new List<TMP_FontAsset>();
    }

    [SerializeField]
    private List<Language> languagesList = new List<Language>();

    /// <summary>
    /// Raised on every Load, even when the dictionary was already cached.
    /// </summary>
    public static event VoidDelegate OnLanguageChanged;

    private Dictionary<string, Dictionary<string, string>> langDictionaries;

    private string currentLanguage;
    public string CurrentLanguage
    {
        get { return currentLanguage; }
    }

    private int currentLanguageIndex;

    /// <summary>
    /// Index into languagesList used when a requested name matches no asset.
    /// </summary>
    public int defaultLanguageID = 1; // Base language

    public void SetLanguage(int _languageID)
    {
        if (_languageID < languagesList.Count)
        {
            Load(_languageID);
        }
        else
        {
            Debug.LogError("No language index for " + _languageID);
        }
    }

    public void SetLanguage(string _languageName)
    {
        Debug.Log("SetLanguage " + _languageName);

        // Asking for the current language logs an error and returns, so OnLanguageChanged does not
        // fire again.
        if (currentLanguage == _languageName || string.IsNullOrEmpty(_languageName))
        {
            Debug.LogError("Language " + _languageName + " is already current language");
            return;
        }
        if (languagesList != null && languagesList.Count > 0)
        {
            for (int i = 0; i < languagesList.Count; i++)
            {
                // Languages are matched by TextAsset name. With a Unity system language of French,
                // the name must be "French".
                if (languagesList[i].textAsset != null && languagesList[i].textAsset.name == _languageName)
                {
                    Load(i);
                    return;
                }
            }

            // An unknown name falls back to defaultLanguageID, 1 by default, so that second entry
            // then becomes current.
            Debug.LogError("Language " + _languageName + " not found, load default language");
            Load(defaultLanguageID);
        }
        else
        {
            Debug.LogError("Languages list is not set!");
        }
    }

    /// <summary>
    /// The first instance keeps itself and survives scene loads; any later copy destroys its whole
    /// GameObject. The scene's instance may already be stored by the Instance getter, read by
    /// another object's Awake before this one.
    /// </summary>
    void Awake()
    {
        if (m_instance == null || m_instance == this)
        {
            m_instance = this;
            DontDestroyOnLoad(this);
            langDictionaries = new Dictionary<string, Dictionary<string, string>>();
            // The system language name is the fallback when no "language" preference is stored.
            SetLanguage(PlayerPrefs.GetString("language", Application.systemLanguage.ToString()));
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

	// Use it only if you are sure you'll use the right language asset translation
    private void Load(int _languageIndex)
    {

        currentLanguageIndex = _languageIndex;
        currentLanguage = languagesList[_languageIndex].textAsset.name;

        // Each language is parsed only once. Later switches reuse the cached dictionary.
        if (!langDictionaries.ContainsKey(currentLanguage))
        {

            ByteReader reader = new ByteReader(languagesList[_languageIndex].textAsset);
            Dictionary<string, string> dict = reader.ReadDictionary();
            langDictionaries.Add(currentLanguage, dict);
        }

        Debug.Log("Language set to : " +  currentLanguage);

        if (OnLanguageChanged != null)
            OnLanguageChanged();
    }

    // Used to get biggest font asset
    public TMP_FontAsset GetFont(int _index)
    {
        // Returns null when the current language has no fonts. An out-of-range index falls back to
        // the first font.
        if(languagesList[currentLanguageIndex].fontAssets.Count <= 0)
        {
            Debug.LogError("Font assets are not set for language " + currentLanguage);
            return null;
        }

        if(_index < languagesList[currentLanguageIndex].fontAssets.Count)
        {
            return languagesList[currentLanguageIndex].fontAssets[_index];
        }
        else
        {
            Debug.LogError("Font assets " + _index + " is not set for language " + currentLanguage);
            return languagesList[currentLanguageIndex].fontAssets[0];
        }
    }

	public bool IsLanguageSupported(string _language)
	{
		foreach(Language lng in languagesList)
		{
			if(lng.textAsset.name == _language)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// The Instance getter creates a manager if none exists, so the returned key is mainly a
    /// fallback.
    /// </summary>
    public static string Localize(string key)
    {
        return Instance != null ? Instance.Get(key) : key;
    }

    public string Get(string key)
    {
        // A missing key logs a warning and returns the key, so raw keys appear in the UI.
        if (langDictionaries[currentLanguage].ContainsKey(key))
        {
            return langDictionaries[currentLanguage][key];
        }
        else
        {
            Debug.LogWarning("Localization key not found: '" + key + "'");
            return key;
        }
    }

    // Get next language
    public string GetNextLanguage()
    {
        // Wraps forward: with three languages, index 2 gives the name at index 0.
        int newlang = currentLanguageIndex + 1;
        if (newlang < languagesList.Count)
        {
            return languagesList[newlang].textAsset.name;
        }
        else
        {
            return languagesList[0].textAsset.name;
        }
    }

    // Get previous language
    public string GetPreviousLanguage()
    {
        // Wraps backward: index 0 gives the name of the last entry, Count - 1.
        int newlang = currentLanguageIndex - 1;
        if (newlang >= 0)
        {
            return languagesList[newlang].textAsset.name;
        }
        else
        {
            return languagesList[languagesList.Count - 1].textAsset.name;
        }
    }
}
