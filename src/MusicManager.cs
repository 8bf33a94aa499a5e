/*
 * Keeps one music manager alive across scenes. It sends music play and stop requests to
 * AudioManager and builds a name for each layer. The Instance getter finds or creates the object
 * on first use and caches its component. SourcesPreset pairs a name with a list of source strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SourcesPreset
{
    public string name;
    public List<string> sources = new List<string>();
}

public class MusicManager : AudioSubManager {
    private static MusicManager instance;
    public static MusicManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("MusicManager");
                if (go == null)
                {
                    // Unity names a clone "MusicManager(Clone)", so renaming it lets later Find
                    // calls match.
                    go = Instantiate(Resources.Load("MusicManager")) as GameObject;
                    go.name = "MusicManager";
                }
                instance = go.GetComponent<MusicManager>();
            }
            return instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Survives scene loads so the cached instance stays valid.
        DontDestroyOnLoad(this);

    }

    protected override AudioSourceElement PlaySoundFromAudioManager( string _soundName )
    {
        return AudioManager.Instance.PlayMusic (_soundName, true, null);
    }

    protected override void StopSoundFromAudioManager( AudioSourceElement _ase, bool _fade )
    {
        AudioManager.Instance.StopMusic (_ase, _fade);
    }

    protected override string GetLayerNameFromId( int _layerId )
    {
        // Layer 2 gives "mus_layer2_Vol".
        return "mus_layer" + _layerId + "_Vol";
    }
}
