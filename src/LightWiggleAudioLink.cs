/*
 * Starts a sound through AudioManager at this object and, each frame, sets that sound's volume
 * from a value read off the required lightWiggle component.
 */
using UnityEngine;

[RequireComponent(typeof(lightWiggle))]
public class LightWiggleAudioLink : MonoBehaviour
{

    public string soundName;

    private lightWiggle lw;
    private AudioSource wiggleAudioSource;

    [SerializeField]
    private float volumeCoef = 0.03f;

    void Start()
    {
        lw = GetComponent<lightWiggle>();
        wiggleAudioSource = AudioManager.Instance.PlaySound3D(soundName, transform.position, true, -1, gameObject).MyAudioSource;
    }

    void Update()
    {
        // Volume is lw.l × volumeCoef, clamped to 0..0.1. With the default 0.03, l = 2 gives 0.06,
        // and any l above about 3.33 gives 0.1.
        wiggleAudioSource.volume = Mathf.Clamp(lw.l * volumeCoef, 0.00f, 0.1f);
    }
}
