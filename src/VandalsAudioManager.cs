/*
 * Drives the game's audio from one persistent object. It pushes option volumes into the first
 * audio mixer, and turns gameplay events (pause, scene loading, menus, jingles, chase, paint and
 * zoom) into mixer fades and named presets for the music and ambiance managers. Preset names are
 * built from the current chapter's name plus a state suffix and, for ambiance, the scene climate
 * read from VandalsAudioSceneParameters. OnEnable subscribes to option and scene-loader events,
 * then Start asks the options to load, so saved volumes reach the mixer through EndLoad. The state
 * field remembers the last ambiance state so the zoom calls can pick the matching preset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VandalsAudioManager : MonoBehaviour 
{
	private static VandalsAudioManager instance;
    private AudioManager audioManager;
    private OptionsManager options;
    private SceneLoader sceneLoader;
    /// <summary>
    /// Filled in the Inspector; StartRainAmbiance starts each of these events, and
    /// VandalsAudioSceneParameters requests that at Start in a Rain scene.
    /// </summary>
    [SerializeField] private List<AudioAmbiantEventsManager.AudioAmbiantEvent> rainsAMBEvents = new List<AudioAmbiantEventsManager.AudioAmbiantEvent>();
    private enum ZoomMode { None, ZoomIn, ZoomOut}
    private ZoomMode curZoom;
    private enum State { Neutral, Chased, Paint}
    /// <summary>
    /// Set by AmbNeutral, AmbChased and AmbPaint; the zoom methods read it to choose which ambiance
    /// preset to reapply. It defaults to Neutral.
    /// </summary>
    private State state;

    public static VandalsAudioManager Instance
    {
        get
        {
            // Resolves the instance lazily: it first looks for a scene object by name, then
            // instantiates the Resources prefab of that name and renames it, dropping Unity's
            // "(Clone)" suffix so a later Find matches. The result is cached in the static field.
            if (instance == null)
            {
                GameObject go = GameObject.Find("VandalsAudioManager");
                if (go == null)
                {
                    go = Instantiate(Resources.Load("VandalsAudioManager")) as GameObject;
                    go.name = "VandalsAudioManager";
                }
                instance = go.GetComponent<VandalsAudioManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        options = OptionsManager.Instance;
        sceneLoader = SceneLoader.Instance;
        audioManager = AudioManager.Instance;
        // Kept across scene loads so the event subscriptions and any running jingle coroutines on
        // this object survive level changes.
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Awake runs before OnEnable, so options is normally set here; subscribing here rather
        // than in Start registers EndLoad before Start calls options.Load.
        if (options != null)
        {
            options.OnEndLoad += EndLoad;
            options.OnFxVolumeChange += FxVolumeChange;
            options.OnMusicVolumeChange += MusicVolumeChange;
            sceneLoader.OnStartLoading += LoadingSceneTransition;
        }
        // Ambiance layers start off; InitLevelSounds later applies a level preset.
        AmbOff();
    }

    private void OnDisable()
    {
        if (options != null)
        {
            options.OnEndLoad -= EndLoad;
            options.OnFxVolumeChange -= FxVolumeChange;
            options.OnMusicVolumeChange -= MusicVolumeChange;
            sceneLoader.OnStartLoading -= LoadingSceneTransition;
        }
    }

    private void Start()
    {
        // EndLoad, subscribed in OnEnable, applies the stored volumes to the mixer when the
        // options raise OnEndLoad.
        options.Load();
    }

    #region Volumes and Options functions

    void EndLoad()
    {
        FxVolumeChange(options.FxVolume);
        MusicVolumeChange(options.MusicVolume);
    }

    /// <summary>
    /// The effects option drives both sfxGlobal and ambGlobal with the same decibel value, so
    /// ambiance follows the effects slider; sfxVol is a separate parameter that only pause, scene
    /// and jingle fades move.
    /// </summary>
    void FxVolumeChange(float _volume)
    {
        audioManager.SetMixerParameter(audioManager.AudioMixers[0], "sfxGlobal", audioManager.GetDecibelVolume(_volume));
        audioManager.SetMixerParameter(audioManager.AudioMixers[0], "ambGlobal", audioManager.GetDecibelVolume(_volume));
    }

    void MusicVolumeChange(float _volume)
    {
        audioManager.SetMixerParameter(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(_volume));
    }

    #endregion

    ///INGAME RELATED FUNCTIONS ================================================================================================================
    public void LoadingSceneTransition (string _sceneName, float _waitingTime)
    {
        // Both the stop delay and the fade take 90% of the loader's waiting time, e.g. 2 s gives
        // 1.8 s, so effects and ambiance fall silent before the switch; music is not faded here.
        StopAllForNewScene(_waitingTime * 0.9f, _waitingTime * 0.9f);
    }

    //chapter "adaptation system" related functions --------------------------------------------
    string GetCurrentChapterForAudio()
    {
        return ChaptersManager.Instance.GetCurrentChapter().name;
    }

    // pause game related functions ---------------------------------
    public void PauseGameVolume()
    {
        // Pausing lowers each group 10 dB under its option level over 0.4 seconds;
        // ResumeGameVolume fades back to the option level. The effects' option level is on
        // sfxGlobal, so sfxVol moves between -10 dB and 0 dB.
        audioManager.FadeVolume(audioManager.AudioMixers[0], "ambGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.FxVolume) - 10f, 0.4f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "sfxVol", -10f, 0.4f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume) - 10f, 0.4f);
    }

    public void ResumeGameVolume()
    {
        audioManager.FadeVolume(audioManager.AudioMixers[0], "ambGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.FxVolume), 0.4f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "sfxVol", 0f, 0.4f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume), 0.4f);
    }

    //loading and ending level related functions --------------
    public void StopAllForNewScene(float timeToWait, float duration)
    {
        audioManager.StopAllSfx(timeToWait);
        audioManager.StopAllAmbEvents(timeToWait);
        AmbianceManager.Instance.StopAllSounds();
        audioManager.FadeVolume(audioManager.AudioMixers[0], "ambGlobal", -80f, duration);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "sfxVol", -80f, duration);
    }

    //menu audio functions ------------------------------------------
    public void MusicSwitchToLayerNeutral()
    {
        int level = ChaptersManager.Instance.GetCurrentChapter().levels.IndexOf(ChaptersManager.Instance.CurrentLevel);
        MusicManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Neutral");
    }
    public void MusicSwitchToLayerChased()
    {
        int level = ChaptersManager.Instance.GetCurrentChapter().levels.IndexOf(ChaptersManager.Instance.CurrentLevel);
        // The chased music preset advances every four levels: level index 0-3 gives _Chased_01 and
        // 4-7 gives _Chased_02. An index of -1 (level not in the chapter) also gives 01 because
        // integer division truncates toward zero.
        MusicManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Chased_" +(1 + level/4).ToString("00"));
    }
    public void MusicSwitchToLayerGraf()
    {
        MusicManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Paint");
    }
    public void MusicResetInGameLayers()
    {
        MusicManager.Instance.ApplyLayerPreset("InGameReset");
    }
    public void PlayBaseMenuMusics()
    {
        MusicManager.Instance.PlaySourcesPreset("Menu_Intro");
    }
    public void PlayEpicMenuMusic()
    {
        // Restores musicGlobal to the option level in 0.1 s, undoing any earlier duck or pause
        // fade, and then silences ambiance for the menu.
        audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume), 0.1f);
        MusicManager.Instance.PlaySourcesPreset("Menu_Loop");
        AmbianceManager.Instance.StopAllSounds();
        AmbianceManager.Instance.ApplyLayerPreset("Off");
    }

    public void PlayCreditsMusic()
    {
        MusicManager.Instance.StopSound("mus_credits_neutral");
        AudioManager.Instance.PlayMusic("mus_credits_ending");
    }
    //jingles related functions ---------------------------------
    public void PlayJingleVictory()
    {
        StartCoroutine(PlayJingleVictoryCoroutine());
    }

    /// <summary>
    /// Timeline: music layers switch, effects fade out over 2 s, and ambiance and ambient events
    /// stop at once. The base jingle starts at 0.4 s, the star result picks the second jingle at
    /// 3.9 s, and the in-game layers are reset at 5.0 s.
    /// </summary>
    IEnumerator PlayJingleVictoryCoroutine()
    {
        MusicManager.Instance.ApplyLayerPreset("VictoryOrDefeat");
        audioManager.FadeVolume(audioManager.AudioMixers[0], "sfxVol", -80f, 2f);
        AmbOff();
        AudioAmbiantEventsManager.Instance.StopAllAmbiantEvents();
        yield return new WaitForSeconds(0.4f);
        audioManager.PlayMusic("mus_jingle_victory_base", false);
        yield return new WaitForSeconds(3.5f);
        // The ResolveAll count selects the ending: exactly 3 plays the chapter's perfect jingle,
        // and any other value plays the neutral one.
        int starsCount = ObjectivesManager.GetInstance().ResolveAll();
        if (starsCount != 3)
        {
            audioManager.PlayMusic("mus_jingle_victory_neutral", false);
        }
        else
        {
            audioManager.PlayMusic("mus_jingle_victory_perfect_" + GetCurrentChapterForAudio(), false);
        }
        yield return new WaitForSeconds(1.1f);
        MusicResetInGameLayers();
    }

    public void PlayJingleDefeat()
    {
        StartCoroutine(PlayJingleDefeatCoroutine());
    }

    IEnumerator PlayJingleDefeatCoroutine()
    {
        MusicManager.Instance.ApplyLayerPreset("VictoryOrDefeat");
        audioManager.FadeVolume(audioManager.AudioMixers[0], "sfxVol", -80f, 1f);
        // Unlike pause, ambiance goes to a fixed -10 dB rather than 10 dB below the option level.
        audioManager.FadeVolume(audioManager.AudioMixers[0], "ambGlobal", -10f, 1f);
        audioManager.PlayMusic("mus_jingle_defeat_" + GetCurrentChapterForAudio(), false);
        AudioAmbiantEventsManager.Instance.StopAllAmbiantEvents();
        yield return new WaitForSeconds(1f);
        audioManager.PlaySound2D("ui_prison_cell");
    }

    public void PlayJingleFragment()
    {
        StartCoroutine(PlayJingleFragmentCoroutine());
    }

    IEnumerator PlayJingleFragmentCoroutine()
    {
        audioManager.PlaySound2D("pick_fragment");
        // Ducks music to -12 dB only when the option level is louder, so a quieter setting is
        // never raised. After 2 s in total, the fade back to the option level runs for 1 s.
        if (audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume) > -12f)
        {
            audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", -12f, 0.4f);
        }
        yield return new WaitForSeconds(0.2f);
        audioManager.PlaySound2D("jingle_fragment_" + GetCurrentChapterForAudio());
        yield return new WaitForSeconds(1.8f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume), 1f);
    }

    public void PlayJingleHiddenArt()
    {
        StartCoroutine(PlayJingleHiddenArtCoroutine());
    }

    IEnumerator PlayJingleHiddenArtCoroutine()
    {
        AudioManager.Instance.PlaySound2D("blackbook_fragment");
        // Same duck as the fragment jingle, with a 0.1 s gap instead of 0.2 s before the jingle.
        if (audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume) > -12f)
        {
            audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", -12f, 0.4f);
        }
        yield return new WaitForSeconds(0.1f);
        audioManager.PlaySound2D("jingle_hiddenart");
        yield return new WaitForSeconds(1.8f);
        audioManager.FadeVolume(audioManager.AudioMixers[0], "musicGlobal", audioManager.GetDecibelVolume(OptionsManager.Instance.MusicVolume), 1f);
    }
    //ingame audio functions =======================================================================================================================

    public void InitLevelSounds()
    {
        // Resets the in-game music layers and starts the chapter's music and ambiance source
        // presets. It also selects the neutral ambiance layer, which sets state to Neutral.
        MusicResetInGameLayers();
        MusicManager.Instance.PlaySourcesPreset(GetCurrentChapterForAudio());
        AmbNeutral();
        AmbianceManager.Instance.PlaySourcesPreset(GetCurrentChapterForAudio());
    }

    public void AmbOff()
    {
        AmbianceManager.Instance.ApplyLayerPreset("Off");
    }
    public void AmbNeutral()
    {
        // Ambiance preset names join the chapter name, the state and the climate enum name, e.g.
        // chapter C in Rain gives C_Neutral_Rain.
        AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Neutral_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        state = State.Neutral;
    }
    public void AmbChased()
    {
        AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Chased_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        state = State.Chased;
    }
    public void AmbPaint()
    {
        AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Paint_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        state = State.Paint;
    }
    public void StartRainAmbiance()
    {
        foreach (AudioAmbiantEventsManager.AudioAmbiantEvent e in rainsAMBEvents)
        {
            AudioAmbiantEventsManager.Instance.StartAmbiantEvent(e);
        }
    }

    //zoom audio functions ------------------------------------
    public void AudioZoomNone()
    {
        AudioManager.Instance.PlaySound2D("sfx_ui_default");
        // In the Paint state neither branch matches, so only the UI sound plays and the ambiance
        // preset stays as it is; curZoom is still updated.
        if (state == State.Neutral)
        {
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Neutral_"+ VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        else if (state == State.Chased)
        {
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Chased_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        curZoom = ZoomMode.None;
    }
    public void AudioZoomIn()
    {
        AudioManager.Instance.PlaySound2D("sfx_ui_default");
        if (state == State.Neutral)
        {
            // Zoom presets insert ZoomIn or ZoomOut between the state and the climate, e.g.
            // C_Chased_ZoomIn_Snow.
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Neutral_ZoomIn_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        else if (state == State.Chased)
        {
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Chased_ZoomIn_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        curZoom = ZoomMode.ZoomIn;
    }
    public void AudioZoomOut()
    {
        AudioManager.Instance.PlaySound2D("sfx_ui_default");
        if (state == State.Neutral)
        {
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Neutral_ZoomOut_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        else if (state == State.Chased)
        {
            AmbianceManager.Instance.ApplyLayerPreset(GetCurrentChapterForAudio() + "_Chased_ZoomOut_" + VandalsAudioSceneParameters.Instance.SceneClimate);
        }
        curZoom = ZoomMode.ZoomOut;
    }
}
