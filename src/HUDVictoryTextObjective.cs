/*
 * Shows one objective's text on the victory screen; Init writes it in the off colour and
 * SetSuccess switches it to the on colour once resolved.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------
public class HUDVictoryTextObjective : MonoBehaviour
{
	public TextMeshProUGUI txt_objective;

    ObjectivesManager.Objective obj;
    public Color textColorOn;
    public Color textColorOff;

    //----------
    public void Init(ObjectivesManager.Objective _obj)
    {
        obj = _obj;
        txt_objective.color = textColorOff;
        txt_objective.text = obj.GetText();
    }

    //----------
    public void SetSuccess()
    {
        // An unresolved objective leaves the colour unchanged, so SetSuccess never turns a lit
        // line back off; only Init does.
        if (obj != null)
        {
            if (obj.Resolved)
            {
                txt_objective.color = textColorOn;
            }
        }
    }
}
