/*
 * A single ambiance player that survives scene loads and sends play and stop requests to the
 * ambiance calls of AudioManager.
 */
using UnityEngine;

public class AmbianceManager : AudioSubManager
{
	static AmbianceManager instance; 
	public static AmbianceManager Instance
	{
		get 
		{ 
			// Looks for a scene object named AmbianceManager first and only loads the prefab if
			// none exists. Renaming the clone keeps later lookups matching.
			if(instance == null)
			{
				GameObject go = GameObject.Find("AmbianceManager");
				if (go == null) {
					go = Instantiate(Resources.Load ("AmbianceManager")) as GameObject;
					go.name = "AmbianceManager";
				}
				instance = go.GetComponent<AmbianceManager>();
			}
			return instance; 
		}
	}

	protected override void Awake()
	{
		base.Awake ();
		DontDestroyOnLoad(this);
	}

	protected override AudioSourceElement PlaySoundFromAudioManager(string _soundName){
		return AudioManager.Instance.PlayAmbiance(_soundName);
	}

	protected override void StopSoundFromAudioManager (AudioSourceElement _ase, bool _fade){
		AudioManager.Instance.StopAmbiance (_ase, _fade);
	}

	protected override string GetLayerNameFromId (int _layerId)
	{
		// Layer 2 gives "amb_layer2_Vol".
		return "amb_layer"+_layerId+"_Vol";
	}
}
