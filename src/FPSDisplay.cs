using UnityEngine;

/**
 * Allow Debug of gameplay by drawing the FPS and the ms in the GUI
 */
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	//! \brief FPS color of the displayer
	public Color color = Color.red;

	void Awake()
	{
		// Disabled outside debug builds, so Update and OnGUI never run there.
		if (!Debug.isDebugBuild){
			enabled = false;
		} else {
			enabled = true;
		}
	}

	//! \brief Calculate the current FPS and the current MS
	void Update()
	{
		// Moving average, 10% toward each new frame time, e.g. 0.016 + (0.033 - 0.016) * 0.1 =
		// 0.0177 s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	//! \brief Draw the OnGUI
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		// Text height is 2% of the screen, e.g. 20 px on a 1000 px tall screen.
		style.fontSize = h * 2 / 100;
		style.normal.textColor = color;
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
