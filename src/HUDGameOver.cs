/*
 * Shows the game-over label and starts its movement, delayed so that the move lines up with the
 * bust-to-fade and fade timings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDGameOver : MonoBehaviour
{
    public TextMeshProUGUI txt_gameover; 

    public ValueMovementVector3 gameOverLabelMove;
    public float durationBustTilFade = 2f;
    public float durationFade = 2f;
    public float durationBlackOut = 1f;

    #region mono

    // Use this for initialization
    void Start()
    {
        Hide();
    }

    #endregion

    public void Show()
    {
        Activate(true);
        // With the defaults 2 + 2 and a move duration of 1, the delay is 3 seconds.
        gameOverLabelMove._delayBetweenMoves = durationBustTilFade + durationFade - gameOverLabelMove._duration;
        gameOverLabelMove.Move();
    }

    public void Hide()
    {
        Activate(false);
    }

    public void Activate(bool active)
    {
        txt_gameover.enabled = active;
    }
}
