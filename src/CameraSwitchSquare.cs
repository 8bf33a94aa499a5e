/*
 * Toggles a set of cameras through a switch that players and enemies both use. Player entry while
 * active registers this square as the current disruptor and the square's enemy action, then asks
 * the input manager to disrupt. An enemy on the square starts using the disruptor and unregisters
 * it at once. DoFinalEnemyAction calls SwitchCamera, which flips the disrupted state and the
 * switch colour, switches the board's cameras off or on and disrupts each listed camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraSwitchSquare : SquareElement
{

    /// <summary>
    /// Only entries whose enemyType is Camera are toggled; any other entry only logs a message.
    /// </summary>
    public List<Enemy> _cameras = new List<Enemy>();
    public static CameraSwitchSquare currentCameraDisruptorSquare;
    public bool _onlyOnce = false;

    public Transform switchTransform;
    public Animation switchAnim;

    /// <summary>
    /// False means the cameras are running.
    /// </summary>
    private bool m_disrupted = false;

    public override void DoActionEnter()
    {
        if (IsActionActive)
        {
            currentCameraDisruptorSquare = this;
            parentSquare.squareEnemiesAction = this;
            InputManager.Instance.PressDisruptCamera();
            SetActionVisible(false, false);
        }
    }

    public override bool IsActionAvailable()
    {
        // Availability comes from the game manager's action pool, not from this square's state.
        return GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.DisruptCameras);
    }

    public override void DoStartEnemyAction(Enemy _enemy)
    {
        //ici l'ia joue un coup
        _enemy.StartUsingCameraDisruptor(this);
        // Cleared at once; the next player entry through DoActionEnter sets it again.
        parentSquare.squareEnemiesAction = null;
    }

    public override void DoFinalEnemyAction(Enemy _enemy)
    {
        SwitchCamera();
        // This runs after SwitchCamera has set visibility from the new state, so the action ends
        // up visible even after switching to disrupted.
        SetActionVisible(true, false);
    }

    public void SwitchCamera()
    {
        m_disrupted = !m_disrupted;

        // The second material is the indicator: black while disrupted, red while running.
        switchTransform.GetComponent<Renderer>().materials[1].SetColor("_Color", m_disrupted ? Color.black : Color.red);

        // First call: false becomes true, the action goes inactive and the cameras go off; a
        // second call restores both.
        IsActionActive = !m_disrupted;

        SetActionVisible(!m_disrupted, false);

        // Re-checked because IsActionActive has just changed.
        transform.GetComponent<ContextualActionSquare>().CheckContextualValidity();

        if (m_disrupted)
        {
            GameManager.Instance.currentBoard.TurnOffCameras(ParentSquare);
        }
        else
        {
            GameManager.Instance.currentBoard.TurnOnCameras();
        }

        foreach (Enemy enemy in _cameras)
        {
            if (enemy.enemyType == Enemy.EnemyType.Camera)
            {
                enemy.Disrupt(this, m_disrupted);
            }
            else
            {
                Debug.Log("[CameraDisrupt] The enemy must be a camera for the disruptor to work !");
            }
        }
    }

    public void PlayIASwitchAnim()
    {
        switchAnim.Play("IAUse");
    }

    public void PlayPlayerSwitchAnim()
    {
        switchAnim.Play("PlayerUse");
    }

    #region Debug

    void OnDrawGizmosSelected()
    {
        Vector3 offsetY = new Vector3(0, 0.4f, 0);
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(transform.position + offsetY, 0.05f);

        // Guards against a null list.
        if (_cameras == null)
            return;

        foreach (Enemy cam in _cameras)
        {
            if (cam != null)
            {
                Gizmos.DrawLine(transform.position + offsetY, cam.transform.position + offsetY);
                Gizmos.DrawWireSphere(cam.transform.position + offsetY, 0.05f);
            }
        }
    }

    #endregion
}
