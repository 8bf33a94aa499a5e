/*
 * Shows one objective's star on the victory screen: Init dims it, and SetSuccess sets full alpha
 * when the objective is resolved and the dim alpha otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------
public class HUDVictoryStarObjective : MonoBehaviour
{
	public SVGImporter.SVGImage img_star;

    ObjectivesManager.Objective obj;
    public float starOnAlpha = 1f;
    public float starOffAlpha = 0.3f;

	int nb = 1;

	//----------
    public void Init(ObjectivesManager.Objective _obj)
    {
        obj = _obj;
        SetStarAlpha(starOffAlpha);
    }

    //----------
    public void SetSuccess()
    {
        // A null objective, such as before Init, shows as unresolved.
        if (obj != null && obj.Resolved)
        {
            SetStarAlpha(starOnAlpha);
        }
        else
        {
            SetStarAlpha(starOffAlpha);
        }
    }

    //----------
    public void SetStarAlpha(float _alpha)
    {
        Color tmpColor = img_star.color;
        tmpColor.a = _alpha;
        img_star.color = tmpColor;
    }
}
