/*
 * When something enters the square, it starts the chosen fade on the linked text, then deactivates
 * itself so it fires once. In Mode.None it only deactivates.
 */
using UnityEngine;


public class TextFadeSquare : SquareElement {

    public enum Mode
    {
        None,
        FadeIn,
        FadeOut
    }

    [Header("Text fade")]
    public TextMeshFade textFade;
    public Mode currentMode = Mode.None;

    protected override void Awake()
    {
        base.Awake();
    }
    
    public override void DoActionEnter()
    {
        switch (currentMode)
        {
            // Modes other than FadeIn and FadeOut start no fade.
            case Mode.FadeIn :
                textFade.FadeIn();
                break;
            case Mode.FadeOut :
                textFade.FadeOut();
                break;
        }
        IsActionActive = false;
    }
}
