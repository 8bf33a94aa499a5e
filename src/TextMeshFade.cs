/*
 * Fades the alpha of a 3D TextMeshPro by one step per frame in coroutines, with the colour
 * channels left as they are.
 */
using UnityEngine;
using TMPro;
using System.Collections;


[RequireComponent(typeof(TextMeshPro))]
public class TextMeshFade : MonoBehaviour {

    TextMeshPro text3D;

    public float fadeSpeed = 1;

    private void Awake()
    {
        text3D = GetComponent<TextMeshPro>();   
    }

    public void FadeIn()
    {
        StartCoroutine(FadeInText());
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutText());
    }

    /// <summary>
    /// Each fade restarts from fully clear or fully opaque, whatever the current alpha. The loop
    /// stops on the first frame past the limit, so the last alpha set can slightly overshoot 0 or
    /// 1. At fadeSpeed 1 a fade takes about one second.
    /// </summary>
    IEnumerator FadeInText()
    {
        float currentAlpha = 0;
        while (currentAlpha < 1)
        {
            currentAlpha += Time.deltaTime * fadeSpeed;
            SetAlpha(currentAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator FadeOutText()
    {
        float currentAlpha = 1;
        while (currentAlpha > 0)
        {
            currentAlpha -= Time.deltaTime * fadeSpeed;
            SetAlpha(currentAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    public void SetAlpha(float _alpha)
    {
        Color color = text3D.color;
        color.a = _alpha;
        text3D.color = color;
    }
}
