/*
 * Builds two scenes in code: the main menu and the level designers' level list. Each Build method
 * makes a SceneBuilder, creates GameObjects through builder.UI and builder.Obj, adds components
 * through builder.Add with named field values, and calls builder.Activate as its last step. For
 * the menu, every screen is built as a child of the menu canvas by its own Build helper. The
 * helper returns the screen's component, and BuildMainMenu then hands each one to HUDMainMenu by
 * field name. Label and TextButton create every text, and they add a TextLocalize only when a key
 * is given.
 */
using System;
using System.Collections.Generic;
using TMPro;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The main menu scene ("01_MainMenu") and the level list scene ("LevelList"), built the way the
/// game's scene files hold them: the menu canvas with HUDMainMenu and every screen its fields name,
/// the canvas the black book is put under, the camera and the event system (the loading screen
/// is SceneLoader's, kept across scenes).
/// </summary>
public static partial class GameScenes
{
    /// <summary>
    /// Public scene name of the level designers' list that BuildLevelList builds.
    /// </summary>
    public const string LevelListSceneName = "LevelList";

    #region Main menu
    /// <summary>
    /// The menu is built in a fixed order: camera, black book canvas, menu canvas, screens, then
    /// the HUDMainMenu fields. The field assignments need every screen to exist, and
    /// builder.Activate runs only after all of them.
    /// </summary>
    private static void BuildMainMenu()
    {
        SceneBuilder builder = new SceneBuilder();

        // The camera plays the intro; its end calls HUDMainMenu.EndAnimation through AnimEventCallback.
        Camera camera = AddCameraAndEvents(builder, new Vector3(0f, 10f, -10f), new Vector3(30f, 0f, 0f));
        // This animator is also stored in HUDMainMenu as cameraAnimator, so the menu can drive the
        // same camera that plays the intro.
        Animator cameraAnimator = builder.Add<Animator>(camera.gameObject);
        cameraAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/MainMenuCamera");
        // Only the method name is set here; the object the callback calls is set further down,
        // once the menu canvas exists.
        AnimEventCallback introEnd = builder.Add<AnimEventCallback>(camera.gameObject, ("functionToCall", "EndAnimation"));
        // The spray effect is parented to the camera so it follows the camera's animated moves;
        // HUDMainMenu gets it as transitionSpray.
        SprayTransition spray = builder.Obj("SprayTransition", camera.transform).AddComponent<SprayTransition>();

        // The black book is loaded from Resources and put under the object with this tag.
        GameObject blackBookCanvas = builder.UI("Canvas_BlackBook", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        // The tag is the only link between this canvas and the black book, so the string must stay
        // exactly "BlackBookCanvas".
        blackBookCanvas.tag = "BlackBookCanvas";
        // The black book's pictures are shared through it.
        builder.Add<ShareManager>(builder.Obj("ShareManager"));

        GameObject menuObject = builder.UI("Canvas_MainMenu", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(Animator));
        // All menu sizes below are in these 1920 x 1080 reference units; for example, the chapter
        // scroll view is exactly one reference width wide.
        menuObject.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        // The first transition ends on the chapter hub (an event of its animation).
        menuObject.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/MainMenu");
        HUDMainMenu menu = builder.Add<HUDMainMenu>(menuObject);
        // The target is the canvas GameObject that carries HUDMainMenu. This can only be set now
        // because that object is created after the callback component.
        SceneBuilder.Set(introEnd, "objectToCall", menuObject);
        Transform root = menuObject.transform;

        // Sibling order follows call order: the start screen is the first child of the canvas and
        // each later screen is drawn over the earlier ones.
        HUDStartScreen startScreen = BuildStartScreen(builder, root, menu, out GameObject startTitle, out TextMeshUIFade tapToStart);
        HUDChapterHUB chapterHub = BuildChapterHub(builder, root);
        HUDLevelHUB levelHub = BuildLevelHub(builder, root);
        HUDOptions options = BuildOptions(builder, root);
        HUDCredits credits = BuildCredits(builder, root);
        HUDPopup popup = BuildPopup(builder, root);
        // GlobalAlpha is created after every screen, so it is the canvas's last child and Unity UI
        // draws it on top of all of them.
        Image globalAlpha = builder.UI("GlobalAlpha", root, typeof(Image)).GetComponent<Image>();
        // Color.black is fully opaque, so this image hides the whole menu canvas until its colour
        // is changed.
        globalAlpha.color = Color.black;

        // SceneBuilder.Set assigns by field name, so each string must match a field of HUDMainMenu
        // exactly; renaming a field there means changing the string here.
        SceneBuilder.Set(menu, "startScreenHUD", startScreen);
        SceneBuilder.Set(menu, "hubChapterHUD", chapterHub);
        SceneBuilder.Set(menu, "hubLevelHUD", levelHub);
        SceneBuilder.Set(menu, "optionsHUD", options);
        SceneBuilder.Set(menu, "creditsHUD", credits);
        SceneBuilder.Set(menu, "popupHUD", popup);
        SceneBuilder.Set(menu, "cameraAnimator", cameraAnimator);
        SceneBuilder.Set(menu, "transitionSpray", spray);
        SceneBuilder.Set(menu, "prefStartTitle", startTitle);
        SceneBuilder.Set(menu, "tapToStart", tapToStart);
        SceneBuilder.Set(menu, "img_GlobalAlpha", globalAlpha);

        // Runs only after every reference above is in place.
        builder.Activate();
    }

    /// <summary>
    /// The title screen: a full-screen button, the title and the "tap" text.
    /// </summary>
    private static HUDStartScreen BuildStartScreen(SceneBuilder _builder, Transform _root, HUDMainMenu _menu, out GameObject _title, out TextMeshUIFade _tapToStart)
    {
        // The whole start screen is one button, and a tap on it goes to the menu's
        // TouchStartScreen, not to HUDStartScreen.
        GameObject screen = _builder.UI("HUDStartScreen", _root, typeof(Image), typeof(Button));
        screen.GetComponent<Button>().onClick.AddListener(_menu.TouchStartScreen);
        HUDStartScreen startScreen = _builder.Add<HUDStartScreen>(screen);

        // The title object groups the logo and the tap text; it is returned through _title so the
        // menu receives it as prefStartTitle.
        _title = _builder.UI("StartTitle", screen.transform);
        _builder.UI("Logo", _title.transform, typeof(SVGImage));
        TextMeshProUGUI tap = Label(_builder, "TapToStart", _title.transform, "Play", true);
        // The fade sits on the tap text itself and is handed back so HUDMainMenu gets it as
        // tapToStart.
        _tapToStart = _builder.Add<TextMeshUIFade>(tap.gameObject);
        return startScreen;
    }

    /// <summary>
    /// The chapter carousel: a scroll view whose grid gets one card per chapter, the pagination,
    /// the options and quit buttons.
    /// </summary>
    private static HUDChapterHUB BuildChapterHub(SceneBuilder _builder, Transform _root)
    {
        GameObject hubObject = _builder.UI("HUDChapterHUB", _root);

        GameObject scrollView = _builder.UI("ScrollView", hubObject.transform, typeof(ScrollRect));
        // The view is 1920 wide and each card cell is 480 wide, so four cards fit across it: 1920
        // / 480 = 4.
        scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 800f);
        GameObject grid = _builder.UI("Grid", scrollView.transform, typeof(GridLayoutGroup), typeof(ContentSizeFitter), typeof(ContentSizeHelper));
        GridLayoutGroup gridLayout = grid.GetComponent<GridLayoutGroup>();
        gridLayout.cellSize = new Vector2(480f, 640f);
        // With PreferredSize the grid widens as chapter cards are added. The 1920 x 640 size set
        // next is only its starting size.
        grid.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 640f);
        GameObject pagination = _builder.UI("Pagination", hubObject.transform, typeof(HorizontalLayoutGroup));

