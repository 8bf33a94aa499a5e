/*
 * Keeps the player's options in one object that survives scene changes, and stores them in
 * PlayerPrefs under fixed keys. Load copies the stored values, or the defaults where a key is
 * missing, into the fields and then raises OnEndLoad. Save writes them back together with the
 * language and graphic quality taken from their managers. The volume properties clamp what they
 * are given and tell their listeners the new value, which lets sound code follow the options as
 * they change.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes. Holds the player's options and keeps them in PlayerPrefs.
/// </summary>
public class OptionsManager : MonoBehaviour
{
    public delegate void VoidDelegate();
    public delegate void FloatDelegate(float _value);

    #region attributes
    private static OptionsManager instance;
    /// <summary>
    /// Finds the object named "OptionsManager", or creates it with the component, on first use, and
    /// reuses it after that.
    /// </summary>
    public static OptionsManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("OptionsManager");
                if (go == null)
                {
                    go = new GameObject("OptionsManager");
                    go.AddComponent<OptionsManager>();
                }

                // AddComponent runs Awake, which already sets instance, so this line matters only
                // when the object was found by name.
                instance = go.GetComponent<OptionsManager>();
            }

            return instance;
        }
    }

    private const float DEFAULT_MUSIC_VOLUME = 1f;
    private const float DEFAULT_FX_VOLUME = 1f;
    private const float DEFAULT_BRIGHTNESS = 0.5f;
    private const string DEFAULT_PSEUDO = "Pseudo";

    private float musicVolume = DEFAULT_MUSIC_VOLUME;
    private float fxVolume = DEFAULT_FX_VOLUME;
    private float brightness = DEFAULT_BRIGHTNESS;
    private bool postEffectsEnable = true;
    private bool leftHandModeEnable;
    private bool iCloudEnable;
    private string pseudo = DEFAULT_PSEUDO;

    public float MusicVolume
    {
        get { return musicVolume; }
        set
        {
            // Values are kept between 0 and 1: setting 1.4 stores 1, and listeners receive 1, not
            // 1.4.
            musicVolume = Mathf.Clamp01(value);
            if (OnMusicVolumeChange != null) { OnMusicVolumeChange(musicVolume); }
        }
    }
    public float FxVolume
    {
        get { return fxVolume; }
        set
        {
            fxVolume = Mathf.Clamp01(value);
            if (OnFxVolumeChange != null) { OnFxVolumeChange(fxVolume); }
        }
    }
    public float Brightness
    {
        get { return brightness; }
        // Unlike the volumes, brightness raises no event, so anything using it has to read it
        // again itself.
        set { brightness = Mathf.Clamp01(value); }
    }
    public bool PostEffectsEnable { get { return postEffectsEnable; } set { postEffectsEnable = value; } }
    public bool LeftHandModeEnable { get { return leftHandModeEnable; } set { leftHandModeEnable = value; } }
    public bool ICloudEnable { get { return iCloudEnable; } set { iCloudEnable = value; } }
    public string Pseudo { get { return pseudo; } set { pseudo = value; } }
    #endregion

    #region events
    public VoidDelegate OnEndLoad;
    public FloatDelegate OnFxVolumeChange;
    public FloatDelegate OnMusicVolumeChange;
    #endregion

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #region public functions
    /// <summary>
    /// Sets the fields directly rather than through the properties, so the volume events do not
    /// fire here; OnEndLoad is the only signal that values changed.
    /// </summary>
    public void Load()
    {
        musicVolume = PlayerPrefs.GetFloat("musicVolume", DEFAULT_MUSIC_VOLUME);
        fxVolume = PlayerPrefs.GetFloat("fxVolume", DEFAULT_FX_VOLUME);
        brightness = PlayerPrefs.GetFloat("brightness", DEFAULT_BRIGHTNESS);
        // Booleans are stored as ints: only a stored 1 reads as true, and any other number reads
        // as false.
        postEffectsEnable = PlayerPrefs.GetInt("postEffects", 1) == 1;
        leftHandModeEnable = PlayerPrefs.GetInt("leftHandMode", 0) == 1;
        iCloudEnable = PlayerPrefs.GetInt("iCloud", 0) == 1;
        pseudo = PlayerPrefs.GetString("pseudo", DEFAULT_PSEUDO);

        if (OnEndLoad != null)
        {
            OnEndLoad();
        }
    }

    /// <summary>
    /// Also writes the language and the graphic quality, which their managers read at start.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetFloat("musicVolume", musicVolume);
        PlayerPrefs.SetFloat("fxVolume", fxVolume);
        PlayerPrefs.SetFloat("brightness", brightness);
        PlayerPrefs.SetInt("postEffects", postEffectsEnable ? 1 : 0);
        PlayerPrefs.SetInt("leftHandMode", leftHandModeEnable ? 1 : 0);
        PlayerPrefs.SetInt("iCloud", iCloudEnable ? 1 : 0);
        PlayerPrefs.SetString("pseudo", pseudo);
        PlayerPrefs.SetString("language", LanguageManager.Instance.CurrentLanguage);
        PlayerPrefs.SetInt("graphicQuality", (int)GraphicQualityManager.Instance.CurrentQuality);
        // Writes the changes to disk now rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only changes the values in memory; they are stored on disk only after a later call to Save.
    /// </summary>
    public void Reset()
    {
        // The volumes go through their properties so that listeners hear about the reset, while
        // the other options are assigned without notice.
        MusicVolume = DEFAULT_MUSIC_VOLUME;
        FxVolume = DEFAULT_FX_VOLUME;
        brightness = DEFAULT_BRIGHTNESS;
        postEffectsEnable = true;
        leftHandModeEnable = false;
        iCloudEnable = false;
        pseudo = DEFAULT_PSEUDO;
    }
    #endregion
}
