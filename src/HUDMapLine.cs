/*
 * Places a connector line between two map buttons. Init reparents the line beside the start
 * button, draws it behind its siblings and picks the secret or normal graphic. SetColor tints it.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class HUDMapLine : MonoBehaviour
{
    public enum LineType { StraightHor, StraightUp, StraightDown, CurveHorToUp, CurveHorToDown, CurveUpToHor, CurveDownToHor };
    public LineType _type;
    public SVGImage img_line;
    public RectTransform finalPos;

    public SVGAsset normalLine, specialLine;

    public void Init(RectTransform _startBtn, RectTransform _nextBtn, bool _isSecret)
    {
        transform.SetParent(_startBtn.transform.parent);
        transform.localScale = Vector3.one;
        transform.SetAsFirstSibling();

        GetComponent<RectTransform>().position = _startBtn.position;
        // This moves the next button, not the line, so the line's end anchor sets where that
        // button sits.
        _nextBtn.position = finalPos.position;

        if (_isSecret)
        {
            img_line.vectorGraphics = specialLine;
        }
        else
        {
            img_line.vectorGraphics = normalLine;
        }
    }

    public void SetColor(Color _color)
    {
        img_line.color = _color;
    }
}
