/*
 * Fades an Image's alpha in or out over a set duration using a coroutine. Raycasts are blocked
 * while the overlay shows, and the object is hidden again after a fade out. Awake makes the image
 * start fully transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Fade : MonoBehaviour {

    Image fadeBackground;
    MaskableGraphic graphicTarget;


    // Use this for initialization
    void Awake () {
        fadeBackground = GetComponent<Image>();
        graphicTarget = GetComponent<MaskableGraphic>();
        SetBackgroundAlpha(0);
    }
	
	public void FadeBlack(bool _fadeIn, float _duration=3.0f){
        // The object is activated first because a coroutine can't start on an inactive object.
        fadeBackground.gameObject.SetActive(true);
        graphicTarget.raycastTarget = true;
        // A fade still running is replaced, so its end can't hide the new one.
        StopAllCoroutines();
        StartCoroutine(FadeBlackCoroutine(_fadeIn, _duration));
    }

    IEnumerator FadeBlackCoroutine(bool _fadeIn, float _duration)
    {
        float startTime = Time.time;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            // Progress is the elapsed time divided by the duration, so with 3 s it reaches 0.5
            // after 1.5 s and ends the loop once it reaches 1.
            progress = (Time.time - startTime) / _duration;
            float alphaValue = progress;
            if (!_fadeIn)
            {
                alphaValue = 1-progress;
            }
            SetBackgroundAlpha(alphaValue);
            yield return new WaitForEndOfFrame();
        }

        // Only a fade out removes raycast blocking and hides the object, so a fade in leaves the
        // overlay showing.
        if (!_fadeIn)
        {
            graphicTarget.raycastTarget = false;
            fadeBackground.gameObject.SetActive(false);
        }
    }

    public void SetBackgroundAlpha(float _alpha)
    {
        // Color is a struct, so the code copies it, changes the copy and assigns it back.
        Color temp = fadeBackground.color;
        temp.a = _alpha;
        fadeBackground.color = temp;
    }
}
