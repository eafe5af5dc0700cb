// The scenes Splash, GameStart and Ending as the editor holds them, built in code, and the floating label prefab.
using BRADEVIO.InputManagement;
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static SceneKit;

/// <summary>
/// Builders for the splash, game-start and ending scenes, plus the floating label prefab that
/// GameUI uses.
/// </summary>
public static class StartScenes
{
    /// <summary>
    /// Set in Register before any scene is built, and read by GameUI when GameStart builds.
    /// </summary>
    static GameObject floatingLabel;

    public static void Register()
    {
        floatingLabel = EngineHost.MakePrefab(FloatingLabel);
        EngineHost.RegisterScene("Splash", Splash);
        EngineHost.RegisterScene("GameStart", GameStart);
        EngineHost.RegisterScene("Ending", Ending);
    }

    static void Splash()
    {
        // Clicking the logo calls the splash's FasterTransition.
        var splash = Add<Splash>(Object("Splash"));
        var canvas = Add<Canvas>(Object("SplashCanvas")).transform;
        var logo = Button("Logo", canvas, new Rect(440, 260, 400, 200), null, splash.FasterTransition);
        splash.logo = logo.GetComponent<Image>();
        Add<GameDataHandler>(Object("GameDataHandler"));
        Add<EventSystem>(Object("EventSystem"));
    }

    /// <summary>
    /// Turns on the component's dontDestroyOnLoad setting. Keep is skipped because it keeps its own
    /// object in Awake, and components that are not MonoBehaviours are left unchanged.
    /// </summary>
    static T Kept<T>(string name) where T : Component
    {
        var component = Add<T>(Object(name));
        if (component is MonoBehaviour behaviour && !(component is Keep)) Set(behaviour, "dontDestroyOnLoad", true);
        return component;
    }

    static void GameStart()
    {
        Kept<Localization>("Localization");
        Kept<InputManager>("InputManager");
        var input = Kept<InputControl>("InputControl");
        input.normalCursor = Texture("normal");
        input.interactionCursor = Texture("interaction");
        input.busyCursor = Texture("busy");
        // Keep is added first, and the EventSystem is then placed on the object that Keep holds
        // across loads.
        Kept<Keep>("EventSystem").gameObject.AddComponent<EventSystem>();

        // The camera sits at z -10. Orthographic size 3.6 shows a view 7.2 units tall, which is
        // the height of the WellRoom darkness box.
        var cameraObject = Object("CameraControl", null, new Vector3(0, 0, -10));
        Add<Camera>(cameraObject).orthographicSize = 3.6f;
        Add<SmoothFollowCamera2D>(cameraObject);
        // Placed on the camera object, not through Kept, because Kept would create a separate
        // object.
        Set(Add<CameraControl>(cameraObject), "dontDestroyOnLoad", true);
        Add<PerlinShake>(cameraObject);
        Object("Listener", cameraObject.transform);

        Kept<GameplayControl>("GameplayControl");
        Kept<ConversationControl>("ConversationControl");
        Kept<AudioManager>("AudioManager");

        var loader = Kept<LocationLoader>("LocationLoader");
        // Sort order 100 is above TalkUI (10) and GameUI (20), so the loading cover draws over
        // both.
        Add<Canvas>(loader.gameObject).sortingOrder = 100;
        var cover = UiRect("Cover", loader.transform, Screen1280);
        Add<Image>(cover).color = Color.black;
        var loading = UiRect("Loading", cover.transform, new Rect(1180, 20, 80, 80));
        Add<Image>(loading);
        Add<LoadingAnimation>(loading).frames = new[] { SceneKit.Sprite, SceneKit.Sprite };
        // The cover starts inactive, together with the loading animation under it.
        cover.SetActive(false);

        var talkUi = Object("TalkUI");
        Add<Canvas>(talkUi).sortingOrder = 10;
        Add<TalkUI>(talkUi);
        Animator(talkUi);
        var holder = Object("TalkHolder", talkUi.transform);
        // Pickman's subtitle sits near the top of the 1280 screen (y 580) and Thurber's near the
        // bottom (y 40).
        Subtitle("Pickman", holder.transform, new Rect(140, 580, 1000, 100));
        Subtitle("Thurber", holder.transform, new Rect(140, 40, 1000, 100));

        GameUI(Object("GameUI"));
        Add<Globals>(Object("Globals"));
        Kept<Keep>("Adventure").gameObject.AddComponent<Adventure>();
    }

    /// <summary>The object shown while the character talks, and two levels under it its subtitle Text.</summary>
    static void Subtitle(string character, Transform holder, Rect rect)
    {
        // Names follow the character, for example "PickmanTalk" holding "PickmanSubtitle" under
        // its Bubble.
        var talk = UiRect(character + "Talk", holder, rect);
        var bubble = UiRect("Bubble", talk.transform, rect);
        Label(character + "Subtitle", bubble.transform, rect, null);
        talk.SetActive(false);
    }

