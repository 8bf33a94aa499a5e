/*
 * Switches a particle camera on or off and passes each play or stop request on to the spray
 * transition.
 */
using UnityEngine;

public class CameraTransition : MonoBehaviour
{
	public static CameraTransition instance;
	public Camera particleCamera;
	public SprayTransition sprayTrans;
	public Material usedMaterial;
	SceneLoader sceneLoader;
	Texture2D tempTexture;

    private void Awake()
    {
		instance = this;
		
		sceneLoader = SceneLoader.Instance;

		// The particle camera stays off until PlayTransition enables it.
		particleCamera.enabled = false;
	}

	void OnEnable()
	{
    }

	void OnDisable()
	{
	}

	public void PlayTransition(string _sceneName, float _waitingTime)
	{
		// The camera is enabled before the spray starts.
		particleCamera.enabled = true;
		sprayTrans.PlayTransition();
	}

	public void StopTransition()
	{
		particleCamera.enabled = false;
		sprayTrans.StopTransition();
	}
}
