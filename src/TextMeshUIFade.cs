/*
 * Same per-frame alpha fade as for 3D text, but applied to a UI TextMeshProUGUI component.
 */
using UnityEngine;
using TMPro;
using System.Collections;


[RequireComponent(typeof(TextMeshProUGUI))]
public class TextMeshUIFade : MonoBehaviour {

   TextMeshProUGUI textUi;

    public float fadeSpeed = 1;

    private void Awake()
    {
        textUi = GetComponent<TextMeshProUGUI>();   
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
    /// The fade starts from 0 or 1 regardless of the text's current alpha. At fadeSpeed 2 it lasts
    /// about half a second, and the final value can pass the limit by up to one frame's step.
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
        Color color = textUi.color;
        color.a = _alpha;
        textUi.color = color;
    }
}
