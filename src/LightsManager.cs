/*
 * Copies the options Brightness value into the shadowStrength of every active Light found in the
 * scene at Start, not into its intensity; later option changes are not reapplied here.
 */
using UnityEngine;

public class LightsManager : MonoBehaviour {

    public static LightsManager instance;

    private OptionsManager options;

    private Light[] allLights;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        this.allLights = FindObjectsOfType<Light>();
        options = OptionsManager.Instance;
        ChangeLightsBrightnessAccordingToOptions();
    }

    private void ChangeLightsBrightnessAccordingToOptions()
    {
        foreach (Light light in this.allLights)
        {
            light.shadowStrength = options.Brightness;
        }
    }

}
