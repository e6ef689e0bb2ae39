/*
 * GameScene.Build makes an instance whose BuildAll wires every component, while each top-level
 * object waits inactive in roots. Only then does Build switch the roots on, in the order they were
 * created. Templates for copying hang under the inactive Prefabs holder, which BuildAll creates
 * before anything calls Prefab. Session later reads the public fields and presses buttons through
 * the buttons map by GameObject name. The animator controllers are assembled from chained AddState
 * and AddTransition calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as Unity would load it: every object and component the scripts
/// expect, their inspector references, the prefabs under an inactive holder and the animator
/// controllers. Everything is built inactive, then activated, so each Awake sees its fields.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Objects Session inspects after the build; the camera's position decides which screen Session
    /// prints.
    /// </summary>
    public GameObject camera, animationManager, board, overlay, tips, stipulation, pawnChangePanel, moveLogContent, checkBoxes;
    public Animator gameAnimator;
    /// <summary>
    /// Keyed by the object's own name, so a later button with the same name replaces the earlier
    /// entry; Session.Press looks up names such as "Play" or "Promote Q" here.
    /// </summary>
    public Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Top-level objects in creation order; Build activates them in that order once everything is
    /// built.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// The inactive holder that Prefab parents its objects to; it is null until BuildAll sets it,
    /// so Prefab must not run before that.
    /// </summary>
    GameObject prefabs;

    public static GameScene Build()
    {
        GameScene s = new GameScene();
        s.BuildAll();
        // Children need no call here: they were left active themselves and follow their root.
        foreach (GameObject root in s.roots) root.SetActive(true);
        return s;
    }

    /// <summary>
    /// With ui true the object comes from GameObject.CreateUI, else it is a plain GameObject; it is
    /// turned off before any component is added and remembered for Build to turn on.
    /// </summary>
    GameObject Root(string name, bool ui = true)
    {
        GameObject go = ui ? GameObject.CreateUI(name) : new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position, rotation and scale instead of
    /// adjusting them to hold its world placement. Children are not put in roots.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = GameObject.CreateUI(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Text TextChild(GameObject parent, string name, string text = "")
    {
        Text t = Child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Hooks onClick to the action and registers the button under its object's name, which is the
    /// only name Session can press it by.
    /// </summary>
    Button AddButton(GameObject go, Action onClick)
    {
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        buttons[go.name] = b;
        return b;
    }

    void BuildAll()
    {
        // The prefabs hang under a holder that stays inactive, so they never run as scene objects.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        camera = Root("Main Camera", false);
        camera.tag = "MainCamera";
        // Session.Screen reads this position: x of -36 is below -1 and y is 0, so the first screen
        // printed is MENU.
        camera.transform.position = new Vector3(-36, 0, -10);
        camera.AddComponent<Camera>();
        CPBCamera cpbCamera = camera.AddComponent<CPBCamera>();
        cpbCamera.versionBug = TextChild(camera, "Version", "v0.3");

        animationManager = Root("AnimationManager", false);
        gameAnimator = animationManager.AddComponent<Animator>();
        gameAnimator.runtimeAnimatorController = GameController();

        // Kept so the Play button near the end can call its Play method.
        CPBSkillzDelegate skillz = Root("SkillzDelegate", false).AddComponent<CPBSkillzDelegate>();

        GameObject sfx = Root("SFX", false);
        CPBSoundEffects sounds = sfx.AddComponent<CPBSoundEffects>();
        // Each public AudioSource field gets a child named after the field with an AudioSource on
        // it, so a new sound field on CPBSoundEffects is wired with no change here; fields of
        // other types are skipped.
        foreach (System.Reflection.FieldInfo f in typeof(CPBSoundEffects).GetFields())
            if (f.FieldType == typeof(AudioSource)) f.SetValue(sounds, Child(sfx, f.Name).AddComponent<AudioSource>());

        BuildBoard();

        GameObject clock = Root("Clock");
        clock.AddComponent<CPBClockDisplay>().display = TextChild(clock, "Time", "2:00.00");

        GameObject score = Root("Score");
        score.AddComponent<CPBScoreDisplay>().display = TextChild(score, "Value", "000");

        GameObject tip = Root("Tip On Puzzle");
        CPBHintButton hint = tip.AddComponent<CPBHintButton>();
        hint.countDisplay = TextChild(tip, "Count", "5");
        AddButton(tip, hint.giveHint);

        GameObject skip = Root("Skip Puzzle Button");
        AddButton(skip, skip.AddComponent<CPBSkipPuzzleButton>().skipPuzzle);

        GameObject toMove = Root("To Move");
        toMove.AddComponent<CPBToMoveIcon>().sprite = Child(toMove, "Icon").AddComponent<Image>();

        GameObject combo = Root("Combo");
        combo.AddComponent<CPBComboManager>().animator = combo.AddComponent<Animator>();

        GameObject speed = Root("Speed Bonus");
        speed.AddComponent<CPBMoveSpeedBonusIndicator>().fillBar = (RectTransform)Child(speed, "Fill").transform;

        tips = Root("Tips");
        tips.AddComponent<CanvasRenderer>();
        tips.AddComponent<Button>();
        Text tipText = TextChild(tips, "Text");
        tipText.gameObject.AddComponent<CanvasRenderer>();
        tips.AddComponent<CPBTimeDelayHints>().text = tipText;

        stipulation = Root("Stipulation");
        CPBStipulation banner = stipulation.AddComponent<CPBStipulation>();
        banner.panel = stipulation.AddComponent<Image>();
        banner.text = TextChild(stipulation, "Text");

        BuildMoveLog();

        checkBoxes = Root("Puzzle Checkboxes");
        ((RectTransform)checkBoxes.transform).sizeDelta = new Vector2(400, 40);
        // The checkbox template sits under the inactive holder, not under checkBoxes, so
        // Session.Boxes sees only Images placed under checkBoxes, ordered by their anchored x.
        GameObject box = Prefab("Checkbox");
        box.AddComponent<Image>();
        checkBoxes.AddComponent<CPBPuzzleCheckboxes>().checkBoxPrefab = box;

        GameObject pid = Root("Puzzle ID");
        pid.AddComponent<CPBPuzzleID>().display = TextChild(pid, "Text");

        overlay = Root("Overlay");
        CPBOverlayDisplay display = overlay.AddComponent<CPBOverlayDisplay>();
        display.loadingText = TextChild(overlay, "Loading Text");
        display.gameStartCountDownText = TextChild(overlay, "Count Down Text");
        // Both texts start off; Session.Screen prints the loading and countdown lines only while
        // they are enabled.
        display.loadingText.enabled = display.gameStartCountDownText.enabled = false;
        display.PanelAnimator = Child(overlay, "Panel").AddComponent<Animator>();
        // The panel's controller has just two states, switched by the triggers named Show and
        // Hide.
        display.PanelAnimator.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("OverlayHidden", 0.5f).AddState("OverlayVisible", 0.5f)
            .AddTransition("OverlayHidden", "OverlayVisible", "Show")
            .AddTransition("OverlayVisible", "OverlayHidden", "Hide");
        display.CountDownAnimator = display.gameStartCountDownText.gameObject.AddComponent<Animator>();
        display.CountDownAnimator.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("Idle").AddState("Count")
            .AddTransition(null, "Count", "StartCountDown")
            .AddTransition(null, "Count", "StepCountDown")
            .AddTransition("Count", "Idle", "FinishCountDown");

        GameObject loading = Root("Loading");
        loading.AddComponent<CPBLoading>().txt = TextChild(loading, "Text", "Loading");

        GameObject card = Root("Score Card");
        CPBScoreCard scoreCard = card.AddComponent<CPBScoreCard>();
        // Same pattern as the sounds: every public Text field of CPBScoreCard gets a child named
        // after the field, and Session.ScoreScreen reads puzzleCompleteText, FinialScoreText and
        // the rest through those fields.
        foreach (System.Reflection.FieldInfo f in typeof(CPBScoreCard).GetFields())
            if (f.FieldType == typeof(Text)) f.SetValue(scoreCard, TextChild(card, f.Name));

        Root("FinalScore").AddComponent<Text>();

        GameObject submit = Root("Submit Score");
        CPBSumbitScoreButton submitButton = submit.AddComponent<CPBSumbitScoreButton>();
        submitButton.text = TextChild(submit, "Label", "Submit Score");
        AddButton(submit, submitButton.submitScore);

        GameObject retry = Root("Retry");
        AddButton(retry, retry.AddComponent<CPBRetryLoadButton>().retryLoadPuzzles);
        // Hidden until the LoadingError state shows it.
        GameObject errorPanel = GameObject.CreateUI("Loading Error Panel");
        // Not a root, so Build never turns it on. Session finds it with GameObject.Find, which
        // returns only active objects, so its message is printed only while the state shows it.
        errorPanel.SetActive(false);
        TextChild(errorPanel, "Message", "Could not load the puzzles");
        gameAnimator.runtimeAnimatorController.Shows("LoadingError", errorPanel);

        GameObject tutorial = Root("Tutorial");
        CPBTutorialButton pages = tutorial.AddComponent<CPBTutorialButton>();
        pages.sprite = tutorial.AddComponent<Image>();
        pages.sprite.sprite = Resources.Load<Sprite>("Tutorial/TutorialPage0");
        AddButton(Child(tutorial, "Next"), pages.NextPage);

        AddButton(Root("Play"), skillz.Play);
        AddButton(Root("Tutorial Button"), cpbCamera.goToTutorial);
        // The lambdas look the manager up at click time, so Singleton finds the live one or
        // creates it then, not during the build.
        AddButton(Root("Debug Puzzle"), () => Singleton<CPBGameManager>.Instance.debugPuzzles());
        AddButton(Root("Debug Hand Crafted"), () => Singleton<CPBGameManager>.Instance.debugHandCraftedPuzzles());
        AddButton(Root("Debug Sets"), cpbCamera.debug);
    }

    /// <summary>
    /// Loading leads to NewGame or LoadingError, then NewGame to NewPuzzle to Idle. Idle branches
    /// to CorrectMove, WrongMove, PuzzleSuccess or SkipPuzzle, each returning to Idle or NewPuzzle.
    /// Transitions without a third argument carry no trigger name. StartLoading and FinishGame are
    /// the only ones with no source state.
    /// </summary>
    static RuntimeAnimatorController GameController()
    {
        return new RuntimeAnimatorController()
            .AddState("Menu")
            .AddState("Loading")
            .AddState("LoadingError", 1, new CPBAnimationLoadingError())
            .AddState("NewGame", 3, new CPBAnimationNewGameHelper())
            .AddState("NewPuzzle", 1, new CPBAnimationNewPuzzle())
            .AddState("Idle", 1, new CPBAnimationIdle())
            .AddState("CorrectMove", 0.5f)
            .AddState("WrongMove", 0.5f)
            .AddState("PuzzleSuccess", 1, new CPBAnimationPuzzleSuccess())
            .AddState("SkipPuzzle")
            .AddState("GameEnd", 2, new CPBAnimationGameEnd())
            .AddState("ScoreScreen")
            .AddTransition(null, "Loading", "StartLoading")
            .AddTransition(null, "GameEnd", "FinishGame")
            .AddTransition("Loading", "NewGame", "NewGame")
            .AddTransition("Loading", "LoadingError", "LoadingError")
            .AddTransition("NewGame", "NewPuzzle")
            .AddTransition("NewPuzzle", "Idle")
            .AddTransition("Idle", "CorrectMove", "CorrectMove")
            .AddTransition("CorrectMove", "Idle")
            .AddTransition("Idle", "WrongMove", "WrongMove")
            .AddTransition("WrongMove", "Idle")
            .AddTransition("Idle", "PuzzleSuccess", "PuzzleSuccess")
            .AddTransition("PuzzleSuccess", "NewPuzzle")
            .AddTransition("Idle", "SkipPuzzle", "SkipPuzzle")
            .AddTransition("SkipPuzzle", "NewPuzzle", "NewPuzzle")
            .AddTransition("GameEnd", "ScoreScreen");
    }

    /// <summary>
    /// Template objects for the game to copy: parented under the inactive holder so none of their
    /// components run, and kept out of roots.
    /// </summary>
    GameObject Prefab(string name)
    {
        GameObject go = GameObject.CreateUI(name);
        go.transform.SetParent(prefabs.transform, false);
        return go;
    }

    void BuildBoard()
    {
        board = Root("Board", false);
        CPBBoard cpbBoard = board.AddComponent<CPBBoard>();

        GameObject tile = Prefab("Tile");
        tile.AddComponent<SpriteRenderer>();
        GameObject indicator = Child(tile, "Indicator");
        indicator.AddComponent<SpriteRenderer>();
        tile.AddComponent<CPBTile>().posibleMoveIndicator = indicator;
        cpbBoard.tilePrefab = tile;

        cpbBoard.kingPrefab = PiecePrefab<CPBKing>("King");
        cpbBoard.queenPrefab = PiecePrefab<CPBQueen>("Queen");
        cpbBoard.rookPrefab = PiecePrefab<CPBRook>("Rook");
        cpbBoard.bishopPrefab = PiecePrefab<CPBBishop>("Bishop");
        cpbBoard.knightPrefab = PiecePrefab<CPBKnight>("Knight");
        cpbBoard.pawnPrefab = PiecePrefab<CPBPawn>("Pawn");
        cpbBoard.horizontalBoarderPrefab = LabelPrefab("Horizontal Label");
        cpbBoard.verticalBoarderPrefab = LabelPrefab("Vertical Label");

        pawnChangePanel = Root("Pawn Change Panel");
        cpbBoard.pawnChangePanel = pawnChangePanel.AddComponent<CPBPawnChangePanel>();
        // One button per letter, named "Promote Q", "Promote R", "Promote B" and "Promote N";
        // Session upper-cases the promote argument, so "promote n" presses "Promote N".
        foreach (char code in "QRBN")
        {
            GameObject b = Child(pawnChangePanel, "Promote " + code);
            CPBPawnChangeBtn changeBtn = b.AddComponent<CPBPawnChangeBtn>();
            changeBtn.changeCode = code;
            AddButton(b, changeBtn.OnCLick);
        }
    }

    /// <summary>
    /// Each piece template gets the Piece tag, the white sprite of its kind
    /// ("Images/Pieces/White/Knight" for Knight) and a BoxCollider2D; Session.Tap sends a tap to
    /// the piece only while that collider is enabled.
    /// </summary>
    GameObject PiecePrefab<T>(string kind) where T : CPBPiece
    {
        GameObject go = Prefab(kind);
        go.tag = "Piece";
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = Resources.Load<Sprite>("Images/Pieces/White/" + kind);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<T>().sprite = sprite;
        return go;
    }

    GameObject LabelPrefab(string name)
    {
        GameObject go = Prefab(name);
        go.AddComponent<SpriteRenderer>();
        GameObject back = Child(go, "Tile");
        go.AddComponent<CPBBoarder>().tileSprite = back.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// The log scrolls over moveLogContent, which Session.LogRows also walks; the three row
    /// templates hold the Text and Image fields Session reads back from each copied row.
    /// </summary>
    void BuildMoveLog()
    {
        GameObject log = Root("Move Log");
        CPBMoveLog moveLog = log.AddComponent<CPBMoveLog>();
        ScrollRect scroll = log.AddComponent<ScrollRect>();
        moveLogContent = Child(log, "Content");
        moveLogContent.AddComponent<VerticalLayoutGroup>();
        moveLogContent.AddComponent<ContentSizeFitter>();
        scroll.content = (RectTransform)moveLogContent.transform;
        moveLog.scrollRect = scroll;
        moveLog.scrollViewContent = moveLogContent;

        GameObject entry = Prefab("Move Entry");
        CPBMoveRecord record = entry.AddComponent<CPBMoveRecord>();
        record.moveCountText = TextChild(entry, "Count");
        record.pieceSymbol = Child(entry, "Piece").AddComponent<Image>();
        record.fromIDText = TextChild(entry, "From");
        record.toIDText = TextChild(entry, "To");
        record.actionText = TextChild(entry, "Action");
        record.scoreDeltaText = TextChild(entry, "Score");
        moveLog.moveEntryUI = entry;

        GameObject finished = Prefab("Puzzle Finished Entry");
        CPBPuzzleFinished finishedRow = finished.AddComponent<CPBPuzzleFinished>();
        finishedRow.msgText = TextChild(finished, "Message");
        finishedRow.scoreDeltaText = TextChild(finished, "Score");
        moveLog.puzzleFinishedUI = finished;

        GameObject newPuzzle = Prefab("New Puzzle Entry");
        newPuzzle.AddComponent<CPBNewPuzzleLog>().msgText = TextChild(newPuzzle, "Message");
        moveLog.newPuzzleUI = newPuzzle;
    }
}
