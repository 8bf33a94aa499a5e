/*
 * At Start, shows either the left-hand or the right-hand layout, as OptionsManager's left-hand
 * mode says, and keeps that layout's pause button. Show and Hide toggle the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
public class HUDBase : MonoBehaviour
{
    [SerializeField]
    private GameObject leftHandParent;
    [SerializeField]
    private Button btn_pause_lh;
    [SerializeField]
    private GameObject rightHandParent;
    [SerializeField]
    private Button btn_pause_rh;
    private Button btnPause;

    private void Start()
    {
        // Exactly one of the two parents stays active.
        if (OptionsManager.Instance.LeftHandModeEnable)
        {
            leftHandParent.SetActive(true);
            rightHandParent.SetActive(false);
            btnPause = btn_pause_lh;
        }
        else
        {
            leftHandParent.SetActive(false);
            rightHandParent.SetActive(true);
            btnPause = btn_pause_rh;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
