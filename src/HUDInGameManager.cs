/*
 * Finds or loads the "InGameHUD" object and holds the sub-HUDs, routing game events to them:
 * pause, hiding, graffiti, game over, victory and the black book. PauseGame and ResumeGame keep
 * GameManager, the pause screen and the audio volume in step. They are triggered by the Cancel
 * button or by the app being sent to the background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class HUDInGameManager : MonoBehaviour
{
    private static HUDInGameManager m_instance;

    public static HUDInGameManager Instance
    {
        get
        {
            // The first access reuses a scene object named "InGameHUD" or loads the Resources
            // prefab of that name. The clone is renamed so that later lookups find it under that
            // name rather than "InGameHUD(Clone)".
            if (m_instance == null)
            {
                GameObject hudInGame = GameObject.Find("InGameHUD");
                if (hudInGame == null)
                {
                    hudInGame = Instantiate(Resources.Load("InGameHUD")) as GameObject;
                    hudInGame.name = "InGameHUD";
                }
                m_instance = hudInGame.GetComponent<HUDInGameManager>();
            }
            return m_instance;
        }
    }

    #region prop
    public HUDPause PauseHUD;
    public HUDAlertManager AlertHUD;
    public HUDActionButtons ActionButtonsHUD;
    public HUDGameOver GameOverHUD;
    public HUDVictory VictoryHUD;
    public HUDGraf GrafHUD;
    public HUDBase BaseHUD;
    public HUDNotification NotificationHUD;
    public HUDBlackBook BlackBookHUD;

    public RawImage imgTransition;
    #endregion

    #region mono

    void Awake()
    {
        // If Instance was read before Awake, m_instance is already set and is kept.
        if (m_instance == null)
        {
            m_instance = this;
        }

        //Re-activate the canvas to show the HUD
        GetComponent<Canvas>().enabled = true;

        // Hiding the black book runs HideBlackBook, which also refreshes the pause screen's
        // pastille count.
        BlackBookHUD = HUDBlackBook.GetInstance();
        BlackBookHUD.Init(false, null);
        BlackBookHUD.OnHide += HideBlackBook;
        HideImageTranstition();
    }

    // Use this for initialization
    void Start()
    {
        HideBlackBook();
    }
    #endregion

    #region HUD events

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    #endregion

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            // Cancel toggles pause in both directions.
            if (GameManager.Instance.Paused)
                ResumeGame();
            else
                PauseGame();
        }
    }




    public void ShowBlackbook()
    {
        BlackBookHUD.ShowAndCenterOnFirst(ChaptersManager.Instance.GetCurrentChapter());
    }

    public void HideBlackBook()
    {
        BlackBookHUD.Hide();
        PauseHUD.pastille.UpdateCount();
    }

    public void ShowGameOverHUD()
    {
        GameOverHUD.Show();
    }

    public void ShowVictoryHUD()
    {
        BaseHUD.Hide();
        NotificationHUD.Hide();
        VictoryHUD.Show();
    }

    // from player controller
    public void ThrowGameOver()
    {
        StartCoroutine(GameOverProcedure());
    }

    // from player controller
    IEnumerator GameOverProcedure()
    {
        // BUSTED switches the alert outline to its busted color. After durationBustTilFade
        // seconds, 2 by default, the victory HUD's retry action runs.
        AlertHUD.ChangeAlertState(HUDAlertManager.AlertState.BUSTED);

        GameOverHUD.Show();

        yield return new WaitForSeconds(GameOverHUD.durationBustTilFade);

        VictoryHUD.RetryAction();
    }

    /// <summary>
    /// The graf screen replaces the base HUD and the notifications while it is open.
    /// </summary>
    public void ShowGrafHUD(bool _askPseudo)
    {
        GrafHUD.Show(_askPseudo);
        BaseHUD.Hide();
        NotificationHUD.Hide();
    }

    public void HideHUD()
    {
        GrafHUD.Hide();
        BaseHUD.Show();
    }

    public void ShowHiddingHUD()
    {
        // Entering a hiding spot turns a lure being aimed into an obtained one, then disables the
        // lure and whistle buttons.
        if (LureManager.Instance.LureCurrentState == LureManager.LureState.TARGETING)
        {
            LureManager.Instance.LureCurrentState = LureManager.LureState.OBTAINED;
        }
        ActionButtonsHUD.DeactivateLureButton();
        ActionButtonsHUD.DeactivateWhistleButton();
        AlertHUD.ChangeAlertState(HUDAlertManager.AlertState.HIDDEN);
    }

    public void HideHiddingHUD()
    {
        // Leaving restores only the lure button, and only when a lure is held.
        if (LureManager.Instance.LureCurrentState == LureManager.LureState.OBTAINED)
        {
            ActionButtonsHUD.ActivateLureButton();
        }
        AlertHUD.ChangeAlertState(HUDAlertManager.AlertState.NORMAL);
    }

    private void OnApplicationPause(bool _pause)
    {
        Debug.Log("OnApplicationPause : " + _pause);
        // Pauses only when the game is running and not over; coming back to the app leaves the
        // game paused.
        if(_pause)
        {
            if(GameManager.Instance.Paused == false && GameManager.Instance.GameEnd == false)
            {
                PauseGame();
            }
        }
    }

    public void PauseGame()
    {
        GameManager.Instance.PauseGame();
        PauseHUD.Show();
        VandalsAudioManager.Instance.PauseGameVolume();
    }

    public void ResumeGame()
    {
        GameManager.Instance.ResumeGame();
        PauseHUD.Hide();
        VandalsAudioManager.Instance.ResumeGameVolume();
    }

    /// <summary>
    /// Called at the end of the graf screen's hide sequence; unlike HideHUD, it brings back the
    /// action buttons rather than the base HUD.
    /// </summary>
    public void HideGrafHUD()
    {
        GrafHUD.Hide();
        ActionButtonsHUD.Show();
    }

    /// <summary>
    /// Raycasts every UI element under Input.mousePosition and returns true on the first hit that
    /// is not on the UINoTouch layer; no hit, or hits only on that layer, give false.
    /// </summary>
    public bool IsPositionOverUIObject(Vector3 _position)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        foreach (RaycastResult raycastResult in results)
        {
            int noTouchableLayer = LayerMask.NameToLayer("UINoTouch");
            if (raycastResult.gameObject.layer != noTouchableLayer)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowImageTransition(Texture2D _texture)
    {
        imgTransition.texture = _texture;
        // The texture is swapped at once, but the image is enabled only after the current frame
        // ends, and only if it was hidden.
        if(!imgTransition.enabled)
            StartCoroutine(WaitAndShowTransitionImage());
    }

    IEnumerator WaitAndShowTransitionImage()
    {
        // wait that the unity 2 end frame to enable
        yield return new WaitForEndOfFrame();

        imgTransition.enabled = true;
    }

    public void HideImageTranstition()
    {
        imgTransition.enabled = false;
    }

}
