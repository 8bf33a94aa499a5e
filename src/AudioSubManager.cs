/*
 * Abstract base for a component that starts and stops sounds by name, groups them by the output
 * mixer group of their AudioSource, and applies named presets that set several layer volumes or a
 * whole set of playing sounds at once. Subclasses do the actual playback through
 * PlaySoundFromAudioManager and StopSoundFromAudioManager, and map integer layer ids to names
 * through GetLayerNameFromId. Awake calls Init, which fills the preset dictionaries that the
 * preset methods read. Every play and stop updates both playedASEDict and ASEByLayerDict together
 * so the two lookups stay consistent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public abstract class AudioSubManager : MonoBehaviour
{
    [SerializeField] bool dbLog = false;
    

    [Header("Mixer")]
    [SerializeField] AudioMixer _mixer;

    [Header("Sources presets")]
    [SerializeField] protected List<SourcesPreset> sourcesPresets = new List<SourcesPreset>();
    /// <summary>
    /// Filled from sourcesPresets by Init, keyed by each preset's name.
    /// </summary>
    protected Dictionary<string, SourcesPreset> sourcesDict = new Dictionary<string, SourcesPreset>();

    [Header("Layers presets")]
    [SerializeField] protected List<LayersPreset> layersPresets = new List<LayersPreset>();
    protected Dictionary<string, LayersPreset> layersDict = new Dictionary<string, LayersPreset>();

    /// <summary>
    /// Keyed by the output mixer group name of each element's AudioSource; StopSoundsInLayer finds
    /// sounds here only when GetLayerNameFromId returns that same group name.
    /// </summary>
    protected Dictionary<string, List<AudioSourceElement>> ASEByLayerDict = new Dictionary<string, List<AudioSourceElement>>();

    /// <summary>
    /// Maps a sound name to the element started for it; a name can appear only once, which is how
    /// PlaySound rejects a second start of the same sound.
    /// </summary>
    protected Dictionary<string, AudioSourceElement> playedASEDict = new Dictionary<string, AudioSourceElement>();

    protected void DebugLog(string _log)
    {
        if (dbLog)
        {
            Debug.Log("[" + gameObject.name + "] " + _log);
        }
    }

    protected virtual void Awake()
    {
        Init();
    }

    protected void Init()
    {
        // Clearing first lets Init run again without duplicate-key errors; Dictionary.Add still
        // throws if two presets in the same list share a name.
        layersDict.Clear();
        foreach(LayersPreset _layersPreset in layersPresets)
        {
            layersDict.Add(_layersPreset.name, _layersPreset);
        }
        sourcesDict.Clear();
        foreach (SourcesPreset _sourcePreset in sourcesPresets)
        {
            sourcesDict.Add(_sourcePreset.name, _sourcePreset);
        }
    }

    //*** PLAY ***//

    public void PlaySound(string _soundName)
    {
        DebugLog("PlaySound : " + _soundName);

        if (playedASEDict.ContainsKey(_soundName))
        {
            Debug.LogError("Music " + _soundName + " is already playing!");
            return;
        }

        // A null result means the subclass could not start the sound, and nothing is recorded in
        // either dictionary.
        AudioSourceElement _ase = PlaySoundFromAudioManager(_soundName);

        if (_ase == null)
        {
            Debug.Log("Error playing " + _soundName);
            return;
        }

        playedASEDict.Add(_soundName, _ase);
        AddASEInDictionnary(_ase);
    }

    protected abstract AudioSourceElement PlaySoundFromAudioManager(string _soundName);

    //*** STOP ***//

    public void StopSound(string _soundName)
    {
        if (!playedASEDict.ContainsKey(_soundName))
        {
            DebugLog("No sound with name : " + _soundName);
            return;
        }

        StopSound(playedASEDict[_soundName]);
    }

    public void StopAllSounds()
    {
        // The values are copied to an array because StopSound removes entries from playedASEDict
        // while this loop runs.
        foreach(AudioSourceElement _as in playedASEDict.Values.ToArray())
        {
            StopSound(_as);
        }
    }

    public void StopSound(AudioSourceElement _ase)
    {
        // Passes true for the fade flag on every stop, including those made by StopAllSounds,
        // StopSoundsInLayer and preset changes.
        StopSoundFromAudioManager(_ase, true);
        RemoveASEFromDictionnary(_ase);
        // Every key is scanned because the dictionary is keyed by name; keys are copied so
        // removing entries does not break the enumeration.
        foreach (string _soundName in playedASEDict.Keys.ToArray())
        {
            if(playedASEDict[_soundName] == _ase)
            {
                playedASEDict.Remove(_soundName);
            }
        }
    }

    public void StopSoundsInLayer(int _layerId)
    {
        string _layerName = GetLayerNameFromId(_layerId);
        if (!ASEByLayerDict.ContainsKey(_layerName))
        {
            DebugLog("Nothing to stop in layer : " + _layerName);
            return;
        }

        // Copied because StopSound removes each element from this same list.
        foreach (AudioSourceElement _ase in ASEByLayerDict[_layerName].ToArray())
        {
            StopSound(_ase);
        }
    }

    protected abstract void StopSoundFromAudioManager(AudioSourceElement _ase, bool _fade);

    /// <summary>
    /// Adds the element under its mixer group name, creating the list on first use; the Contains
    /// check keeps an element from being listed twice. The AudioSource must have an output mixer
    /// group, or reading its name throws.
    /// </summary>
    protected void AddASEInDictionnary(AudioSourceElement _ase)
    {
        if (!ASEByLayerDict.ContainsKey(_ase.MyAudioSource.outputAudioMixerGroup.name))
        {
            List<AudioSourceElement> _aseList = new List<AudioSourceElement>();
            _aseList.Add(_ase);

            ASEByLayerDict.Add(_ase.MyAudioSource.outputAudioMixerGroup.name, _aseList);
        }
        else
        {
            if (!ASEByLayerDict[_ase.MyAudioSource.outputAudioMixerGroup.name].Contains(_ase))
            {
                ASEByLayerDict[_ase.MyAudioSource.outputAudioMixerGroup.name].Add(_ase);
            }
        }
    }

    protected void RemoveASEFromDictionnary(AudioSourceElement _ase)
    {
        // Emptied lists stay in the dictionary, so a layer that once had sounds still passes this
        // key check with nothing in it.
        if (!ASEByLayerDict.ContainsKey(_ase.MyAudioSource.outputAudioMixerGroup.name))
        {
            return;
        }
        if (ASEByLayerDict[_ase.MyAudioSource.outputAudioMixerGroup.name].Contains(_ase))
        {
            ASEByLayerDict[_ase.MyAudioSource.outputAudioMixerGroup.name].Remove(_ase);
        }
    }

    //*** MIX FUNCTIONS ***//
    public void FadeLayerVolume(AudioMixer _mixer, int _layerId, float _volume, float _duration)
    {
        // The subclass turns the layer id into a name, and that name is what AudioManager receives
        // along with the mixer.
        AudioManager.Instance.FadeVolume(_mixer, GetLayerNameFromId(_layerId), _volume, _duration);
    }

    public void GetLayerVolume(AudioMixer _mixer, int _layerId, out float _volume)
    {
        AudioManager.Instance.GetMixerParameter(_mixer, GetLayerNameFromId(_layerId), out _volume);
    }

    protected abstract string GetLayerNameFromId(int _layerId);


    //*** PRESET FUNCTIONS ***//

    public void ApplyLayerPreset(string _name)
    {
        DebugLog("ApplyLayerPreset : " + _name);

        if (!layersDict.ContainsKey(_name))
        {
            Debug.LogError("No layer preset with name : " + _name);
            return;
        }

        foreach (LayersPreset.LayerParams _layerParam in layersDict[_name].layersPresets)
        {
            // Every listed layer fades over the preset's single transitionDuration; layers not
            // listed keep their current volume.
            FadeLayerVolume(_mixer, _layerParam.layerId, _layerParam.layerVolume, layersDict[_name].transitionDuration);
        }
    }

    public void PlaySourcesPreset(string _name)
    {
        DebugLog("PlaySourcesPreset : " + _name);

        if (!sourcesDict.ContainsKey(_name))
        {
            Debug.LogError("No sources preset with name : " + _name);
            return;
        }

        // Turns the current set of playing sounds into the preset's set with as few changes as
        // possible. Example: with A and B playing and a preset listing B and C, A is stopped, B
        // keeps playing untouched, and C is started.
        List<string> _runningSourcesInPreset = new List<string>();
        foreach (string _soundName in playedASEDict.Keys.ToArray())
        {
            if (!sourcesDict[_name].sources.Contains(_soundName))
            {
                StopSound(_soundName);
            }
            else
            {
                _runningSourcesInPreset.Add(_soundName);
            }
        }

        foreach (string _soundName in sourcesDict[_name].sources)
        {
            if (!_runningSourcesInPreset.Contains(_soundName))
            {
                PlaySound(_soundName);
            }
        }
    }

}
