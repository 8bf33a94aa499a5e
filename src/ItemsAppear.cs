using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemsAppear : MonoBehaviour
{
    public Renderer[] items;

	private float alpha = 0;

    public void SetMaterials(Material _newMaterial)
    {
        foreach (Renderer rend in items)
            rend.material = _newMaterial;
    }

	public void StartApparition(float _duration)
	{
		StartCoroutine(Apparition(_duration));
	}

	/// <summary>
	/// Mathf.Lerp clamps percent to 0..1. With _duration 2, alpha is 0.5 after 1 second, and the
	/// loop ends once it reaches 1.
	/// </summary>
	private IEnumerator Apparition(float _duration)
	{
		// Time when the animation started
		float startTime = Time.time;
		// While the items are not fully visible
		while (alpha < 1)
		{
			// Calculate the percentage of the time elapsed
			float percent = (Time.time - startTime) / _duration;
			alpha = Mathf.Lerp(0, 1, percent);

			SetAlpha(alpha);
			yield return 0;
		}
	}

	public void StartDisparition(float _duration)
	{
		StartCoroutine(Disparition(_duration));
	}

	/// <summary>
	/// This fades from 1 whatever the current alpha is. The loop ends when alpha reaches 0, after
	/// _duration seconds.
	/// </summary>
	private IEnumerator Disparition(float _duration)
	{
		// Time when the animation started
		float startTime = Time.time;
		// While the items are not fully hidden
		while (alpha > 0)
		{
			// Calculate the percentage of the time elapsed
			float percent = (Time.time - startTime) / _duration;
			alpha = Mathf.Lerp(1, 0, percent);

			SetAlpha(alpha);
			yield return 0;
		}

        // Is destroyed after the disparition
        Destroy(gameObject);
    }

	/// <summary>
	/// Writes to rend.material, which gives each renderer its own material copy. Null renderers are
	/// skipped.
	/// </summary>
	public void SetAlpha(float _alpha)
    {
		foreach (Renderer rend in items)
        {
            if (rend == null)
                continue;

            Color col = rend.material.GetColor("_Color");
			col.a = _alpha;
			rend.material.SetColor("_Color", col);
        }
    }
}
