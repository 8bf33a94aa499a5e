/*
 * Exposes the current scene's Inspector-set climate through a static instance that Awake assigns,
 * and starts the audio manager's rain ambient events on Start in a Rain scene.
 */
using UnityEngine;

public class VandalsAudioSceneParameters : MonoBehaviour
{
    #region singleton implementation
    private static VandalsAudioSceneParameters instance;
	
    public static VandalsAudioSceneParameters Instance
    {
        get { return instance;}
    }
    #endregion

    #region Climate
	public enum Climate
    {
        Sunshine, Rain, Snow
    }
    /// <summary>
    /// Its enum name is appended to ambiance preset names.
    /// </summary>
    [SerializeField] private Climate sceneClimate;
    public Climate SceneClimate { get { return sceneClimate; } }
    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (sceneClimate == Climate.Rain)
        {
            VandalsAudioManager.Instance.StartRainAmbiance();
        }
    }
}
