using UnityEngine;
using UnityEngine.UI;

public class ButtonClickSoundEvent : MonoBehaviour {

    private string soundAlias = "sfx_ui_default";

    // Use this for initialization
    void Awake () {
        // only the Button component of THIS gameObject.
        Button m_Button = GetComponent<Button>();

         // Needs a Button on this same GameObject, or this line throws.
         m_Button.onClick.AddListener(OnButtonPress);
	}
	

	public void OnButtonPress()
	{
        AudioManager.Instance.PlaySound2D(soundAlias);
    }
}
