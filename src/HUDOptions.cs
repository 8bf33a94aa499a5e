/*
 * Drives an options screen: it reads the current settings from the options, language and
 * graphics-quality singletons into its labels and sliders, and writes user changes back to them.
 * Init fills every control. It runs on Show, and also whenever the options manager raises
 * OnEndLoad, but that event is subscribed only while this object is enabled. Toggle and cycle
 * buttons flip or rotate the stored value, refresh the label and play a UI sound, and BtnClose
 * saves the options before returning to the chapter hub. A polling coroutine recolors the
 * social-platform texts by login state, and an orientation callback moves the panels between a
 * landscape and a portrait layout.
 */
using System;
using System.Collections;

using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HUDOptions : MonoBehaviour
{
	private OptionsManager optionManager;
	private LanguageManager languageManager;
	private GraphicQualityManager graphicsManager;
	private SocialManager socialManager;

	[Header("Start selection"), SerializeField]
	private GameObject statSelectedGO;

	[Header("Music volume")]
	public TextMeshProUGUI musicVolumeValue;
	public Slider musicVolumeSlider;

	[Header("Fx volume")]
	public TextMeshProUGUI fxVolumeValue;
	public Slider fxVolumeSlider;

	[Header("Brightness")]
	public TextMeshProUGUI brightnessValue;
	public Slider brightnessSlider;

	[Header("Language")]
	public TextMeshProUGUI languageValue;

	[Header("Graphics")]
	public TextMeshProUGUI graphicsValue;

	[Header("Post effects")]
	public TextMeshProUGUI postEffectsValue;

	[Header("Left-handed")]
	public TextMeshProUGUI leftHandedValue;

	[Header("Pseudo")]
	public TMP_InputField pseudoValue;

	[Header("Version")]
	public TextMeshProUGUI txt_version;

	[Header("iCloud")]
	public SVGImporter.SVGImage img_iCloud;
	public SVGImporter.SVGAsset asset_icloudEnable;
	public SVGImporter.SVGAsset asset_icloudDisable;

	[Header("RectTransform"), SerializeField]
	private RectTransform titleRect;

	[SerializeField]
	private RectTransform leftPanelRect;

	[SerializeField]
	private RectTransform rightPanelRect;

	[SerializeField]
	private RectTransform pseudoPanelRect;

	[SerializeField]
	private RectTransform bottomPanelRect;

	[Header("Btns")]
	public GameObject btnGameCenter;
	public TextMeshProUGUI txtGameCenter;
	public GameObject btnGooglePlayGames;
	public TextMeshProUGUI txtGooglePlayGames;
	public GameObject btnSteam;
	public GameObject btniCloud;
	public GameObject btnNoter;

	public Color txtOnColor;
	public Color txtOffColor;

	private DeviceOrientationManager deviceOrientationManager;
	private Coroutine gcStateCoroutine;

	/// <summary>
	/// The singletons are cached in Awake so they are already set when OnEnable subscribes to
	/// optionManager's event.
	/// </summary>
	private void Awake()
	{
		optionManager = OptionsManager.Instance;
		languageManager = LanguageManager.Instance;
		graphicsManager = GraphicQualityManager.Instance;
		socialManager = SocialManager.GetInstance();
	}

	private void Start()
	{
		txt_version.text = "v " + Application.version;
		// The social texts start in the off color until the poll or Show reports a login.
		OnAuthDone(false);
	}

	private void OnEnable()
	{
		// This subscription is paired with the unsubscribe in OnDisable, so an options reload
		// refreshes the controls only while the screen is active.
		optionManager.OnEndLoad += Init;
		deviceOrientationManager = DeviceOrientationManager.GetInstance();
		deviceOrientationManager.Register(UpdateOrientation);
		// A new poll starts on each enable; Unity stops a MonoBehaviour's coroutines when its
		// GameObject is deactivated, as Hide does.
		gcStateCoroutine = StartCoroutine(UpdateGameCenterState());
	}

	private void OnDisable()
	{
		optionManager.OnEndLoad -= Init;
		deviceOrientationManager.Unregister(UpdateOrientation);
	}

	public void Show()
	{
		// Activating first runs OnEnable, which sets up the subscription and the poll, before Init
		// fills the controls.
		gameObject.SetActive(true);
		Init();

		EventSystem.current.SetSelectedGameObject(statSelectedGO);

		// Every platform button is hidden first, and then only the Google Play Games button and
		// btnNoter are shown again, so the Game Center, Steam and iCloud buttons stay hidden.
		btnGameCenter.SetActive(false);
		btnGooglePlayGames.SetActive(false);
		btnSteam.SetActive(false);
		btniCloud.SetActive(false);
		btnNoter.SetActive(false);

		btnGooglePlayGames.SetActive(true);
		// The texts are colored right away so they match the login state without waiting for the
		// first 0.1 s poll tick.
		OnAuthDone(socialManager.Authenticated);

		btnNoter.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		// The "Cancel" button closes the screen the same way as the close button, so each press
		// also saves the options.
		if (Input.GetButtonDown("Cancel"))
		{
			BtnClose();
		}
	}

	private IEnumerator UpdateGameCenterState()
	{
		// This polls every 0.1 s instead of reacting to an event, and it recolors the texts on
		// each tick for as long as the coroutine runs.
		while (true)
		{
			yield return new WaitForSeconds(.1f);
			OnAuthDone(socialManager.Authenticated);
		}
	}

	/// <summary>
	/// BUTTONS
	/// </summary>

	public void BtnClose()
	{
		// Saving happens before leaving so that the changes made on this screen are persisted.
		optionManager.Save();
		HUDMainMenu.instance.ShowHUDChapterHUBZoomOut();

		AudioManager.Instance.PlaySound2D("sfx_ui_whoosh_out");
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	/// <summary>
	/// Stored values are pushed through the Force methods, which update only the display and never
	/// write back to the managers.
	/// </summary>
	private void Init()
	{
		ForceMusicVolumeSliderValue(optionManager.MusicVolume);
		ForceFxVolumeSliderValue(optionManager.FxVolume);
		ForceBrightnessSliderValue(optionManager.Brightness);
		ForceLanguageValue(languageManager.CurrentLanguage);
		ForceGraphicsValue(graphicsManager.CurrentQuality);
		ForcePostEffectsValue(optionManager.PostEffectsEnable);
		ForceLeftHandedValue(optionManager.LeftHandModeEnable);
		ForceiCloudEnableValue(optionManager.ICloudEnable);
		pseudoValue.text = OptionsManager.Instance.Pseudo;
	}

	public void ForceMusicVolumeSliderValue(float _value)
	{
		// The "0.0" format shows one decimal, so a stored 0.66 displays as "0.7" while the slider
		// keeps 0.66.
		musicVolumeValue.text = _value.ToString("0.0");
		musicVolumeSlider.value = _value;
	}

	public void MusicVolumeSliderChange()
	{
		// Only the label is rounded; the options manager receives the slider's exact value.
		musicVolumeValue.text = musicVolumeSlider.value.ToString("0.0");
		optionManager.MusicVolume = musicVolumeSlider.value;
	}

	public void ForceFxVolumeSliderValue(float _value)
	{
		fxVolumeValue.text = _value.ToString("0.0");
		fxVolumeSlider.value = _value;
	}

	public void FxVolumeSliderChange()
	{
		fxVolumeValue.text = fxVolumeSlider.value.ToString("0.0");
		optionManager.FxVolume = fxVolumeSlider.value;
	}

	public void ForceBrightnessSliderValue(float _value)
	{
		brightnessValue.text = _value.ToString("0.0");
		brightnessSlider.value = _value;
	}

	public void BrightnessSliderChange()
	{
		brightnessValue.text = brightnessSlider.value.ToString("0.0");
		optionManager.Brightness = brightnessSlider.value;
	}

	public void ForceLanguageValue(string _value)
	{
		// The language identifier itself is used as the localization key, and the result is
		// upper-cased.
		languageValue.text = languageManager.Get(_value).ToUpper();
	}

	public void LanguageChange(string _language)
	{
		languageManager.SetLanguage(_language);
		languageValue.text = languageManager.Get(_language).ToUpper();

		// These labels come from localized strings, so they are re-rendered in the new language;
		// the numeric slider labels need no refresh.
		ForceLeftHandedValue(optionManager.LeftHandModeEnable);
		ForceGraphicsValue(graphicsManager.CurrentQuality);
		ForcePostEffectsValue(optionManager.PostEffectsEnable);
	}

	public void NextLanguage()
	{
		// The language manager decides which language comes next, since this class holds no list
		// of languages.
		string language = languageManager.GetNextLanguage();
		LanguageChange(language);
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void PreviousLanguage()
	{
		string language = languageManager.GetPreviousLanguage();
		LanguageChange(language);
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void ForceGraphicsValue(GraphicQualityManager.GraphicQuality _quality)
	{
		// The enum member name, such as "High", is the localization key for the label.
		graphicsValue.text = languageManager.Get(_quality.ToString()).ToUpper();
	}

	public void GraphicsChange(GraphicQualityManager.GraphicQuality _quality)
	{
		graphicsValue.text = languageManager.Get(_quality.ToString()).ToUpper();
		graphicsManager.SetQuality(_quality);
	}

	public void NextGraphics()
	{
		// Cycles Low, then Medium, then High, then back to Low; any quality other than High or
		// Medium is treated as Low and moves to Medium.
		if (graphicsManager.CurrentQuality == GraphicQualityManager.GraphicQuality.High)
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.Low);
		}
		else if (graphicsManager.CurrentQuality == GraphicQualityManager.GraphicQuality.Medium)
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.High);
		}
		else
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.Medium);
		}
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void PreviousGraphics()
	{
		// Cycles in reverse: High to Medium, Medium to Low, and any other value wraps to High.
		if (graphicsManager.CurrentQuality == GraphicQualityManager.GraphicQuality.High)
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.Medium);
		}
		else if (graphicsManager.CurrentQuality == GraphicQualityManager.GraphicQuality.Medium)
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.Low);
		}
		else
		{
			GraphicsChange(GraphicQualityManager.GraphicQuality.High);
		}
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void ForcePostEffectsValue(bool _value)
	{
		// bool.ToString gives "True" or "False", and those strings are the localization keys.
		postEffectsValue.text = languageManager.Get(_value.ToString()).ToUpper();
	}

	public void PostEffectsChange(bool _value)
	{
		postEffectsValue.text = languageManager.Get(_value.ToString()).ToUpper();
		optionManager.PostEffectsEnable = _value;
	}

	public void ChangePostEffectsValue()
	{
		// The toggle reads the stored value rather than the label, so the next state always
		// follows what the options manager holds.
		PostEffectsChange(!optionManager.PostEffectsEnable);
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void ForceLeftHandedValue(bool _value)
	{
		leftHandedValue.text = GetHandText(_value).ToUpper();
	}

	public void LeftHandedChange(bool _value)
	{
		leftHandedValue.text = GetHandText(_value).ToUpper();
		optionManager.LeftHandModeEnable = _value;
	}

	private string GetHandText(bool _value)
	{
		return (_value) ? languageManager.Get("leftHanded") : languageManager.Get("rightHanded");
	}

	public void ChangeLeftHandedValue()
	{
		LeftHandedChange(!optionManager.LeftHandModeEnable);
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void OnPseudoValueChange(string _value)
	{
		// Every digit and hyphen is removed, so "Ace-42x" becomes "Acex"; the cleaned text is
		// written back to the field and to the options.
		_value = System.Text.RegularExpressions.Regex.Replace(_value, @"[\d-]", string.Empty);
		pseudoValue.text = _value;
		optionManager.Pseudo = _value;
	}

	public void ForceiCloudEnableValue(bool _value)
	{
		// This option has no text label; its state is shown only by swapping between the two SVG
		// assets.
		img_iCloud.vectorGraphics = (_value) ? asset_icloudEnable : asset_icloudDisable;
	}

	public void iCloudEnableChange(bool _value)
	{
		img_iCloud.vectorGraphics = (_value) ? asset_icloudEnable : asset_icloudDisable;
		optionManager.ICloudEnable = _value;
	}

	public void ChangeiCloudEnableValue()
	{
		iCloudEnableChange(!optionManager.ICloudEnable);
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void BtnTestGraphics()
	{
		SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetGraphicPerfSceneName());
	}

	public void BtnGameCenter()
	{
		// When the player is not signed in, a press starts authentication instead, and the poll
		// recolors the texts once Authenticated turns true.
		if (socialManager.Authenticated)
		{
			socialManager.ShowAchievementsUI();
		}
		else
		{
			socialManager.Authenticate(true);
		}
	}

	private void OnAuthDone(bool _isLogged)
	{
		if (_isLogged)
		{
			txtGameCenter.color = txtOnColor;
			txtGooglePlayGames.color = txtOnColor;
		}
		else
		{
			txtGameCenter.color = txtOffColor;
			txtGooglePlayGames.color = txtOffColor;
		}
	}

	public void BtniCloud()
	{
		Debug.Log("BtniCloud");
	}

	public void BtnRate()
	{
		Debug.Log("Rate");

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.Dalledor.vandalsGame");
	}

	public void BtnCredits()
	{
		Debug.Log("Credits");

		HUDMainMenu.instance.ShowCreditsZoomIn();
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void BtnReset()
	{
		// ResetSave is passed to the popup as its callback, and nothing is erased in this method.
		HUDMainMenu.instance.ShowPopup(languageManager.Get("Warning").ToUpper(), languageManager.Get("ResetProgress").ToUpper(), ResetSave, null);
		AudioManager.Instance.PlaySound2D("ui_reset_start");
	}

	private void ResetSave()
	{
		// Order matters here: all PlayerPrefs are wiped first, then the in-memory managers are
		// reset, and the options are reloaded from the emptied prefs and saved again.
		AudioManager.Instance.PlaySound2D("ui_reset_end");

		PlayerPrefs.DeleteAll();

		ChaptersManager.Instance.Reset();
		BlackBookManager.Instance.Reset();
		optionManager.Reset();

		optionManager.Load();
		optionManager.Save();
		// After the named save game is written, FirstLoad is set and the main scene is loaded
		// fresh.
		SaveManager.Instance.Save("vandalsSavegame");

		HUDMainMenu.FirstLoad = true;

		SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetMainSceneName());
	}

	private void UpdateOrientation(DeviceOrientation _orientation)
	{
		Debug.Log("[HUDOptions] UpdateOrientation : " + _orientation);

		// The landscape positions are the defaults. Only the two portrait orientations replace
		// them, so face up, face down and unknown orientations keep the landscape layout.
		Vector2 titlePos = new Vector2(0f, -30f);
		Vector2 leftPanelPos = new Vector2(-240f, 76f);
		Vector2 rightPanelPos = new Vector2(240f, 76f);
		Vector2 pseudoPanelPos = new Vector2(0f, -141f);
		Vector2 bottomPanelPos = new Vector2(0, 40f);

		if (_orientation == DeviceOrientation.PortraitUpsideDown || _orientation == DeviceOrientation.Portrait)
		{
			titlePos = new Vector2(0f, -70f);
			// In portrait both side panels move to x = 0 and are stacked vertically at y 230 and y
			// -55.
			leftPanelPos = new Vector2(0f, 230f);
			rightPanelPos = new Vector2(0f, -55f);
			pseudoPanelPos = new Vector2(0, -260f);
			bottomPanelPos = new Vector2(0f, 130f);
		}

		titleRect.anchoredPosition = titlePos;
		leftPanelRect.anchoredPosition = leftPanelPos;
		rightPanelRect.anchoredPosition = rightPanelPos;
		pseudoPanelRect.anchoredPosition = pseudoPanelPos;
		bottomPanelRect.anchoredPosition = bottomPanelPos;
	}
}
