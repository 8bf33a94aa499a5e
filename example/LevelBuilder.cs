/*
 * Builds one level scene entirely in code and hands it to a SceneBuilder that wakes it at the end.
 * The constructor makes an inactive root for templates and every manager, then asks BoardManager
 * for the board. Callers then call Squares, then Wall, StartSquare, the square elements, the
 * enemies and Objective as the level needs, and Finish last. Squares has to come first, because
 * every other method finds squares through Sq, which reads only the squares dictionary that
 * Squares fills. Finish runs the actions queued in afterBoard, puts the player on
 * board.startSquare and calls Activate, so StartSquare must come before it and each builder serves
 * one scene.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds one level scene the way its scene file holds it: the managers, a board of squares one
/// unit apart with links between neighbours (made by BoardManager, Board and SquareLink as the
/// level editor does), the square elements, the player, the guards and the camera rig. The
/// objects that the level's scripts instantiate (arrows, glows, particle effects, markers) are
/// kept as inactive templates, as prefabs would be.
/// </summary>
public class LevelBuilder
{
    #region Fields
    /// <summary>
    /// Every object of the level is made through this builder, and Finish calls its Activate only
    /// after the whole scene exists.
    /// </summary>
    private readonly SceneBuilder builder = new SceneBuilder();

    /// <summary>
    /// Parent of the templates. It is inactive, so every child is inactive in the hierarchy and
    /// none of their components wakes in the scene.
    /// </summary>
    private readonly Transform templates;
    /// <summary>
    /// Squares keyed by their (X, Z). AddSquare writes them and Sq reads them, so a coordinate that
    /// Squares never made throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<(int, int), Square> squares = new Dictionary<(int, int), Square>();
    /// <summary>
    /// Work that Finish runs before anything else, after every square, link and element exists.
    /// Hideout queues its DoLinkToSquare here.
    /// </summary>
    private readonly List<Action> afterBoard = new List<Action>();

    /// <summary>
    /// The board from BoardManager.AddNewBoard. Its roots parent the squares, links and enemies,
    /// and its lists collect the squares and links.
    /// </summary>
    private readonly Board board;
    /// <summary>
    /// Kept so that Objective can append to its usedObjectives after the constructor has run.
    /// </summary>
    private readonly ObjectivesManager objectives;

    /// <summary>
    /// The three templates are handed to every enemy's SightDetect, so all enemies copy the same
    /// objects.
    /// </summary>
    private GameObject arrowSightTemplate;
    private GameObject arrowFootTemplate;
    private GameObject glowTemplate;
    #endregion

    #region Managers
    /// <summary>
    /// The managers the level's squares and scripts find by name or by instance in their Awake,
    /// made first so they wake first.
    /// </summary>
    public LevelBuilder(string _levelName)
    {
        // Prefab-like templates: never active in the scene, only copied by the scripts.
        GameObject templatesObject = new GameObject("Templates_" + _levelName);
        // Deactivated before any child is added, so no template is ever active in the hierarchy,
        // even for a moment.
        templatesObject.SetActive(false);
        templates = templatesObject.transform;
        // Must follow the assignment of templates. Template parents each object under that field,
        // and with a null parent the template would sit at the scene's root instead of under the
        // inactive object.
        MakeTemplates();

        BoardVisualsManager boardVisuals = builder.Add<BoardVisualsManager>(builder.Obj("BoardVisualsManager"));
        // Turns on the display of the player's possible moves, which the squares' Contour objects
        // show.
        boardVisuals.showMovePossibilities = true;

        BuildFxsManager();

        // The scene's light, audio settings and share tool.
        GameObject sun = builder.Obj("Directional Light", null, typeof(Light));
        sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        builder.Add<LightsManager>(builder.Obj("LightsManager"));
        builder.Add<VandalsAudioSceneParameters>(builder.Obj("VandalsAudioSceneParameters"));
        GameObject ambiance = builder.Obj("AudioAmbiantEventsManager");
        // The ambiance manager gets a child named AmbiantTarget, and that child's transform is
        // added to its ambiantTargets list.
        builder.Add<AudioAmbiantEventsManager>(ambiance).ambiantTargets.Add(builder.Obj("AmbiantTarget", ambiance.transform).transform);
        builder.Add<ShareManager>(builder.Obj("ShareManager"));

        objectives = builder.Add<ObjectivesManager>(builder.Obj("ObjectivesManager"));

        builder.Add<InputManager>(builder.Obj("InputManager"));
        BuildLureManager();

        IAWarningPool warnings = builder.Add<IAWarningPool>(builder.Obj("IAWarningPool"));
        // The warning markers the pool hands out are copies of this template, which has a renderer
        // and an Animator.
        warnings.IAWarningPrefab = Template("IAWarning", typeof(MeshRenderer), typeof(Animator));

        builder.Add<ManholeManager>(builder.Obj("ManholeManager"));

        InfosLayerManager infosLayer = builder.Add<InfosLayerManager>(builder.Obj("InfosLayerManager"));
        // Footprints are copied from this template, which has only a renderer.
        infosLayer.footprintPrefab = Template("Footprint", typeof(MeshRenderer));

        BuildGrafVisualManager();

        // The board: the level editor's BoardManager makes the board and its roots.
        GameObject boardManagerObject = builder.Obj("BoardManager");
        // The board comes last in the constructor, after every manager it may look up, and Squares
        // and the element methods then parent their objects under its roots.
        board = builder.Add<BoardManager>(boardManagerObject).AddNewBoard();
    }

    private void MakeTemplates()
    {
        // The arrow templates carry their renderer on a child named Mesh, while the glow template
        // carries it on itself.
        arrowSightTemplate = Template("ArrowSight");
        builder.Obj("Mesh", arrowSightTemplate.transform, typeof(MeshRenderer));
        arrowFootTemplate = Template("ArrowFoot");
        builder.Obj("Mesh", arrowFootTemplate.transform, typeof(MeshRenderer));
        glowTemplate = Template("Glow", typeof(MeshRenderer));
    }

    private GameObject Template(string _name, params Type[] _components)
    {
        // Passes the component types straight to builder.Obj and always uses the inactive
        // templates root as the parent.
        return builder.Obj(_name, templates, _components);
    }

    private ParticleSystem FxTemplate(string _name)
    {
        // A particle template that also carries FxAutoRelease. The four settings are applied by
        // name through SceneBuilder.Set: no looping, a length and start lifetime of 0.5, and no
        // play on awake.
        GameObject fx = Template(_name, typeof(ParticleSystem), typeof(FxAutoRelease));
        ParticleSystem system = fx.GetComponent<ParticleSystem>();
        SceneBuilder.Set(system, "looping", false);
        SceneBuilder.Set(system, "lengthInSec", 0.5f);
        SceneBuilder.Set(system, "startLifetime", 0.5f);
        SceneBuilder.Set(system, "playOnAwake", false);
        return system;
    }

    private void BuildFxsManager()
    {
        List<FxsManager.FxElement> elements = new List<FxsManager.FxElement>();
        // Eight effects, each with a pool of 4 and a template named "Fx_" plus its name, so "Move"
        // uses the template "Fx_Move".
        foreach (string name in new[] { "Move", "FallingLeaves", "SprayFx", "JumpInManhole", "JumpOutManhole", "BreakingBottle", "Noise_Small", "Noise_Big" })
        {
            FxsManager.FxElement element = new FxsManager.FxElement();
            element.name = name;
            element.partSystemPrefab = FxTemplate("Fx_" + name);
            element.poolQuantity = 4;
            elements.Add(element);
        }
        // The element array reaches the component through the name-value pair passed to Add, under
        // the field name "fxsArray".
        builder.Add<FxsManager>(builder.Obj("FxsManager"), ("fxsArray", elements.ToArray()));
    }

    private void BuildLureManager()
    {
        GameObject lureObject = builder.Obj("LureManager");
        // The area effect is a live child of the lure manager. The target circle is a template, so
        // only its copies appear in the scene.
        GameObject areaEffect = builder.Obj("LureAreaEffect", lureObject.transform, typeof(Projector));
        GameObject targetCircle = Template("LureTargetCircle", typeof(MeshRenderer), typeof(Animator));
        // Raises the circle 0.02 above the squares, which sit at y 0.
        targetCircle.transform.localPosition = new Vector3(0f, 0.02f, 0f);

        builder.Add<LureManager>(lureObject,
            ("lureAreaEffect", areaEffect),
            ("lureTargetCircle", targetCircle),
            ("whistleFx", WhistleFx("WhistleFx", lureObject.transform)),
            ("alarmFx", WhistleFx("AlarmFx", lureObject.transform)),
            ("dogFx", WhistleFx("DogFx", lureObject.transform)));
    }

    /// <summary>
    /// Builds one of the three lure effects (whistle, alarm, dog) as a child of the lure manager,
    /// with four particle systems named Forward, Backward, Right and Left.
    /// </summary>
    private WhistleFx WhistleFx(string _name, Transform _parent)
    {
        GameObject fx = builder.Obj(_name, _parent);
        return builder.Add<WhistleFx>(fx,
            ("forwardFx", builder.Obj("Forward", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("backwardFx", builder.Obj("Backward", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("rightFx", builder.Obj("Right", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("leftFx", builder.Obj("Left", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()));
    }

    /// <summary>
    /// The graffiti screen's manager, with the paint element prefabs of Resources.
    /// </summary>
    private void BuildGrafVisualManager()
    {
        // Prefabs that Resources does not hold are skipped, so the array can hold fewer than three
        // designs, or none.
        List<PaintElement> designs = new List<PaintElement>();
        foreach (string name in new[] { "Stencil_01", "Stencil_02", "Poster_01" })
        {
            PaintElement design = PaintElementPrefab(name);
            if (design != null)
            {
                designs.Add(design);
            }
        }
        // askForPseudoPrefab and normalPrefab are passed even when PaintElementPrefab returns null
        // for them.
        builder.Add<GrafVisualManager>(builder.Obj("GrafVisualManager"),
            ("paintElementPrefabsArray", designs.ToArray()),
            ("askForPseudoPrefab", PaintElementPrefab("AskPseudo")),
            ("normalPrefab", PaintElementPrefab("Normal")));
    }

    private static PaintElement PaintElementPrefab(string _name)
    {
        // Resources.Load returns null for a path it does not find, and this method then returns
        // null instead of throwing.
        GameObject prefab = Resources.Load<GameObject>("PaintElements/" + _name);
        return prefab != null ? prefab.GetComponent<PaintElement>() : null;
    }
    #endregion

    #region Board
    /// <summary>
    /// Squares at X 0.._width-1 and Z 0.._depth-1, linked to their neighbours.
    /// </summary>
    public void Squares(int _width, int _depth)
    {
        // Records the board's size as (width, depth), so a 3 by 2 board has size (3, 2).
        board.size = new Vector2(_width, _depth);
        // Makes _width times _depth squares, so a 3 by 2 call makes six squares, (0,0) through
        // (2,1).
        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _depth; z++)
            {
                AddSquare(x, z);
            }
        }

        // Each square links only to its +X and +Z neighbours, so every adjacent pair is linked
        // once. A 3 by 2 board gets 2×2 + 3×1 = 7 links.
        foreach (Square square in squares.Values)
        {
            Square right;
            if (squares.TryGetValue((square.X + 1, square.Z), out right))
            {
                Link(square, right);
            }
            Square top;
            if (squares.TryGetValue((square.X, square.Z + 1), out top))
            {
                Link(square, top);
            }
        }
    }

    private Square AddSquare(int _x, int _z)
    {
        // Named by coordinate, for example Square_2_1, under the board's squares root.
        GameObject squareObject = builder.Obj("Square_" + _x + "_" + _z, board.SquaresRoot.transform);
        // The world position matches the grid coordinate: (2, 1) sits at (2, 0, 1), one unit from
        // each neighbour.
        squareObject.transform.position = new Vector3(_x, 0f, _z);
        Square square = squareObject.AddComponent<Square>();
        square.Initialize(_x, _z);
        // Starts with no links and no actions. Link fills neighbours and AddAction fills the
        // actions.
        square.neighbours = new List<SquareLink>();
        square.squareActions = new SquareElement[0];
        square.visualGO = builder.Obj("Visual", squareObject.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // No warning marker at first: the scene holds a missing reference, not a blank object.
        square.currentIAWarning = MissingObject();
        // The move highlight is off until the player's reachable squares are shown.
        GameObject contour = builder.Obj("Contour", squareObject.transform, typeof(MeshRenderer));
        contour.SetActive(false);
        // Set by name through SceneBuilder.Set, under the field name "contourGO".
        SceneBuilder.Set(square, "contourGO", contour.GetComponent<MeshRenderer>());
        // Registered twice: in the board's own list, and in this builder's dictionary for Sq.
        board.squaresList.Add(square);
        squares[(_x, _z)] = square;
        return square;
    }

    /// <summary>
    /// A destroyed object: the engine's "missing" reference, which compares equal to null.
    /// </summary>
    private static GameObject MissingObject()
    {
        GameObject missing = new GameObject("Missing");
        // DestroyImmediate, not Destroy, because Destroy waits for the end of the frame and the
        // object would still be alive when returned.
        UnityEngine.Object.DestroyImmediate(missing);
        return missing;
    }

    public Square Sq(int _x, int _z)
    {
        // Throws KeyNotFoundException for coordinates outside the board, so any element or enemy
        // on such a square fails at build time.
        return squares[(_x, _z)];
    }

    /// <summary>
    /// A link between two neighbours with its visuals, placed by SquareLink.Init. The link's
    /// options are the editor's: open to everyone and transparent.
    /// </summary>
    private SquareLink Link(Square _a, Square _b)
    {
        // Named after both ends, so the link from (0,0) to (1,0) becomes Link_0_0__1_0, under the
        // board's links root.
        GameObject linkObject = builder.Obj("Link_" + _a.X + "_" + _a.Z + "__" + _b.X + "_" + _b.Z, board.LinksRoot.transform);
        SquareLink link = linkObject.AddComponent<SquareLink>();
        link.meshRenderers = new MeshRenderer[0];
        // Nine visuals, one for each kind of link display, each an inactive-free child of the link
        // with its own renderer.
        link.hor_Normal_Visual = LinkVisual(linkObject, "Hor_Normal");
        link.hor_Fenced_Visual = LinkVisual(linkObject, "Hor_Fenced");
        link.hor_Doted_Visual = LinkVisual(linkObject, "Hor_Doted");
        link.climbUp_Doted_Visual = LinkVisual(linkObject, "ClimbUp_Doted");
        link.climbDown_Doted_Visual = LinkVisual(linkObject, "ClimbDown_Doted");
        link.stairsUp_Normal_Visual = LinkVisual(linkObject, "StairsUp_Normal");
        link.stairsUp_Doted_Visual = LinkVisual(linkObject, "StairsUp_Doted");
        link.stairsDown_Normal_Visual = LinkVisual(linkObject, "StairsDown_Normal");
        link.stairsDown_Doted_Visual = LinkVisual(linkObject, "StairsDown_Doted");
        link.Init(_a, _b);
        // Init checks that both squares are active, which they are in the editor: the options
        // saved with the scene are the editor's.
        link.SetTraversability(SquareLink.TraversabilityOptions.Everyone);
        // Links start transparent. Wall switches this off, along with traversability.
        link.IsTransparent = true;
        // The same link object goes into both squares' neighbour lists but only once into the
        // board's list.
        _a.neighbours.Add(link);
        _b.neighbours.Add(link);
        board.linksList.Add(link);
        return link;
    }

    private GameObject LinkVisual(GameObject _link, string _name)
    {
        return builder.Obj(_name, _link.transform, typeof(MeshRenderer));
    }

    private SquareLink LinkOf(int _x1, int _z1, int _x2, int _z2)
    {
        // Reads a link that Squares already made, so both squares must exist and must be
        // neighbours for a link to be found.
        return Sq(_x1, _z1).GetLinkToSquare(Sq(_x2, _z2));
    }

    /// <summary>
    /// A wall between two squares: no one crosses and no one sees through.
    /// </summary>
    public void Wall(int _x1, int _z1, int _x2, int _z2)
    {
        // A wall changes the existing link instead of removing it. The link stays in both
        // neighbour lists, but with no traversability and no transparency.
        SquareLink link = LinkOf(_x1, _z1, _x2, _z2);
        link.SetTraversability(SquareLink.TraversabilityOptions.None);
        link.IsTransparent = false;
    }

    public void StartSquare(int _x, int _z)
    {
        // Finish places the player on this square, so this call is needed before Finish.
        board.startSquare = Sq(_x, _z);
    }
    #endregion

    #region Square elements
    /// <summary>
    /// A square element on its own child of the square, listed in the square's actions.
    /// </summary>
    private T Element<T>(int _x, int _z, bool _preventEndTurn = false, bool _listed = true) where T : SquareElement
    {
        // The element gets its own child of the square, named after its type, for example
        // ExitSquare.
        Square square = Sq(_x, _z);
        GameObject elementObject = builder.Obj(typeof(T).Name, square.transform);
        T element = elementObject.AddComponent<T>();
        // preventEndTurn is set by name. Callers pass true for the elements whose action keeps the
        // turn going, such as the dispenser, the switches, the fence cut and the paint wall.
        SceneBuilder.Set(element, "preventEndTurn", _preventEndTurn);
        // An unlisted element stays out of the square's actions. Hideout uses this for the
        // contextual that holds its skip turn.
        if (_listed)
        {
            square.AddAction(element);
        }
        return element;
    }

    public ExitSquare Exit(int _x, int _z)
    {
        return Element<ExitSquare>(_x, _z);
    }

    public TutorialTriggerSquare TutorialTrigger(int _x, int _z, string _customAction)
    {
        TutorialTriggerSquare trigger = Element<TutorialTriggerSquare>(_x, _z);
        // A custom action, which the tutorial matches by the customAction name.
        trigger.actionType = TutorialManager.TutorialAction.InActionType.Custom;
        trigger.customAction = _customAction;
        return trigger;
    }

    public TextFadeSquare TextFade(int _x, int _z, TextMeshFade _text, TextFadeSquare.Mode _mode)
    {
        // Ties the square to a BoardText, which the square fades in the given mode.
        TextFadeSquare fade = Element<TextFadeSquare>(_x, _z);
        fade.textFade = _text;
        fade.currentMode = _mode;
        return fade;
    }

    /// <summary>
    /// A 3D text over the board, faded by the tutorial and the text squares.
    /// </summary>
    public TextMeshFade BoardText(string _name, int _x, int _z, string _key)
    {
        // A root object, not under any square. It sits 0.05 above its square at (_x, 0.05, _z).
        GameObject textObject = builder.Obj(_name, null, typeof(TextMeshPro));
        textObject.transform.position = new Vector3(_x, 0.05f, _z);
        // A 90 degree turn about X lays the text flat on the board, facing the camera that looks
        // down.
        textObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        // The key is set by name. TextLocalize fills the text from it.
        builder.Add<TextLocalize>(textObject, ("_key", _key));
        // Hidden until a tutorial step fades it in.
        TextMeshPro text = textObject.GetComponent<TextMeshPro>();
        // Keeps the colour and zeroes only its alpha. The existing comment tells when it fades in.
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
        return builder.Add<TextMeshFade>(textObject);
    }

    public ArticleFragmentSquare Fragment(int _x, int _z, int _articleIndex, bool _tutorial)
    {
        ArticleFragmentSquare fragment = Element<ArticleFragmentSquare>(_x, _z);
        // articleIndex picks the article the fragment belongs to.
        fragment.articleIndex = _articleIndex;
        fragment.isTutorial = _tutorial;
        return fragment;
    }

    /// <summary>
    /// A hidden art painted on the square at X, Z: a tap on it unlocks the art of that id.
    /// </summary>
    public HiddenArt Art(int _x, int _z, int _artId)
    {
        // Not made through Element, so the art is neither listed in the square's actions nor given
        // preventEndTurn. Its ParticleSystem sits on the same object.
        GameObject artObject = builder.Obj("HiddenArt", Sq(_x, _z).transform, typeof(ParticleSystem));
        HiddenArt art = artObject.AddComponent<HiddenArt>();
        art.artId = _artId;
        art.partSystem = artObject.GetComponent<ParticleSystem>();
        return art;
    }

    public LureDispenserSquare LureDispenser(int _x, int _z)
    {
        // Keeps the turn going (preventEndTurn true). Its bottle is a child renderer, and its
        // cooldown on consumed is 3.
        LureDispenserSquare dispenser = Element<LureDispenserSquare>(_x, _z, true);
        dispenser._visualObject = builder.Obj("Bottle", dispenser.transform, typeof(MeshRenderer)).transform;
        dispenser._cooldownOnConsumed = 3;
        return dispenser;
    }

    public LureThrowSquare LureThrow(int _x, int _z)
    {
        // Same bottle and cooldown as the dispenser, but it leaves preventEndTurn at false.
        LureThrowSquare throwSquare = Element<LureThrowSquare>(_x, _z);
        throwSquare._visualObject = builder.Obj("Bottle", throwSquare.transform, typeof(MeshRenderer)).transform;
        throwSquare._cooldownOnConsumed = 3;
        return throwSquare;
    }

    public ManholeAction Manhole(int _x, int _z)
    {
        ManholeAction manhole = Element<ManholeAction>(_x, _z);
        Animator lid = builder.Obj("Lid", manhole.transform, typeof(MeshRenderer), typeof(Animator)).GetComponent<Animator>();
        // The lid's controller comes from Resources at Animators/Manhole. The manhole plays its
        // animations through this Animator.
        lid.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Manhole");
        manhole.manholeAnim = lid;
        return manhole;
    }

    /// <summary>
    /// A hideout (bush) on the square: only the player enters it and it blocks sight; its
    /// contextual icon holds the skip turn played while hidden.
    /// </summary>
    public HideOutElement Hideout(int _x, int _z)
    {
        // Three objects on one square: the listed hideout, a contextual child that is left out of
        // the actions, and a skip turn under that contextual.
        HideOutElement hideout = Element<HideOutElement>(_x, _z);
        hideout._hidingPlace = builder.Obj("HidingPlace", hideout.transform).transform;
        hideout.visualElementRenderer = builder.Obj("Bush", hideout.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();

        ContextualActionSquare contextual = Element<ContextualActionSquare>(_x, _z, false, false);
        // Component.name renames the contextual's GameObject, so the child reads
        // SkipTurnContextual instead of its type name.
        contextual.name = "SkipTurnContextual";
        SkipTurnSquare skipTurn = builder.Obj("SkipTurn", contextual.transform).AddComponent<SkipTurnSquare>();
        // The skip turn knows its contextual, and the hideout gets the same contextual by name.
        skipTurn.parentContextual = contextual;
        SceneBuilder.Set(skipTurn, "preventEndTurn", true);
        SceneBuilder.Set(hideout, "skipTurnContextual", contextual);

        // Linking waits until Finish, after all elements are made and before the board's zones are
        // updated.
        afterBoard.Add(() => hideout.DoLinkToSquare(Sq(_x, _z)));
        return hideout;
    }

    public SkipTurnSquare SkipTurn(int _x, int _z)
    {
        // A skip turn listed directly on the square. Unlike the hideout's, it has no contextual
        // parent.
        return Element<SkipTurnSquare>(_x, _z, true);
    }

    public AlarmSquare Alarm(int _x, int _z)
    {
        return Element<AlarmSquare>(_x, _z);
    }

    public LaserSquare Laser(int _x, int _z)
    {
        LaserSquare laser = Element<LaserSquare>(_x, _z);
        // The alarm switch sits half a unit along +X and half a unit up from the square's centre,
        // so a square at (3, 0, 2) puts it at (3.5, 0.5, 2).
        laser.alarmSwitchTrans = builder.Obj("AlarmSwitch", laser.transform).transform;
        laser.alarmSwitchTrans.position = Sq(_x, _z).transform.position + new Vector3(0.5f, 0.5f, 0f);
        MeshRenderer light = builder.Obj("AlarmLight", laser.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        light.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
        laser.alarmLight = light;
        // The light shows green while the alarm is off and red once it goes off.
        laser.alarmOffColor = Color.green;
        laser.alarmOnColor = Color.red;
        return laser;
    }

    /// <summary>
    /// The cameras' disruptor switch: entering the square plays it; its contextual icon sits on
    /// the same object, as CameraSwitchSquare.SwitchCamera expects.
    /// </summary>
    public CameraSwitchSquare CameraSwitch(int _x, int _z, Vector3 _switchOffset, params Enemy[] _cameras)
    {
        // The switch and its contextual share one GameObject, and the contextual is also listed on
        // the square, separately from the switch.
        CameraSwitchSquare cameraSwitch = Element<CameraSwitchSquare>(_x, _z, true);
        ContextualActionSquare contextual = cameraSwitch.gameObject.AddComponent<ContextualActionSquare>();
        Sq(_x, _z).AddAction(contextual);
        cameraSwitch.parentContextual = contextual;
        // Copies the params array into a new list, so later changes to the caller's array leave
        // the switch's cameras as they were.
        cameraSwitch._cameras = new List<Enemy>(_cameras);
        // The switch box is placed at the square's position plus _switchOffset, in world space.
        cameraSwitch.switchTransform = SwitchBox(cameraSwitch.transform, Sq(_x, _z).transform.position + _switchOffset);
        return cameraSwitch;
    }

    private Transform SwitchBox(Transform _parent, Vector3 _position)
    {
        // Parented under the element but placed at a world position, so the parent's rotation does
        // not move it.
        GameObject box = builder.Obj("SwitchBox", _parent, typeof(MeshRenderer));
        box.transform.position = _position;
        box.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
        return box.transform;
    }

    /// <summary>
    /// A security door on the link between two squares, opened and closed by a switch on another
    /// square.
    /// </summary>
    public SecurityDoorSwitchSquare SecurityDoor(int _switchX, int _switchZ, Vector3 _switchOffset, int _x1, int _z1, int _x2, int _z2, bool _startOpen)
    {
        SquareLink link = LinkOf(_x1, _z1, _x2, _z2);
        // The door lives under the link's object, and its animated mesh is a child with the door's
        // animation events.
        GameObject doorObject = builder.Obj("SecurityDoor", link.transform);
        GameObject doorMesh = builder.Obj("Door", doorObject.transform, typeof(MeshRenderer), typeof(Animator), typeof(SecurityDoorAnimatorEvents));
        Animator doorAnimator = doorMesh.GetComponent<Animator>();
        doorAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/SecurityDoor");
        SecurityDoorSquareLink door = builder.Add<SecurityDoorSquareLink>(doorObject, ("animDoorParent", doorAnimator));
        door.startOpen = _startOpen;
        door.transparentDoor = false;
        // Init receives the link first, and only then does the link get LinkedDoor, which
        // completes the two-way reference.
        door.Init(link);
        link.LinkedDoor = door;

        // The switch can sit on any square. Its list of linked doors holds just this one door, set
        // by name.
        SecurityDoorSwitchSquare doorSwitch = Element<SecurityDoorSwitchSquare>(_switchX, _switchZ, true);
        doorSwitch.switchTransform = SwitchBox(doorSwitch.transform, Sq(_switchX, _switchZ).transform.position + _switchOffset);
        SceneBuilder.Set(doorSwitch, "linkedSecurityDoorsList", new List<SecurityDoorSquareLink> { door });
        return doorSwitch;
    }

    /// <summary>
    /// A fence on the link between two squares, cut from its start square (the lower one).
    /// </summary>
    public CutFenceSquare Fence(int _x1, int _z1, int _x2, int _z2)
    {
        SquareLink link = LinkOf(_x1, _z1, _x2, _z2);
        GameObject fenceObject = builder.Obj("Fence", link.transform);
        // Both visuals are children of the fence, and their GameObjects are passed by name to
        // FenceSquareLink.
        FenceSquareLink fence = builder.Add<FenceSquareLink>(fenceObject,
            ("fenceVisual", builder.Obj("FenceVisual", fenceObject.transform, typeof(MeshRenderer))),
            ("cutFenceVisual", builder.Obj("CutFenceVisual", fenceObject.transform, typeof(MeshRenderer))));
        // Finds the cut visual just made and hides it, so only the intact fence shows until the
        // fence is cut.
        fence.transform.Find("CutFenceVisual").gameObject.SetActive(false);
        link.LinkedFence = fence;
        link.SetTraversability(SquareLink.TraversabilityOptions.Fenced);

        // The cut action goes on the link's startSquare, whatever the order of the coordinates
        // passed in.
        CutFenceSquare cut = Element<CutFenceSquare>(link.startSquare.X, link.startSquare.Z, true);
        cut.affectedLink = link;
        return cut;
    }

    /// <summary>
    /// A wall to paint next to the square: the graffiti screen's cameras, draw canvas and mask.
    /// </summary>
    public PaintSquare Paint(int _x, int _z, Vector3 _wallDirection, bool _askForPseudo)
    {
        PaintSquare paint = Element<PaintSquare>(_x, _z, true);
        Transform root = paint.transform;
        // A point half a unit from the square toward the wall and 0.6 up. A square at (2, 0, 3)
        // with direction (1, 0, 0) gives (2.5, 0.6, 3).
        Vector3 wall = Sq(_x, _z).transform.position + _wallDirection * 0.5f + Vector3.up * 0.6f;
        // Turns the element's root to face the wall, along _wallDirection.
        root.rotation = Quaternion.LookRotation(_wallDirection);

        paint.grafPosition = builder.Obj("GrafPosition", root).transform;
        paint.grafPosition.position = wall;
        paint.itemsPosition = builder.Obj("ItemsPosition", root).transform;
        // Items are placed on the square itself, not at the wall.
        paint.itemsPosition.position = Sq(_x, _z).transform.position;
        // The wall's area to paint: a one-unit quad facing the graf view camera.
        GameObject drawArea = builder.Obj("DrawCollider", root, typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
        drawArea.transform.position = wall;
        drawArea.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) } };
        paint.drawCollider = drawArea.GetComponent<BoxCollider>();

        GameObject viewCamera = builder.Obj("GrafViewCamera", root, typeof(Camera), typeof(ScreenCapture));
        // 1.5 units back from the wall, facing it. With the example above, the camera sits at (1,
        // 0.6, 3).
        viewCamera.transform.position = wall - _wallDirection * 1.5f;
        viewCamera.transform.rotation = Quaternion.LookRotation(_wallDirection);
        paint.grafViewCamera = viewCamera.GetComponent<Camera>();

        GameObject pictureCamera = builder.Obj("PictureCamera", root, typeof(Camera), typeof(TakeScreenshot));
        // Same pose as the view camera, so the screenshot frames what the player painted.
        pictureCamera.transform.position = viewCamera.transform.position;
        pictureCamera.transform.rotation = viewCamera.transform.rotation;
        paint.pictureCamera = pictureCamera.GetComponent<TakeScreenshot>();

        GameObject drawCamera = builder.Obj("DrawCamera", root, typeof(Camera), typeof(DrawCamera));
        paint.drawCamera = drawCamera.GetComponent<DrawCamera>();

        // The canvas is made through builder.UI, at the wall point. Its scaler is given the view
        // camera as its reference.
        GameObject canvas = builder.UI("DrawCanvas", root, typeof(Canvas), typeof(DrawCanvas), typeof(CanvasWorldSpaceScreenScaler));
        canvas.transform.position = wall;
        canvas.GetComponent<CanvasWorldSpaceScreenScaler>().cameraReference = paint.grafViewCamera;
        paint.drawCanvas = canvas.GetComponent<DrawCanvas>();
        paint.grafDrawArea = builder.UI("DrawArea", canvas.transform, typeof(Image)).transform;
        paint.currentDraw = builder.UI("CurrentDraw", canvas.transform, typeof(RawImage)).GetComponent<RawImage>();
        paint.previousDraw = builder.UI("PreviousDraw", canvas.transform, typeof(RawImage)).GetComponent<RawImage>();
        GameObject finalDraw = builder.UI("FinalDraw", canvas.transform, typeof(RawImage), typeof(ValueMovementFloat));
        paint.finalDraw = finalDraw.GetComponent<RawImage>();

        // A mask at the wall point, placed under the element's root like the other parts.
        GameObject mask = builder.Obj("Mask", root, typeof(MeshRenderer), typeof(ToJ.Mask));
        mask.transform.position = wall;
        paint.mask = mask.GetComponent<ToJ.Mask>();

        paint.indicator = builder.Obj("Indicator", root, typeof(MeshRenderer), typeof(ObjectiveIndicator)).GetComponent<ObjectiveIndicator>();
        paint.askForPseudo = _askForPseudo;
        return paint;
    }
    #endregion

    #region Player
    /// <summary>
    /// The player: moves on the board with root motion (its Animator matches each move's target
    /// and the animation's end reports the arrival), its animator and animation events, the
    /// lure bottle in its hand and its glow.
    /// </summary>
    private Player MakePlayer()
    {
        GameObject playerObject = builder.Obj("Player");
        // The mover comes first, so the player moves by root motion like the enemies.
        RootMotionMover(playerObject);

        Animator animator = builder.Add<Animator>(playerObject);
        // The player's Animator gets its controller from Resources at Animators/Player.
        // PlayerAnimator receives that same Animator by name.
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Player");
        builder.Add<PlayerAnimator>(playerObject, ("animator", animator));

        GameObject hand = builder.Obj("Hand", playerObject.transform);
        // The hand sits at (0.2, 1, 0.1) in the player's local space. The spray, the spray effects
        // and the lure bottle hang from it.
        hand.transform.localPosition = new Vector3(0.2f, 1f, 0.1f);
        builder.Add<PlayerAnimationEvents>(playerObject, ("spray", builder.Obj("Spray", hand.transform, typeof(MeshRenderer))));

        GameObject glowObject = builder.Obj("Glow", playerObject.transform, typeof(MeshRenderer));
        PlayerGlow glow = builder.Add<PlayerGlow>(glowObject, ("ownRenderer", glowObject.GetComponent<MeshRenderer>()));
        glow.normalColor = Color.white;
        glow.spottedColor = Color.red;

        GameObject lureObject = builder.Obj("LureVisual", playerObject.transform);
        builder.Add<LureVisual>(lureObject,
            ("hand", hand.transform),
            ("bottle", builder.Obj("Bottle", lureObject.transform, typeof(MeshRenderer))));

        // Player is added last, after the glow, the hand and the alert circle it receives by name.
        return builder.Add<Player>(playerObject,
            ("glow", glow),
            ("sprayFxParent", hand.transform),
            ("alertCircle", builder.Obj("AlertCircle", playerObject.transform, typeof(MeshRenderer))));
    }

    /// <summary>
    /// Moves on the board with root motion, its moves and climbs along straight curves.
    /// </summary>
    private void RootMotionMover(GameObject _object)
    {
        MoveOnBoard mov = builder.Add<MoveOnBoard>(_object);
        mov.rootMotion = true;
        // Linear curves from 0 to 1, so progress along a move equals the fraction of time elapsed:
        // halfway through, the mover is halfway there.
        mov.moveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        mov.climbUpHorizontalCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        mov.climbUpVerticalCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }
    #endregion

    #region Enemies
    /// <summary>
    /// A guard, dog or camera under the board's enemies root, placed on its square and facing its
    /// direction: the board reads its square from its position.
    /// </summary>
    private Enemy AddEnemy(string _name, int _x, int _z, SightDetect.Rotation _facing, Enemy.EnemyType _type, Enemy.EnemyVisual _visual, Enemy.MoveType _moveType, string _controller)
    {
        GameObject enemyObject = builder.Obj(_name, board.EnemiesRoot.transform);
        // Placed at (_x, 0, _z), the same position as the square at those coordinates.
        enemyObject.transform.position = new Vector3(_x, 0f, _z);
        // Yaw is the rotation's integer value times 90 degrees, so a value of 2 turns the enemy
        // 180 degrees about Y.
        enemyObject.transform.rotation = Quaternion.Euler(0f, (int)_facing * 90f, 0f);

        RootMotionMover(enemyObject);

        SightDetect sight = builder.Add<SightDetect>(enemyObject,
            ("prefabArrowSight", arrowSightTemplate.transform),
            ("prefabArrowFoot", arrowFootTemplate.transform),
            ("prefabGlow", glowTemplate.transform));
        // Vision counts in the order forward, right, backward, left. Normal sees 2 ahead, far sees
        // 4, chase sees 3 ahead and 1 to each side, sleeping sees nothing.
        sight.normalVision = Vision(2, 0, 0, 0);
        sight.farVision = Vision(4, 0, 0, 0);
        sight.chaseVision = Vision(3, 1, 0, 1);
        sight.sleepingVision = Vision(0, 0, 0, 0);
        sight.disruptedGlowPower = 0.1f;

        Animator animator = builder.Add<Animator>(enemyObject);
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + _controller);
        builder.Add<EnemyAnimator>(enemyObject);

        // Enemy is added after its mover, sight and animator. Dog and SecurityCamera replace the
        // default chasingType of ChaseWhenFar.
        Enemy enemy = enemyObject.AddComponent<Enemy>();
        enemy.enemyType = _type;
        enemy.enemyVisual = _visual;
        enemy.moveType = _moveType;
        enemy.chasingType = Enemy.ChasingType.ChaseWhenFar;
        // staticRotation keeps the same facing that set the transform's yaw above.
        enemy.staticRotation = _facing;

        // Feedback shown 1.2 above the enemy.
        builder.Add<OverHeadFeedback>(enemyObject, ("feedbackOffset", new Vector3(0f, 1.2f, 0f)));
        return enemy;
    }

    public static SightDetect.Vision Vision(int _forward, int _right, int _backward, int _left)
    {
        // A plain container that the callers assign to SightDetect's vision fields.
        SightDetect.Vision vision = new SightDetect.Vision();
        vision.forwardVision = _forward;
        vision.rightVision = _right;
        vision.backwardVision = _backward;
        vision.leftVision = _left;
        return vision;
    }

    public Enemy StaticGuard(string _name, int _x, int _z, SightDetect.Rotation _facing)
    {
        return AddEnemy(_name, _x, _z, _facing, Enemy.EnemyType.BaseGuard, Enemy.EnemyVisual.Static, Enemy.MoveType.Static, "Guard");
    }

    public Enemy PatrolGuard(string _name, SightDetect.Rotation _facing, bool _loop, params (int x, int z)[] _patrol)
    {
        // The guard starts on the first patrol square, so an empty _patrol throws
        // IndexOutOfRangeException.
        Enemy guard = AddEnemy(_name, _patrol[0].x, _patrol[0].z, _facing, Enemy.EnemyType.BaseGuard, Enemy.EnemyVisual.Patrol, Enemy.MoveType.Patrol, "Guard");
        guard.patrolLoop = _loop;
        // Every point is appended, the first one included, in the order given.
        foreach ((int x, int z) in _patrol)
        {
            guard.patrolSquares.Add(Sq(x, z));
        }
        return guard;
    }

    public Enemy RotatingGuard(string _name, int _x, int _z, params SightDetect.Rotation[] _rotations)
    {
        // The guard starts facing the first rotation. The sequence keeps the caller's array
        // itself, not a copy.
        Enemy guard = AddEnemy(_name, _x, _z, _rotations[0], Enemy.EnemyType.BaseGuard, Enemy.EnemyVisual.Sentinel, Enemy.MoveType.Rotate, "Guard");
        guard.rotationSequence = _rotations;
        guard.rotationWaitingTurns = 1;
        return guard;
    }

    /// <summary>
    /// A dog: it barks when it sees the player, and the bark lures the guards around.
    /// </summary>
    public Enemy Dog(string _name, int _x, int _z, SightDetect.Rotation _facing)
    {
        // A static dog that makes noise when it sees the player and chases, unlike the guards'
        // ChaseWhenFar.
        Enemy dog = AddEnemy(_name, _x, _z, _facing, Enemy.EnemyType.Dog, Enemy.EnemyVisual.Dog, Enemy.MoveType.Static, "Dog");
        dog.noisiness = Enemy.Noisiness.SeePlayer;
        dog.chasingType = Enemy.ChasingType.Chase;
        return dog;
    }

    /// <summary>
    /// A camera on a wall over its square: it takes no square, sees from it and alerts the
    /// security guards.
    /// </summary>
    public Enemy SecurityCamera(string _name, int _x, int _z, SightDetect.Rotation _facing)
    {
        Enemy camera = AddEnemy(_name, _x, _z, _facing, Enemy.EnemyType.Camera, Enemy.EnemyVisual.Static, Enemy.MoveType.Static, "Camera");
        camera.chasingType = Enemy.ChasingType.AlertOthers;
        // Replaces the default normal vision of 2 ahead with 3 ahead. The far, chase and sleeping
        // visions stay as AddEnemy set them.
        camera.GetComponent<SightDetect>().normalVision = Vision(3, 0, 0, 0);
        // The camera's head renderer is a child named Head.
        camera.cameraTete = builder.Obj("Head", camera.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        return camera;
    }

    public Enemy SecurityGuard(string _name, int _x, int _z, SightDetect.Rotation _facing)
    {
        // A static security guard with its own Animator controller, SecurityGuard.
        Enemy guard = AddEnemy(_name, _x, _z, _facing, Enemy.EnemyType.SecurityGuard, Enemy.EnemyVisual.SecurityGuard, Enemy.MoveType.Static, "SecurityGuard");
        guard.backNormalOnReachTarget = true;
        return guard;
    }
    #endregion

    #region Level managers and camera
    public void Objective(ObjectivesManager.Objective.ObjectiveType _type, int _threshold)
    {
        ObjectivesManager.Objective objective = new ObjectivesManager.Objective();
        objective.type = _type;
        objective.threshold = _threshold;
        // Objectives are kept in the order of the calls.
        objectives.usedObjectives.Add(objective);
    }

    /// <summary>
    /// What comes after the board: the player, the game manager, the tutorial, the camera rig
    /// looking down at the board so taps map to squares, and the event system; then the scene
    /// wakes.
    /// </summary>
    public void Finish(bool _hideWhistle = false, bool _hideLure = false, params TutorialManager.TutorialAction[] _tutorialActions)
    {
        // Queued work runs first, so the hideouts are linked before the zones are updated and
        // before the player exists.
        foreach (Action action in afterBoard)
        {
            action();
        }
        board.UpdateSquaresZones();

        // Reads board.startSquare, so a level without a StartSquare call cannot finish.
        MakePlayer().transform.position = board.startSquare.transform.position;

        builder.Add<GameManager>(builder.Obj("GameManager"));

        // The tutorial steps are copied into a new list and set by name on TutorialManager.
        TutorialManager tutorial = builder.Add<TutorialManager>(builder.Obj("TutorialManager"),
            ("usedActions", new List<TutorialManager.TutorialAction>(_tutorialActions)));
        tutorial.hideWhistleBtn = _hideWhistle;
        tutorial.hideThrowLureBtn = _hideLure;

        builder.Add<CameraManager>(builder.Obj("CameraManager"));

        // The rig carries InfiltrationCamera, and its child camera is tagged MainCamera, so
        // Camera.main, which GameHost uses to turn a square into a screen point, finds it.
        GameObject rig = builder.Obj("InfiltrationCamera");
        GameObject cameraObject = builder.Obj("Main Camera", rig.transform, typeof(Camera));
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.GetComponent<Camera>();
        camera.fieldOfView = 50f;
        InfiltrationCamera infiltration = builder.Add<InfiltrationCamera>(rig, ("camTransform", cameraObject.transform));
        // Looks down at 55 degrees from 11 units away, offset one unit along Z.
        infiltration.baseRotation = new Vector3(55f, 0f, 0f);
        infiltration.baseOffset = new Vector3(0f, 0f, 1f);
        infiltration.baseDistance = 11f;
        // Five modes, each with its own focal value. Normal's 50 matches the camera's starting
        // field of view.
        infiltration.focaleParametersArray = new[]
        {
            CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Normal, 50f),
            CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Lure, 55f),
            CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Arrested, 40f),
            CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Victory, 40f),
            CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Graf, 35f),
        };

        builder.Obj("EventSystem", null, typeof(EventSystem));

        // Activate comes last, once every object of the scene exists.
        builder.Activate();
    }

    private static InfiltrationCamera.CameraModeParameters CameraMode(InfiltrationCamera.CameraModeParameters.CameraMode _mode, float _focale)
    {
        InfiltrationCamera.CameraModeParameters parameters = new InfiltrationCamera.CameraModeParameters();
        parameters.mode = _mode;
        parameters.focale = _focale;
        // All five modes share a smoothing time of 0.3.
        parameters.focaleSmoothTime = 0.3f;
        return parameters;
    }

    public static TutorialManager.TutorialAction TutorialStep(string _trigger, TutorialManager.TutorialAction.OutActions _out, GameObject _linked = null)
    {
        // The tutorial step's trigger is given by name here, and the overload below takes an
        // action type instead.
        return new TutorialManager.TutorialAction(_trigger, _out, _linked);
    }

    public static TutorialManager.TutorialAction TutorialStep(ActionsPool.Action.ActionType _trigger, TutorialManager.TutorialAction.OutActions _out, GameObject _linked = null)
    {
        return new TutorialManager.TutorialAction(_trigger, _out, _linked);
    }
    #endregion
}
