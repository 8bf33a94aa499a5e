/*
 * Shows the unread count from BlackBookManager on a badge and hides the badge's whole GameObject
 * while that count is zero.
 */
using UnityEngine;
using SVGImporter;

public class HUD_PastilleReadCount : MonoBehaviour {

    public SVGImage img_pastille;
    public TMPro.TextMeshProUGUI txt_NotReadCount;
	
	void Start()
	{
        UpdateCount();
	}

    public void UpdateCount()
    {
		int cnt = BlackBookManager.Instance.GetNotReadCount();
        txt_NotReadCount.text = cnt.ToString();

        // Start runs only once, so after hiding, the badge reappears only through an outside
        // UpdateCount call.
        if(cnt == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
	
}
