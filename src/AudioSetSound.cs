using UnityEngine;
using System.Collections.Generic;


//Class used to set Sounds/Music in the World and to adapt these to the current state or context application
public class AudioSetSound : MonoBehaviour
{
    /// <summary>
    /// Applies to every sound in both lists.
    /// </summary>
    public bool  isLooped;

    public List<string> baseSoundEvent = new List<string>();
    public List<string> rainSoundEvent = new List<string>();
    

    void Start()
    {
       

        for (int i = 0; i < baseSoundEvent.Count; i++)
        {
            PlaySfxEvent(baseSoundEvent[i], isLooped);
        }
        // Climate is checked only once, at Start, so later weather changes neither start nor stop
        // rain sounds. Rain sounds play in addition to the base sounds.
        if (VandalsAudioSceneParameters.Instance.SceneClimate ==  VandalsAudioSceneParameters.Climate.Rain)
        {
            for (int i = 0; i < rainSoundEvent.Count; i++)
            {
                PlaySfxEvent(rainSoundEvent[i], isLooped);
            }
        }
    }



    void PlaySfxEvent(string soundEvent, bool loop)
    {
        AudioManager.Instance.PlaySound3D(soundEvent, transform.position, loop, -1f, this.gameObject);
    }
}
