/*
 * Each frame, writes a "_Mul" value to this object's material. The value starts at 1 and is
 * lowered by two sums of three sine waves at unrelated frequencies, so the flicker has no short
 * obvious repeat.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class LightWiggle : MonoBehaviour
{
    private Renderer myRenderer;

    [Range(0.0f, 10.0f)]
    public float WiggleSpeed = 1.0f;
    [Range(0.0f, 1.0f)]
    public float WiggleIntensity = 1.0f;
    [Range(0.0f, 10.0f)]
    public float dropsSpeed = 1.0f;
    [Range(-2.0f, 2.0f)]
    public float dropsAmount = 1.0f;
    [Range(0.0f, 1.0f)]
    public float dropsIntensity = 1.0f;

    void Start()
    {
        myRenderer = GetComponent<Renderer>();
    }

    void Update()
    {
        float v = 1.0f;
        // Drop term: the three sines sum to somewhere in -3..3, dropsAmount is added and the
        // result is clamped to 0..1, so the value dips only while the sum exceeds -dropsAmount.
        // With dropsAmount -2 the sines must pass 2, which gives rare short drops; the dip is then
        // scaled by dropsIntensity.
        v -= Mathf.Clamp01(Mathf.Sin(Time.time * dropsSpeed * 4.37f) +
            Mathf.Sin(Time.time * dropsSpeed * 7.89f) +
            Mathf.Sin(Time.time * dropsSpeed * 9.13f) +
            dropsAmount) * dropsIntensity;
        // Wiggle term: a small ripple of at most ±0.3 × WiggleIntensity around the value.
        v -= (Mathf.Sin(Time.time * WiggleSpeed * 4.37f) +
            Mathf.Sin(Time.time * WiggleSpeed * 7.89f) +
            Mathf.Sin(Time.time * WiggleSpeed * 9.13f)) * WiggleIntensity * 0.1f;

        // Renderer.material gives this renderer its own material instance, so only this object's
        // "_Mul" changes.
        myRenderer.material.SetFloat("_Mul", v);
    }
}
