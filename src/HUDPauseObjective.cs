/*
 * Shows one objective row in the pause menu. Init stores the objective, writes its text in the off
 * colour and dims the star, and SetSuccess switches both to the on look once the objective is
 * resolved.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------
public class HUDPauseObjective : MonoBehaviour
{
	public TextMeshProUGUI txt_objective;
    public SVGImporter.SVGImage img_star;

    ObjectivesManager.Objective obj;
    public Color textColorOn;
    public Color textColorOff;
    public float starOnAlpha = 1f;
    public float starOffAlpha = 0.3f;

    //----------
    public void Init(ObjectivesManager.Objective _obj)
    {
        obj = _obj;
        SetStarAlpha(starOffAlpha);
        txt_objective.color = textColorOff;
        txt_objective.text = obj.GetText();
    }

    //----------
    public void SetSuccess()
    {
        // A null or unresolved objective only resets the star, so the text keeps the colour Init
        // gave it and Init must run first.
        if (obj != null && obj.Resolved)
        {
            SetStarAlpha(starOnAlpha);
            txt_objective.color = textColorOn;
        }
        else
        {
            SetStarAlpha(starOffAlpha);
        }
    }

    //----------
    public void SetStarAlpha(float _alpha)
    {
        // Color is a struct, so the alpha is changed on a copy that is then assigned back.
        Color tmpColor = img_star.color;
        tmpColor.a = _alpha;
        img_star.color = tmpColor;
    }
    
}