    static void GameUI(GameObject root)
    {
        Add<Canvas>(root).sortingOrder = 20;
        var ui = Add<GameUI>(root);
        ui.floatingLabelPrefab = floatingLabel;

        ui.openMenuBtn = Button("MenuButton", root.transform, new Rect(1170, 650, 100, 60), "menu_open", ui.DisplayMenu);
        Add<EventTrigger>(ui.openMenuBtn.gameObject);

        var menu = Object("Menu", root.transform);
        ui.menuAnimator = Animator(menu);
        var panel = UiRect("MenuPanel", menu.transform, Screen1280);
        Add<Image>(panel);
        var events = Object("MenuEventSystem", menu.transform);
        Add<EventSystem>(events);
        ui.confirmPopUp = Add<ConfirmPopUp>(Object("ConfirmPopUp", root.transform));
        var pop = ui.confirmPopUp;
        // Each button gets a closure over the pop-up that opens it with the ConfirmType as an int.
        UnityEngine.Events.UnityAction Ask(ConfirmType type) => () => pop.Open((int)type);
        Button("Save", panel.transform, new Rect(540, 540, 200, 50), "menu_save", Ask(ConfirmType.SAVE));
        ui.loadBtn = Button("Load", panel.transform, new Rect(540, 480, 200, 50), "menu_load", Ask(ConfirmType.LOAD));
        Button("Restart", panel.transform, new Rect(540, 420, 200, 50), "menu_restart", Ask(ConfirmType.RESTART));
        Button("Quit", panel.transform, new Rect(540, 360, 200, 50), "menu_quit", Ask(ConfirmType.EXIT));
        Button("Close", panel.transform, new Rect(540, 300, 200, 50), "menu_close", ui.HideMenu);
        Label("LanguageTitle", panel.transform, new Rect(540, 220, 200, 40), "menu_language");
        var language = UiRect("Language", panel.transform, new Rect(540, 170, 200, 50));
        Add<Image>(language);
        ui.languageDropDown = Add<Dropdown>(language);
        // Shows makes the menu panel and MenuEventSystem visible whenever the menu animator's Open
        // bool is true.
        Add<Shows>(menu).Set(ui.menuAnimator, panel, events);

        pop.gameUI = ui;
        pop.popUpAnimator = Animator(pop.gameObject);
        var popPanel = UiRect("PopUpPanel", pop.transform, Screen1280);
        Add<Image>(popPanel);
        pop.confirmLabel = Label("ConfirmMessage", popPanel.transform, new Rect(340, 380, 600, 120), null);
        Button("Confirm", popPanel.transform, new Rect(440, 260, 180, 50), "menu_confirm", pop.Confirm);
        Button("Cancel", popPanel.transform, new Rect(660, 260, 180, 50), "menu_cancel", pop.Cancel);
        // The pop-up has no event system of its own, so only its panel is toggled.
        Add<Shows>(pop.gameObject).Set(pop.popUpAnimator, popPanel);

        var dots = UiRect("NoInputDots", root.transform, new Rect(1180, 20, 80, 40));
        // The dots start transparent. Game's Hidden also treats anything under them as hidden.
        Add<CanvasGroup>(dots).alpha = 0;
        ui.noInputDots = Add<NoInputDots>(dots);
        Label("Dots", dots.transform, new Rect(1180, 20, 80, 40), null);
        // The shadow is offset 2 right and 2 down from the dots.
        Label("DotsShadow", dots.transform, new Rect(1182, 18, 80, 40), null);

        var tap = Object("TapEffect", root.transform);
        Add<SpriteRenderer>(tap);
        ui.tapEffect = Add<TapEffect>(tap);
    }

    static GameObject FloatingLabel()
    {
        var root = Object("FloatingLabel");
        Add<FloatingArticleLabel>(root);
        // The label sits 0.5 above the root and 1 nearer the camera.
        var text = Object("Label", root.transform, new Vector3(0, 0.5f, -1));
        Add<TextMesh>(text);
        Add<MeshRenderer>(text);
        // A single default transition.
        Add<ShakeTextMeshEffect>(text).transitions = new[] { new ShakeTextMeshEffect.Transitions() };
        return root;
    }

    static void Ending()
    {
        var canvas = Add<Canvas>(Object("EndingCanvas")).transform;
        Label("EndingMessage", canvas, new Rect(240, 400, 800, 120), "ending_message");
        var quit = Button("QuitButton", canvas, new Rect(540, 250, 200, 60), "ending_quit", null);
        // The button is created with no action, and the QuitBtn added to it becomes its click
        // listener.
        quit.onClick.AddListener(Add<QuitBtn>(quit.gameObject).Quit);
    }
}

/// <summary>Keeps its object across scene loads (the scene's objects that no script of theirs keeps).</summary>
public class Keep : MonoBehaviour
{
    void Awake()
    {
        // Runs as soon as the component is added.
        DontDestroyOnLoad(gameObject);
    }
}

/// <summary>Does what the open/close animation clips do: shows the panel (and its own EventSystem, if any) while the
/// Animator's Open bool is true.</summary>
public class Shows : MonoBehaviour
{
    Animator animator;
    CanvasGroup panel;
    GameObject events;

    public void Set(Animator animator, GameObject panel, GameObject events = null)
    {
        this.animator = animator;
        // A CanvasGroup is added to the panel itself, so Set must be called only once for each
        // panel.
        this.panel = panel.AddComponent<CanvasGroup>();
        this.events = events;
        // Panels start closed until the animator's Open bool turns true.
        Show(false);
    }

    void Show(bool open)
    {
        panel.alpha = open ? 1 : 0;
        panel.interactable = panel.blocksRaycasts = open;
        if (events != null) events.SetActive(open);
    }

    void LateUpdate()
    {
        bool open = animator.GetBool("Open");
        // blocksRaycasts records the last state Show applied, so Show runs only when Open changes.
        if (panel.blocksRaycasts != open) Show(open);
    }
}
