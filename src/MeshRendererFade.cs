/*
 * Fades a mesh material's colour alpha up to one or down to zero over time, using coroutines that
 * write each step through SetAlpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MeshRendererFade : MonoBehaviour
{

    MeshRenderer meshRenderer;

    public float fadeSpeed = 1;
    public string materialColorPropertie = "_Color";

	// Use this for initialization
	void Awake ()
    {
        meshRenderer = GetComponent<MeshRenderer>();
	}

    public void FadeIn()
    {
        StartCoroutine(FadeInText());
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutText());
    }

    IEnumerator FadeInText()
    {
        float currentAlpha = 0;
        while (currentAlpha < 1)
        {
            // Alpha changes by fadeSpeed per second: with fadeSpeed 2 at 60 frames per second,
            // each frame adds about 0.033, so a fade-in takes about 30 frames.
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
        // Only alpha is replaced. The RGB values of the named colour property are read back and
        // kept.
        Color color = meshRenderer.material.GetColor(materialColorPropertie);
        color.a = _alpha;
        meshRenderer.material.SetColor(materialColorPropertie, color);
    }
}
