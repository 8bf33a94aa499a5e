/*
 * Shows the emote icon over an enemy and plays the sounds that go with it. Awake creates an
 * optional sleeping particle effect, registers this component with the HUD and reads the enemy's
 * visual. Each Show method skips repeats of the current state, may play a 3D sound picked by enemy
 * type and visual, then has the HUD emote show its texture. HideFeedback resets the state, hides
 * the emote and, for cameras, stops the alarm loop.
 */
using UnityEngine;

public class OverHeadFeedback : MonoBehaviour
{
	[Header("Materials")]
    public Texture imgArrest;
    public Texture imgSearch;
    public Texture imgAlert;
    public Texture imgGoBack;
    public Texture imgTurnRight;
    public Texture imgTurnLeft;
    /// <summary>
    /// Last feedback shown; each Show method compares against it, so repeated calls with the same
    /// state neither replay sounds nor reshow the icon.
    /// </summary>
    private FeedbackState m_state;
	
	public Vector3 feedbackOffset;

	// To know which "alerted" sound to play
	private Enemy.EnemyVisual m_enemyVisual;

	[Header("Fxs")]
	public ParticleSystem prefabFxSleeping;
	/// <summary>
	/// Created only when a prefab is assigned; ShowFxSleeping and HideFxSleeping test the prefab
	/// field, not this instance, to decide whether it exists.
	/// </summary>
	ParticleSystem fxSleeping;

	enum FeedbackState
	{
        HIDDEN,
        SEARCH,
		ALERT,
		GOBACK,
		ARREST,
		TURNLEFT,
		TURNRIGHT
    }
    
    void Awake()
    {
		if(prefabFxSleeping != null)
		{		
			fxSleeping = Instantiate(prefabFxSleeping, transform);
			fxSleeping.transform.localPosition = new Vector3(0, 0.67f, 0);
		}

        m_state = FeedbackState.HIDDEN;

		// Registration must happen here because every Show and Hide method looks the emote up
		// again by this component.
		HUDInGameManager.Instance.ActionButtonsHUD.AddFoeEmote(this).Offset = feedbackOffset;

		// Requires an Enemy component on the same GameObject; the visual read here later picks the
		// male or female voice.
		m_enemyVisual = GetComponent<Enemy>().enemyVisual;
    }

    public void ShowArrestFeedback(Enemy.EnemyType type)
    {
        if (m_state == FeedbackState.ARREST)
            return;

		// Only base guards have an arrest sound; other types show the icon silently.
		if (type == Enemy.EnemyType.BaseGuard)
		{
			// Distracted, security and static guards use the male voice; visuals not listed play no sound.
			if (m_enemyVisual == Enemy.EnemyVisual.Distracted || m_enemyVisual == Enemy.EnemyVisual.SecurityGuard || m_enemyVisual == Enemy.EnemyVisual.Static)
			{
				AudioManager.Instance.PlaySound3D("guard_male_arrest", transform.position);
			}
			else if (m_enemyVisual == Enemy.EnemyVisual.Sentinel || m_enemyVisual == Enemy.EnemyVisual.Patrol)
			{
				AudioManager.Instance.PlaySound3D("guard_female_arrest", transform.position);
			}
		}

        m_state = FeedbackState.ARREST;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgArrest);
    }

    public void ShowSearchFeedback(Enemy.EnemyType type)
    {
        if (m_state == FeedbackState.SEARCH)
            return;

		// Only dogs make a sound when searching; going from SEARCH to ALERT plays dog_alerted a
		// second time because the state differs.
		switch (type) 
		{
		case Enemy.EnemyType.Dog:
			AudioManager.Instance.PlaySound3D("dog_alerted", transform.position);
			break;
		}

        m_state = FeedbackState.SEARCH;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgSearch);
    }

	public void ShowAlertFeedback(Enemy.EnemyType type)
	{
        if (m_state == FeedbackState.ALERT)
            return;

		switch (type)
		{
			case Enemy.EnemyType.Camera:
				AudioManager.Instance.PlaySound3D("camera_alarm_start", transform.position);
				// The loop is tied to this GameObject so HideFeedback can stop it with
				// StopOwnedSounds.
				AudioManager.Instance.PlaySound3D("camera_alarm_loop", transform.position, true, -1f, gameObject);
			break;

			case Enemy.EnemyType.Dog:
				AudioManager.Instance.PlaySound3D("dog_alerted", transform.position);		
			break;

			case Enemy.EnemyType.BaseGuard:
			{
				if(m_enemyVisual == Enemy.EnemyVisual.Distracted || m_enemyVisual== Enemy.EnemyVisual.SecurityGuard || m_enemyVisual == Enemy.EnemyVisual.Static)
				{		
					AudioManager.Instance.PlaySound3D("guard_male_alerted", transform.position);	
				}
				else if (m_enemyVisual == Enemy.EnemyVisual.Sentinel
					     || m_enemyVisual == Enemy.EnemyVisual.Patrol)
				{
					AudioManager.Instance.PlaySound3D("guard_female_alerted", transform.position);
				}
			}
			break;
		}

        m_state = FeedbackState.ALERT;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgAlert);
	}

	public void ShowGoBackFeedback()
	{
        if (m_state == FeedbackState.GOBACK)
            return;

        m_state = FeedbackState.GOBACK;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgGoBack);
    }

	public void ShowTurnLeftFeedback()
	{
        if (m_state == FeedbackState.TURNLEFT)
            return;

        m_state = FeedbackState.TURNLEFT;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgTurnLeft);
    }    

	public void ShowTurnRightFeedback()
	{
        if (m_state == FeedbackState.TURNRIGHT)
            return;

        m_state = FeedbackState.TURNRIGHT;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).ShowEmote(imgTurnRight);
    }         

	public void HideFeedback(Enemy.EnemyType type)
	{
		if(type == Enemy.EnemyType.Camera)
			AudioManager.Instance.StopOwnedSounds(this.gameObject);

        // Resetting to HIDDEN lets any Show method, including the one shown last, run again in
        // full.
        m_state = FeedbackState.HIDDEN;

		HUDInGameManager.Instance.ActionButtonsHUD.GetEmoteFromEnemy(this).HideEmote();
    }

	public void ShowFxSleeping()
	{
		if(prefabFxSleeping != null)
		{
			fxSleeping.gameObject.SetActive(true);
		}
	}

	public void HideFxSleeping()
	{
		if(prefabFxSleeping != null)
		{
			// Clear drops particles already emitted so they do not reappear when the effect is
			// next activated.
			fxSleeping.Clear();
			fxSleeping.gameObject.SetActive(false);
		}
	}
}
