/*
 * Fades the material of ownRenderer between preset colors and between preset values of its _Power
 * float. SetMode and SetVisibility each stop their own running fade and start a new coroutine, so
 * color and power fade independently. Each fade starts from the value currently on the material,
 * which lets an interrupted fade carry on from where it stopped.
 */
using UnityEngine;
using System.Collections;

public class PlayerGlow : MonoBehaviour
{
	/***** Attributs *****/

	public Renderer ownRenderer;

	public Color normalColor;
	public float switchColorDuration = 1;

	public Color spottedColor;

	public float normalPower = 0.5f;
	public float hiddenPower;
	public float switchPowerDuration = 1;

	GlowMode currentMode = GlowMode.Normal;
	GlowVisibility currentVisibility = GlowVisibility.Normal;

	Coroutine colorCoroutine;
	Coroutine powerCoroutine;

	/***** Functions *****/


	public void SetMode(GlowMode _mode)
	{
		currentMode = _mode;
		// stop coroutine if already running
		if (colorCoroutine!=null)
		{
			// Stopping the old fade keeps two coroutines from writing the color in the same
			// frames.
			StopCoroutine(colorCoroutine);
		}

		switch(currentMode)
		{
		case GlowMode.Normal:
			colorCoroutine = StartCoroutine(SwitchColor(normalColor));
			break;
		case GlowMode.Spotted:
			colorCoroutine = StartCoroutine(SwitchColor(spottedColor));
			break;
		}
	}
	public void SetVisibility(GlowVisibility _visibility)
	{
		currentVisibility = _visibility;
		// stop coroutine if already running
		if (powerCoroutine!=null)
		{
			StopCoroutine(powerCoroutine);
		}
		
		switch(_visibility)
		{
		case GlowVisibility.Normal:
			powerCoroutine = StartCoroutine(SwitchPower(normalPower));
			break;
		case GlowVisibility.Hidden:
			powerCoroutine = StartCoroutine(SwitchPower(hiddenPower));
			break;
		}
	}


	/*** Enum ***/

	IEnumerator SwitchColor(Color _destColor)
	{
		float startTime = Time.time;
		float progress = 0f;

		Color startColor = ownRenderer.material.color;

		while (progress<1)
		{
			// With a duration of 1, half a second in gives 0.5; progress past 1 is clamped by
			// Color.Lerp and ends the loop, so the last frame writes the target color.
			progress = switchColorDuration > 0 ? (Time.time-startTime)/switchColorDuration : 1f;
			ownRenderer.material.color = Color.Lerp(startColor, _destColor, progress);
			yield return null;
		}
	}

	IEnumerator SwitchPower(float _destPower)
	{
		float startTime = Time.time;
		float progress = 0f;
		
		float startPower = ownRenderer.material.GetFloat("_Power");
		
		while (progress<1)
		{
			// With a duration of 0 the progress is 1 at once, so the change is immediate.
			progress = switchPowerDuration > 0 ? (Time.time-startTime)/switchPowerDuration : 1f;
			ownRenderer.material.SetFloat("_Power", Mathf.Lerp(startPower, _destPower, progress));
			yield return null;
		}
	}


	/***** Utils  ****/
	public enum GlowMode
	{
		Normal, Spotted
	}
	public enum GlowVisibility
	{
		Normal, Hidden
	}
}
