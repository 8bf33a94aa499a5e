/*
 * Holds a page index and a callback given by Init; OnSelect logs the object's name and passes that
 * index to the callback if one is set, and UpdateVisual swaps the SVG between locked and unlocked
 * assets.
 */
using SVGImporter;
using UnityEngine;

public class HUDPaginationButton : MonoBehaviour
{
	public delegate void IntDelegate(int _index);

	public IntDelegate OnSelectToggle;

	private int index;

	[SerializeField]
	private SVGImage svgImage;

	[SerializeField]
	private SVGAsset svg_unlocked;

	[SerializeField]
	private SVGAsset svg_locked;

	public void Init(int _index, IntDelegate _onSelectToggle)
	{
		index = _index;
		OnSelectToggle = _onSelectToggle;
	}

	public void UpdateVisual(bool _unlocked)
	{
		if (_unlocked)
		{
			svgImage.vectorGraphics = svg_unlocked;
		}
		else
		{
			svgImage.vectorGraphics = svg_locked;
		}
	}

	public void OnSelect()
	{
		Debug.Log("OnSelect : " + name);
		if (OnSelectToggle != null)
		{
			OnSelectToggle(index);
		}
	}
}