        // leftInvisibleElements counts the grid children before the first real card. If the
        // leading spacer changes, this count must change with it.
        HUDScrollSnap scrollSnap = _builder.Add<HUDScrollSnap>(scrollView,
            ("scrollRect", scrollView.GetComponent<ScrollRect>()),
            ("scrollRectTransform", scrollView.GetComponent<RectTransform>()),
            ("container", grid.GetComponent<RectTransform>()),
            ("containerGrid", gridLayout),
            ("paginationParent", pagination.transform),
            // The leading spacer has no pagination toggle.
            ("leftInvisibleElements", 1),
            ("interactionMode", HUDScrollSnap.InteractionMode.Swap));
        // The ScrollRect moves the grid; HUDScrollSnap also receives the same grid as container,
        // and the two must stay the same object.
        scrollView.GetComponent<ScrollRect>().content = grid.GetComponent<RectTransform>();

        Button options = TextButton(_builder, "BtnOptions", hubObject.transform, "Options");
        Button quit = TextButton(_builder, "BtnQuit", hubObject.transform, "Quit");

        // The three chapter card prefabs and the pagination toggle are loaded from Resources by
        // path. Resources.Load returns null when a path does not exist.
        HUDChapterHUB hub = _builder.Add<HUDChapterHUB>(hubObject,
            ("scrollSnap", scrollSnap),
            ("chaptersGrid", gridLayout),
            ("chapterHubPrefab", Resources.Load<HUDChapterElement>("Menu/HUDChapterElement")),
            ("blackbookPrefab", Resources.Load<HUDChapterElement>("Menu/HUDChapterElement_BlackBook")),
            ("demoPrefab", Resources.Load<HUDChapterElement>("Menu/HUDChapterElement_Demo")),
            ("paginationParent", pagination.GetComponent<RectTransform>()),
            ("paginationTogglePrefab", Resources.Load<HUDPaginationButton>("Menu/HUDPaginationButton")),
            ("btnQuit", quit));
        // The quit button is wired here and is also stored as btnQuit; the options button is only
        // wired.
        options.onClick.AddListener(hub.PressOptions);
        quit.onClick.AddListener(hub.PressBtnQuit);
        return hub;
    }

    /// <summary>
    /// The level map: the chapter's header, the back button, the current level marker and one
    /// prebuilt map per chapter, each with a button per level ("Btn_Level_01"...) linked by lines.
    /// </summary>
    private static HUDLevelHUB BuildLevelHub(SceneBuilder _builder, Transform _root)
    {
        GameObject hubObject = _builder.UI("HUDLevelHUB", _root);
        GameObject header = _builder.UI("Header", hubObject.transform);
        // The four header labels are created with a null key, so they have no TextLocalize and get
        // their text from code only.
        TextMeshProUGUI chapterName = Label(_builder, "ChapterName", header.transform, null);
        TextMeshProUGUI chapterYear = Label(_builder, "ChapterYear", header.transform, null);
        TextMeshProUGUI stars = Label(_builder, "StarsCount", header.transform, null);
        TextMeshProUGUI fragments = Label(_builder, "FragmentsCount", header.transform, null);
        SVGImage logo = _builder.UI("ChapterLogo", header.transform, typeof(SVGImage)).GetComponent<SVGImage>();
        Button cancel = TextButton(_builder, "BtnCancel", hubObject.transform, "Back");

        GameObject content = _builder.UI("Content", hubObject.transform);
        Button currentLevel = TextButton(_builder, "BtnCurrentLevel", content.transform, "Play");

        // The maps are built in the order of ChaptersManager.Instance.Chapters, so index n of
        // chaptersParents is the map of the nth chapter.
        List<RectTransform> maps = new List<RectTransform>();
        foreach (ChaptersManager.Chapter chapter in ChaptersManager.Instance.Chapters)
        {
            maps.Add(BuildChapterMap(_builder, content.transform, chapter));
        }

        HUDLevelHUB hub = _builder.Add<HUDLevelHUB>(hubObject,
            ("txt_chapterName", chapterName),
            ("txt_chapterYear", chapterYear),
            ("txt_starsCount", stars),
            ("txt_fragmentsCount", fragments),
            ("img_chapterLogo", logo),
            ("btn_cancel", cancel),
            ("btnCurrentLevel", currentLevel.GetComponent<RectTransform>()),
            ("content", content.GetComponent<RectTransform>()),
            ("chaptersParents", maps.ToArray()));
        cancel.onClick.AddListener(hub.PressCancel);
        currentLevel.onClick.AddListener(hub.PressPlayCurrentLevel);

        // Listeners are added only after HUDLevelHUB exists. Passing true to
        // GetComponentsInChildren also finds buttons inside maps that are inactive.
        foreach (RectTransform map in maps)
        {
            foreach (HUDMapButton mapButton in map.GetComponentsInChildren<HUDMapButton>(true))
            {
                mapButton.GetComponent<Button>().onClick.AddListener(mapButton.PressBtn);
            }
        }
        return hub;
    }

    /// <summary>
    /// One chapter's map: its buttons from left to right, each linked to the next by a line; the
    /// map zooms in when it is shown.
    /// </summary>
    private static RectTransform BuildChapterMap(SceneBuilder _builder, Transform _content, ChaptersManager.Chapter _chapter)
    {
        // Each map is named after its chapter, so two chapters with the same name give two maps
        // with the same name.
        GameObject map = _builder.UI("Map_" + _chapter.name, _content);
        // The zoom tweens localScale from 0.9 to 1 over 0.5 s on a straight curve; it starts at
        // full scale, since _current is one.
        ValueMovementVector3 zoom = _builder.Add<ValueMovementVector3>(map);
        zoom._valueA = new Vector3(0.9f, 0.9f, 1f);
        zoom._valueB = Vector3.one;
        zoom._current = Vector3.one;
        zoom._movementCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        zoom._duration = 0.5f;
        zoom._type = ValueMovementType.GO_TO_VALUEB;
        zoom._targetProperty = "RectTransform/localScale";

        HUDMapButton buttonPrefab = Resources.Load<HUDMapButton>("Menu/HUDMapButton");
        HUDMapLine linePrefab = Resources.Load<HUDMapLine>("Menu/HUDMapLine");
        // With zero levels both loops are skipped and the map stays empty. The last slot of lines
        // is never filled, because n buttons need only n - 1 lines.
        int count = _chapter.levels.Count;
        HUDMapButton[] buttons = new HUDMapButton[count];
        HUDMapLine[] lines = new HUDMapLine[count];
        float spacing = 300f;
        for (int i = 0; i < count; i++)
        {
            // Buttons are centred on x = 0 and alternate in height. With 5 levels, x runs -600,
            // -300, 0, 300, 600 and y runs 0, 120, 0, 120, 0.
            Vector2 position = new Vector2((i - (count - 1) / 2f) * spacing, (i % 2 == 0) ? 0f : 120f);
            if (i < count - 1)
            {
                // Lines come first among the map's children: they are drawn behind the buttons.
                lines[i] = UnityEngine.Object.Instantiate(linePrefab, map.transform, false);
                // The "00" format pads to two digits, so index 0 gives "Line_01"; past 99 the
                // names grow to three digits.
                lines[i].name = "Line_" + (i + 1).ToString("00");
                lines[i].GetComponent<RectTransform>().anchoredPosition = position;
                // Line i starts on button i and ends 300 further right, going up 120 on even i and
                // down 120 on odd i, which lands on button i + 1. For example, (-600, 0) plus
                // (300, 120) gives (-300, 120).
                lines[i].finalPos.anchoredPosition = new Vector2(spacing, (i % 2 == 0) ? 120f : -120f);
            }

            buttons[i] = UnityEngine.Object.Instantiate(buttonPrefab, map.transform, false);
            buttons[i].name = "Btn_Level_" + (i + 1).ToString("00");
            buttons[i].GetComponent<RectTransform>().anchoredPosition = position;
            // The prefab must have a direct child named "Label"; the text comes from the level
            // data, not from a localization key.
            buttons[i].transform.Find("Label").GetComponent<TextMeshProUGUI>().text = _chapter.levels[i].levelDisplayName;
            // A level that needs zero stars leaves the marker in the state the prefab gives it.
            if (_chapter.levels[i].NeededStars > 0)
            {
                // A level behind a star count shows it on its marker.
                buttons[i].img_starsNeeded.gameObject.SetActive(true);
                buttons[i].txt_starsNeeded.text = _chapter.levels[i].NeededStars.ToString();
            }
        }

        // A second pass is needed because each link points at buttons[i + 1], which exists only
        // after the first loop has created every button.
        for (int i = 0; i < count; i++)
        {
            // The last button gets an empty array rather than null.
            HUDMapButton.MapLink[] links = new HUDMapButton.MapLink[0];
            if (i < count - 1)
            {
                HUDMapButton.MapLink link = new HUDMapButton.MapLink();
                link.level = buttons[i + 1];
                // The curve type follows the same even/odd rule as the line's end point, so an
                // even index curves up and an odd one curves down.
                link.linkMode = (i % 2 == 0) ? HUDMapLine.LineType.CurveHorToUp : HUDMapLine.LineType.CurveHorToDown;
                link.line = lines[i];
                link.secretLine = false;
                links = new[] { link };
            }
            buttons[i].nextLevels = links;
        }

        return map.GetComponent<RectTransform>();
    }

    /// <summary>
    /// The options: volumes and brightness sliders, language, graphics, post effects, hand,
    /// pseudo, the platform buttons, credits, reset and close.
    /// </summary>
    private static HUDOptions BuildOptions(SceneBuilder _builder, Transform _root)
    {
        GameObject optionsObject = _builder.UI("HUDOptions", _root);
        Transform root = optionsObject.transform;
        GameObject title = _builder.UI("Title", root);
        Label(_builder, "Text", title.transform, "Options", true);

        GameObject left = _builder.UI("LeftPanel", root);
        // Each slider lives in a row that also holds a localized label and a value text; the value
        // texts go to HUDOptions alongside their sliders.
        Slider music = OptionSlider(_builder, left.transform, "Music", out TextMeshProUGUI musicValue);
        Slider fx = OptionSlider(_builder, left.transform, "Sound", out TextMeshProUGUI fxValue);
        Slider brightness = OptionSlider(_builder, left.transform, "Brightness", out TextMeshProUGUI brightnessValue);

        GameObject right = _builder.UI("RightPanel", root);
        Transform language = OptionRow(_builder, right.transform, "Language", out TextMeshProUGUI languageValue);
        Transform graphics = OptionRow(_builder, right.transform, "Graphics", out TextMeshProUGUI graphicsValue);
        Transform postEffects = OptionRow(_builder, right.transform, "PostEffects", out TextMeshProUGUI postEffectsValue);
        Transform hand = OptionRow(_builder, right.transform, "Hand", out TextMeshProUGUI handValue);

        GameObject pseudoPanel = _builder.UI("PseudoPanel", root);
        Label(_builder, "Label", pseudoPanel.transform, "Pseudo");
        // Only the Text child is given to the input field as its textComponent.
        TMP_InputField pseudo = _builder.UI("Input", pseudoPanel.transform, typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        pseudo.textComponent = Label(_builder, "Text", pseudo.transform, null);

        GameObject bottom = _builder.UI("BottomPanel", root);
        Button gameCenter = TextButton(_builder, "BtnGameCenter", bottom.transform, "GameCenter");
        Button googlePlay = TextButton(_builder, "BtnGooglePlayGames", bottom.transform, "GameCenter");
        // Steam and iCloud are icon-only buttons with no label. The iCloud button's SVGImage is
        // the img_iCloud that HUDOptions switches between the iCloud_On and iCloud_Off assets.
        Button steam = _builder.UI("BtnSteam", bottom.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        Button iCloud = _builder.UI("BtniCloud", bottom.transform, typeof(SVGImage), typeof(Button)).GetComponent<Button>();
        Button rate = TextButton(_builder, "BtnRate", bottom.transform, "Rate");
        Button creditsButton = TextButton(_builder, "BtnCredits", bottom.transform, "Credits");
        Button reset = TextButton(_builder, "BtnReset", bottom.transform, "Reset");
        Button close = TextButton(_builder, "BtnClose", root, "Back");
        TextMeshProUGUI version = Label(_builder, "Version", root, null);

        // statSelectedGO is the music slider's object. txtOffColor is a mid grey (0.5 on each
        // channel), and txtOnColor is white.
        HUDOptions options = _builder.Add<HUDOptions>(optionsObject,
            ("statSelectedGO", music.gameObject),
            ("musicVolumeValue", musicValue), ("musicVolumeSlider", music),
            ("fxVolumeValue", fxValue), ("fxVolumeSlider", fx),
            ("brightnessValue", brightnessValue), ("brightnessSlider", brightness),
            ("languageValue", languageValue),
            ("graphicsValue", graphicsValue),
            ("postEffectsValue", postEffectsValue),
            ("leftHandedValue", handValue),
            ("pseudoValue", pseudo),
            ("txt_version", version),
            ("img_iCloud", iCloud.GetComponent<SVGImage>()),
            ("asset_icloudEnable", Resources.Load<SVGAsset>("Menu/Svg/iCloud_On")),
            ("asset_icloudDisable", Resources.Load<SVGAsset>("Menu/Svg/iCloud_Off")),
            ("titleRect", title.GetComponent<RectTransform>()),
            ("leftPanelRect", left.GetComponent<RectTransform>()),
            ("rightPanelRect", right.GetComponent<RectTransform>()),
            ("pseudoPanelRect", pseudoPanel.GetComponent<RectTransform>()),
            ("bottomPanelRect", bottom.GetComponent<RectTransform>()),
            ("btnGameCenter", gameCenter.gameObject),
            ("txtGameCenter", gameCenter.GetComponentInChildren<TextMeshProUGUI>(true)),
            ("btnGooglePlayGames", googlePlay.gameObject),
            ("txtGooglePlayGames", googlePlay.GetComponentInChildren<TextMeshProUGUI>(true)),
            ("btnSteam", steam.gameObject),
            ("btniCloud", iCloud.gameObject),
            ("btnNoter", rate.gameObject),
            ("txtOnColor", Color.white),
            ("txtOffColor", new Color(0.5f, 0.5f, 0.5f, 1f)));

        // The controls call the screen as the scene's persistent listeners do.
        music.onValueChanged.AddListener(_value => options.MusicVolumeSliderChange());
        // The slider value is dropped and the screen's methods take no argument, so they must read
        // the value from the sliders they were given.
        fx.onValueChanged.AddListener(_value => options.FxVolumeSliderChange());
        brightness.onValueChanged.AddListener(_value => options.BrightnessSliderChange());
        // Row buttons are created only now, after HUDOptions, so each row's children are ordered
        // Label, Value, then the buttons.
        RowButton(_builder, language, "BtnPrevious").onClick.AddListener(options.PreviousLanguage);
        RowButton(_builder, language, "BtnNext").onClick.AddListener(options.NextLanguage);
        RowButton(_builder, graphics, "BtnPrevious").onClick.AddListener(options.PreviousGraphics);
        RowButton(_builder, graphics, "BtnNext").onClick.AddListener(options.NextGraphics);
        RowButton(_builder, postEffects, "BtnSwitch").onClick.AddListener(options.ChangePostEffectsValue);
        RowButton(_builder, hand, "BtnSwitch").onClick.AddListener(options.ChangeLeftHandedValue);
        // onEndEdit passes the finished text once editing ends, not on each keystroke.
        pseudo.onEndEdit.AddListener(options.OnPseudoValueChange);
        gameCenter.onClick.AddListener(options.BtnGameCenter);
        googlePlay.onClick.AddListener(options.BtnGameCenter);
        iCloud.onClick.AddListener(options.ChangeiCloudEnableValue);
        rate.onClick.AddListener(options.BtnRate);
        creditsButton.onClick.AddListener(options.BtnCredits);
        reset.onClick.AddListener(options.BtnReset);
        close.onClick.AddListener(options.BtnClose);
        return options;
    }

    private static Slider OptionSlider(SceneBuilder _builder, Transform _panel, string _key, out TextMeshProUGUI _value)
    {
        Transform row = OptionRow(_builder, _panel, _key, out _value);
        Slider slider = _builder.UI("Slider", row, typeof(Slider)).GetComponent<Slider>();
        // The 0 to 1 range is fixed here for all three sliders: music, sound and brightness.
        slider.minValue = 0f;
        slider.maxValue = 1f;
        return slider;
    }

    private static Transform OptionRow(SceneBuilder _builder, Transform _panel, string _key, out TextMeshProUGUI _value)
    {
        // The row is named after the key it shows, so two rows with the same key get the same
        // object name.
        GameObject row = _builder.UI(_key, _panel);
        Label(_builder, "Label", row.transform, _key);
        // The value text gets a null key, so it has no TextLocalize and stays empty until the
        // screen fills it.
        _value = Label(_builder, "Value", row.transform, null);
        return row.transform;
    }

    private static Button RowButton(SceneBuilder _builder, Transform _row, string _name)
    {
        // These are icon buttons: an SVGImage and a Button with no text.
        return _builder.UI(_name, _row, typeof(SVGImage), typeof(Button)).GetComponent<Button>();
    }

    /// <summary>
    /// The credits: a localized text that scrolls up, and the close button; the end of the
    /// credits' animation goes back to the menu (CreditAnimationEvent).
    /// </summary>
    private static HUDCredits BuildCredits(SceneBuilder _builder, Transform _root)
    {
        // CreditAnimationEvent sits on the same object as HUDCredits. The screen starts inactive.
        GameObject creditsObject = _builder.UI("HUDCredits", _root, typeof(CreditAnimationEvent));
        creditsObject.SetActive(false);
        // The credits body comes from the "Credits_text" localization key; upper case is left off
        // for this text.
        TextMeshProUGUI text = Label(_builder, "Credits", creditsObject.transform, "Credits_text");
        Button close = TextButton(_builder, "BtnClose", creditsObject.transform, "Back");

        // A short text: it scrolls from below the screen to above it in 20 s.
        HUDCredits credits = _builder.Add<HUDCredits>(creditsObject,
            ("rectCredits", text.GetComponent<RectTransform>()),
            ("speed", 60f), ("speedUp", 600f), ("startAnchorY", -400f), ("endAnchorY", 800f));
        close.onClick.AddListener(credits.BtnClose);
        return credits;
    }

    /// <summary>
    /// The yes/no popup; its animator calls EndShow and EndHide at the end of "show" and "hide".
    /// </summary>
    private static HUDPopup BuildPopup(SceneBuilder _builder, Transform _root)
    {
        // The popup starts inactive. Its animator uses the HUDPopup controller and also goes to
        // the popup as myAnimator.
        GameObject popupObject = _builder.UI("HUDPopup", _root, typeof(Animator));
        popupObject.SetActive(false);
        Animator animator = popupObject.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/HUDPopup");
        Image background = _builder.UI("Background", popupObject.transform, typeof(Image)).GetComponent<Image>();
        GameObject frame = _builder.UI("Frame", popupObject.transform);
        TextMeshProUGUI title = Label(_builder, "Title", frame.transform, null);
        TextMeshProUGUI message = Label(_builder, "Message", frame.transform, null);
        Button yes = TextButton(_builder, "BtnYes", frame.transform, "Yes");
        Button no = TextButton(_builder, "BtnNo", frame.transform, "No");

        HUDPopup popup = _builder.Add<HUDPopup>(popupObject,
            ("img_backgroundPanel", background),
            ("parentFrame", frame.GetComponent<RectTransform>()),
            ("txt_title", title),
            ("txt_message", message),
            ("myAnimator", animator));
        // Confirm and Cancel are the popup's only inputs; the background image has no button.
        yes.onClick.AddListener(popup.Confirm);
        no.onClick.AddListener(popup.Cancel);
        return popup;
    }
    #endregion

    #region Level list
    /// <summary>
    /// The level designers' list: LD_HUD loads the save and fills the grid with one button per level
    /// of the chapters, labelled with its scene name, which is the scene it loads.
    /// </summary>
    private static void BuildLevelList()
    {
        SceneBuilder builder = new SceneBuilder();
        // The camera pose is the same one the main menu uses.
        AddCameraAndEvents(builder, new Vector3(0f, 10f, -10f), new Vector3(30f, 0f, 0f));

        GameObject canvas = builder.UI("Canvas_LevelList", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        GridLayoutGroup grid = builder.UI("Grid", canvas.transform, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
        // LD_HUD places one button per level into this grid, each in a 240 x 80 cell.
        grid.cellSize = new Vector2(240f, 80f);
        builder.Add<LD_HUD>(canvas, ("prefab", Resources.Load<LD_LevelButton>("Menu/LD_LevelButton")), ("parent", grid));

        builder.Activate();
    }
    #endregion

    #region Helpers
    /// <summary>
    /// A text; with a key, localized by TextLocalize.
    /// </summary>
    private static TextMeshProUGUI Label(SceneBuilder _builder, string _name, Transform _parent, string _key, bool _upperCase = false)
    {
        // Every text is created through this helper, so every label object carries a
        // TextMeshProUGUI.
        GameObject go = _builder.UI(_name, _parent, typeof(TextMeshProUGUI));
        // A null key adds no TextLocalize, which leaves the text for code to set.
        if (_key != null)
        {
            TextLocalize localize = _builder.Add<TextLocalize>(go, ("_key", _key), ("_StandaloneKey", string.Empty));
            // Upper case is applied only to texts that have a key; a null key ignores _upperCase.
            localize.upperCase = _upperCase;
        }
        return go.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A button with a localized label.
    /// </summary>
    private static Button TextButton(SceneBuilder _builder, string _name, Transform _parent, string _key)
    {
        // Every such button gets a child named "Text" whose label is always upper case.
        GameObject go = _builder.UI(_name, _parent, typeof(Image), typeof(Button));
        Label(_builder, "Text", go.transform, _key, true);
        return go.GetComponent<Button>();
    }
    #endregion
}
